/*
 * Requests CargarCodigosLocal data and declares no fields of its own, so the JSON from GetContent
 * holds only what the base class exposes. Deserializing from bytes decodes UTF-8 and reuses the
 * string overload's check.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarCodigosLocalRequest : CommandBase
    {

        /// <summary>
        /// Every instance, whether built in code or by Json.NET, passes CargarCodigosLocalRequest
        /// to the base constructor.
        /// </summary>
        public CargarCodigosLocalRequest() : base(CommandTypes.CargarCodigosLocalRequest)
        {
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarCodigosLocalRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarCodigosLocalRequest>(json);
        }

        public static CargarCodigosLocalRequest Deserialize(byte[] data)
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
