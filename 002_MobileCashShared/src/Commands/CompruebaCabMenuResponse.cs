/*
 * Carries the boolean outcome of the menu check as the 0x22 message, encoded as UTF-8 JSON.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CompruebaCabMenuResponse : CommandBase
    {
        [JsonProperty("correcto")]
        public bool Correcto;

        public CompruebaCabMenuResponse(bool correcto)
            : base(CommandTypes.CompruebaCabMenuResponse)
        {
            Correcto = correcto;
        }

        /// <summary>
        /// The payload holds Correcto under the key "correcto".
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Blank input throws. A missing "correcto" key reaches the constructor as false.
        /// </summary>
        public static CompruebaCabMenuResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<CompruebaCabMenuResponse>(json);
        }

        /// <summary>
        /// Rejects null or empty data before decoding it as UTF-8.
        /// </summary>
        public static CompruebaCabMenuResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
