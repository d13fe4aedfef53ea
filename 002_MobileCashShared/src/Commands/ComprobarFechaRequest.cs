/*
 * Wraps a DateTime sent for a date check and turns it into UTF-8 JSON and back, tagged with the
 * 0x23 code.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class ComprobarFechaRequest : CommandBase
    {
        [JsonProperty("fechaSys")]
        public DateTime FechaSys;

        public ComprobarFechaRequest(DateTime fechaSys)
            : base(CommandTypes.ComprobarFechaRequest)
        {
            FechaSys = fechaSys;
        }

        public override byte[] GetContent()
        {

            // Json.NET writes FechaSys as ISO 8601 text. A Utc value gets a trailing Z and a Local
            // value gets its offset, so the value's Kind changes the text produced.
            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Blank text throws. A JSON object without "fechaSys" gives DateTime.MinValue, because the
        /// constructor then receives the default.
        /// </summary>
        public static ComprobarFechaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<ComprobarFechaRequest>(json);
        }

        /// <summary>
        /// The UTF-8 decode mirrors GetContent. Zero-length input is refused with
        /// ArgumentNullException, the same as null.
        /// </summary>
        public static ComprobarFechaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
