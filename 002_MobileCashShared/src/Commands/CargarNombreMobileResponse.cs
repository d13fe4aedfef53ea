/*
 * Returns one string, under the JSON key nombreMobile, as a CargarNombreMobileResponse command.
 * GetContent serializes the instance to UTF-8 JSON bytes. The byte Deserialize overload decodes
 * them and calls the string overload, which guards against blank input before Json.NET reads it.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarNombreMobileResponse : CommandBase
    {

        [JsonProperty("nombreMobile")]
        public string NombreMobile;


        /// <summary>
        /// Json.NET binds the key nombreMobile to this parameter by name. Null is stored as given.
        /// </summary>
        public CargarNombreMobileResponse(string nombreMobile) : base(CommandTypes.CargarNombreMobileResponse)
        {
            this.NombreMobile = nombreMobile;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarNombreMobileResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarNombreMobileResponse>(json);
        }

        public static CargarNombreMobileResponse Deserialize(byte[] data)
        {
            // Bytes that decode to whitespace pass this check. They then throw from the string
            // overload, which names json as the parameter.
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), $"{nameof(data)} cannot be null or empty");
            }

            var json = Encoding.UTF8.GetString(data);
            return Deserialize(json);
        }
    }

}
