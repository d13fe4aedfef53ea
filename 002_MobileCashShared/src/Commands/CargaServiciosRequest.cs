/*
 * Carries one integer, under the JSON key codLocal, as a command built with the
 * CargaServiciosRequest type. GetContent turns the instance into UTF-8 JSON bytes. The two
 * Deserialize overloads reverse this: the byte overload decodes UTF-8 and passes the text to the
 * string overload.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargaServiciosRequest : CommandBase
    {

        [JsonProperty("codLocal")]
        public int CodLocal;


        /// <summary>
        /// The parameter name matches the JSON key codLocal. Json.NET therefore builds deserialized
        /// instances through this constructor, since the class has no parameterless one.
        /// </summary>
        public CargaServiciosRequest(int codLocal) : base(CommandTypes.CargaServiciosRequest)
        {
            CodLocal = codLocal;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargaServiciosRequest Deserialize(string json)
        {
            // Whitespace-only text is rejected with the same exception as null.
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaServiciosRequest>(json);
        }

        public static CargaServiciosRequest Deserialize(byte[] data)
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
