/*
 * Returns one string, under the JSON key codigosLocal, as a CargarCodigosLocalResponse command.
 * GetContent writes the instance as UTF-8 JSON. The byte Deserialize overload decodes and calls
 * the string overload, which refuses null or whitespace text.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarCodigosLocalResponse : CommandBase
    {

        [JsonProperty("codigosLocal")]
        public string CodigosLocal;


        /// <summary>
        /// Json.NET binds the key codigosLocal to this parameter by name. Null passes through
        /// unchanged.
        /// </summary>
        public CargarCodigosLocalResponse(string codigosLocal) : base(CommandTypes.CargarCodigosLocalResponse)
        {
            this.CodigosLocal = codigosLocal;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarCodigosLocalResponse Deserialize(string json)
        {
            // Input consisting only of spaces or newlines throws here, even though it is not null.
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarCodigosLocalResponse>(json);
        }

        public static CargarCodigosLocalResponse Deserialize(byte[] data)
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
