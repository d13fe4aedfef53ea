/*
 * Holds the boolean result of a date check as the 0x24 message and converts it to UTF-8 JSON bytes
 * and back.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class ComprobarFechaResponse : CommandBase
    {
        [JsonProperty("correcta")]
        public bool Correcta;

        public ComprobarFechaResponse(bool correcta)
            : base(CommandTypes.ComprobarFechaResponse)
        {
            Correcta = correcta;
        }

        /// <summary>
        /// Correcta goes out under the key "correcta" as true or false.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Deserialization goes through the constructor by name, so the key and the parameter name
        /// must keep matching. An absent key yields false.
        /// </summary>
        public static ComprobarFechaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<ComprobarFechaResponse>(json);
        }

        /// <summary>
        /// Null or empty arrays throw, and all other input is decoded as UTF-8.
        /// </summary>
        public static ComprobarFechaResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
