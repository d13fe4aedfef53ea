/*
 * Reports whether a table was released, as the 0x44 message converted to and from UTF-8 JSON.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class DesBloquearMesaResponse : CommandBase
    {
        [JsonProperty("desbloqueda")]
        public bool Desbloqueda;

        public DesBloquearMesaResponse(bool desbloqueda)
            : base(CommandTypes.DesBloquearMesaResponse)
        {
            Desbloqueda = desbloqueda;
        }

        /// <summary>
        /// Desbloqueda is written under the key "desbloqueda", spelled exactly as the attribute
        /// gives it.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// The key must match the constructor parameter desbloqueda for Json.NET to pass it in. A
        /// missing key gives false.
        /// </summary>
        public static DesBloquearMesaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<DesBloquearMesaResponse>(json);
        }

        /// <summary>
        /// Rejects null or empty arrays, then decodes them as UTF-8.
        /// </summary>
        public static DesBloquearMesaResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
