/*
 * Sends one string, under the JSON key codMobile, as a CargarNombreMobileRequest command.
 * GetContent writes the instance as UTF-8 JSON. The byte Deserialize overload decodes and defers
 * to the string overload, which rejects null or whitespace text.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarNombreMobileRequest : CommandBase
    {

        [JsonProperty("codMobile")]
        public string CodMobile;


        /// <summary>
        /// The parameter name codMobile matches the JSON key, which lets Json.NET construct
        /// instances through here. An absent key gives null.
        /// </summary>
        public CargarNombreMobileRequest(string codMobile) : base(CommandTypes.CargarNombreMobileRequest)
        {
            this.CodMobile = codMobile;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarNombreMobileRequest Deserialize(string json)
        {
            // Whitespace-only text throws the same exception as null.
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarNombreMobileRequest>(json);
        }

        public static CargarNombreMobileRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), $"{nameof(data)} cannot be null or empty");
            }

            var json = Encoding.UTF8.GetString(data);
            return Deserialize(json);
        }
    }
}
