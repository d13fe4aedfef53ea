/*
 * Sends one string, under the JSON key crossDeviceInfoID, as a CargarCodigosMobileRequest command.
 * GetContent serializes the instance to UTF-8 JSON bytes. The byte Deserialize overload decodes
 * them and hands off to the string overload, which rejects blank input before calling Json.NET.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarCodigosMobileRequest : CommandBase
    {

        [JsonProperty("crossDeviceInfoID")]
        public string CrossDeviceInfoID;


        /// <summary>
        /// Json.NET matches this parameter to the JSON key crossDeviceInfoID by name, so
        /// deserialization goes through this constructor. If the key is absent, the parameter is
        /// null.
        /// </summary>
        public CargarCodigosMobileRequest(string crossDeviceInfoID) : base(CommandTypes.CargarCodigosMobileRequest)
        {
            this.CrossDeviceInfoID = crossDeviceInfoID;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarCodigosMobileRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarCodigosMobileRequest>(json);
        }

        public static CargarCodigosMobileRequest Deserialize(byte[] data)
        {
            // Bytes that decode to whitespace get past this check. They are then refused by the
            // string overload.
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), $"{nameof(data)} cannot be null or empty");
            }

            var json = Encoding.UTF8.GetString(data);
            return Deserialize(json);
        }
    }
}
