/*
 * Carries a room number and a resize factor as the 0x51 message, encoded as UTF-8 JSON and decoded
 * back.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CrearPlano_BDRequest : CommandBase
    {
        [JsonProperty("sala")]
        public int Sala;
        [JsonProperty("redimensiona")]
        public double Redimensiona;

        public CrearPlano_BDRequest(int sala, double redimensiona)
            : base(CommandTypes.CrearPlano_BDRequest)
        {
            Sala = sala;
            Redimensiona = redimensiona;
        }

        /// <summary>
        /// Sala is written as an integer under "sala". Redimensiona is written as a JSON number
        /// under "redimensiona"; a whole value such as 2 appears as 2.0.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            

        }

        /// <summary>
        /// Blank text throws. A missing key leaves Sala at 0 or Redimensiona at 0.0.
        /// </summary>
        public static CrearPlano_BDRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<CrearPlano_BDRequest>(json);
        }

        /// <summary>
        /// Null or empty arrays throw. Otherwise the bytes are decoded as UTF-8 and parsed.
        /// </summary>
        public static CrearPlano_BDRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
