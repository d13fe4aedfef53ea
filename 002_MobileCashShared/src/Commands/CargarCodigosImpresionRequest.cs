/*
 * Requests CargarCodigosImpresion data with no fields of its own. Whatever GetContent serializes
 * comes from the base class. The byte Deserialize overload decodes UTF-8 and forwards to the
 * string overload, which rejects null or whitespace.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarCodigosImpresionRequest : CommandBase
    {

        /// <summary>
        /// Json.NET uses this parameterless constructor when deserializing. The base is therefore
        /// handed the same command type for every instance, including deserialized ones.
        /// </summary>
        public CargarCodigosImpresionRequest() : base(CommandTypes.CargarCodigosImpresionRequest)
        {
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarCodigosImpresionRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarCodigosImpresionRequest>(json);
        }

        public static CargarCodigosImpresionRequest Deserialize(byte[] data)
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
