/*
 * Returns one Obj_Total, under the JSON key total, as a CargarTotalResponse command. GetContent
 * writes the instance as UTF-8 JSON. The byte Deserialize overload decodes and defers to the
 * string overload, which refuses blank text before Json.NET builds the object.
 */
using System;
using System.Text;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarTotalResponse : CommandBase
    {

        [JsonProperty("total")]
        public Obj_Total Total;


        /// <summary>
        /// Json.NET matches the key total to this parameter by name. The object reference is stored
        /// as given.
        /// </summary>
        public CargarTotalResponse(Obj_Total total) : base(CommandTypes.CargarTotalResponse)
        {
            this.Total = total;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarTotalResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarTotalResponse>(json);
        }

        public static CargarTotalResponse Deserialize(byte[] data)
        {
            // Empty arrays throw here. Bytes that decode to whitespace throw later, in the string
            // overload.
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), $"{nameof(data)} cannot be null or empty");
            }

            var json = Encoding.UTF8.GetString(data);
            return Deserialize(json);
        }
    }
}
