/*
 * Identifies a local, a table and a terminal for the 0x43 message and converts the three ints to
 * and from UTF-8 JSON.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class DesBloquearMesaRequest : CommandBase
    {
        [JsonProperty("codLocal")]
        public int CodLocal;
        [JsonProperty("mesa")]
        public int Mesa;
        [JsonProperty("terminal")]
        public int Terminal;

        public DesBloquearMesaRequest(int codLocal, int mesa, int terminal)
            : base(CommandTypes.DesBloquearMesaRequest)
        {
            CodLocal = codLocal;
            Mesa = mesa;
            Terminal = terminal;
        }

        /// <summary>
        /// The three values are written as numbers under "codLocal", "mesa" and "terminal".
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Each key is matched by name to a constructor parameter. A key left out arrives as 0 and
        /// gives no error.
        /// </summary>
        public static DesBloquearMesaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<DesBloquearMesaRequest>(json);
        }

        /// <summary>
        /// Null or empty data throws. Otherwise the bytes are read as UTF-8 and parsed.
        /// </summary>
        public static DesBloquearMesaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
