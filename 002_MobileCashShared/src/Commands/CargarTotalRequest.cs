/*
 * Sends one Obj_Total, under the JSON key obj_Total, as a CargarTotalRequest command. GetContent
 * serializes the instance to UTF-8 JSON bytes. The byte Deserialize overload decodes them and
 * delegates to the string overload, which guards against blank input.
 */
using System;
using System.Text;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;

namespace MobileCash.Shared.Commands
{
    public class CargarTotalRequest : CommandBase
    {


        [JsonProperty("obj_Total")]
        public Obj_Total Obj_Total;

        /// <summary>
        /// The parameter name obj_Total matches the JSON key, so Json.NET binds through this
        /// constructor. A missing key passes null.
        /// </summary>
        public CargarTotalRequest( Obj_Total obj_Total) : base(CommandTypes.CargarTotalRequest)
        {
            this.Obj_Total = obj_Total;
        }

        public override byte[] GetContent()
        {
            var data = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(data);
        }

        public static CargarTotalRequest Deserialize(string json)
        {
            // Whitespace-only text is refused here just like null.
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargarTotalRequest>(json);
        }

        public static CargarTotalRequest Deserialize(byte[] data)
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
