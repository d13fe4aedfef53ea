/*
 * Returns one string, under the JSON key codigosImpresion, as a CargarCodigosImpresionResponse
 * command. GetContent serializes the instance to UTF-8 JSON bytes. The byte Deserialize overload
 * decodes them and delegates to the string overload, which guards against blank input and lets
 * Json.NET build the object.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarCodigosImpresionResponse : CommandBase
    {

        [JsonProperty("codigosImpresion")]
        public string CodigosImpresion;


        /// <summary>
        /// The parameter name matches the JSON key, so Json.NET can construct through here. A
        /// missing key gives null.
        /// </summary>
        public CargarCodigosImpresionResponse(string codigosImpresion) : base(CommandTypes.CargarCodigosImpresionResponse)
        {
            this.CodigosImpresion = codigosImpresion;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarCodigosImpresionResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarCodigosImpresionResponse>(json);
        }

        public static CargarCodigosImpresionResponse Deserialize(byte[] data)
        {
            // Non-UTF-8 bytes are not rejected. GetString substitutes replacement characters
            // before parsing.
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), $"{nameof(data)} cannot be null or empty");
            }

            var json = Encoding.UTF8.GetString(data);
            return Deserialize(json);
        }
    }
}
