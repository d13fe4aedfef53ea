/*
 * Returns one string, under the JSON key codigosMobile, as a CargarCodigosMobileResponse command.
 * GetContent writes the instance as UTF-8 JSON. The byte Deserialize overload decodes and defers
 * to the string overload, which guards against null or blank text.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarCodigosMobileResponse : CommandBase
    {

        [JsonProperty("codigosMobile")]
        public string CodigosMobile;


        /// <summary>
        /// Json.NET uses this constructor when reading JSON, because the parameter name matches the
        /// key codigosMobile.
        /// </summary>
        public CargarCodigosMobileResponse(string codigosMobile) : base(CommandTypes.CargarCodigosMobileResponse)
        {
            this.CodigosMobile = codigosMobile;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarCodigosMobileResponse Deserialize(string json)
        {
            // The literal text null passes this check, and DeserializeObject then returns null
            // rather than an instance.
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarCodigosMobileResponse>(json);
        }

        public static CargarCodigosMobileResponse Deserialize(byte[] data)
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
