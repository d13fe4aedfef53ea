/*
 * Names a terminal and a mobile code for a configuration copy, sent as the 0x11 message and
 * converted to and from UTF-8 JSON.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CopiarConfiguracionRequest : CommandBase
    {
        [JsonProperty("terminal")]
        public int Terminal;

        [JsonProperty("codMobile")]
        public int CodMobile;

        public CopiarConfiguracionRequest(int terminal, int codMobile)
            : base(CommandTypes.CopiarConfiguracionRequest)
        {
            Terminal = terminal;
            CodMobile = codMobile;
        }

        /// <summary>
        /// Both ints are written as plain numbers under "terminal" and "codMobile".
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Json.NET passes each key to the constructor parameter of the same name. A missing key
        /// leaves that value at 0.
        /// </summary>
        public static CopiarConfiguracionRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<CopiarConfiguracionRequest>(json);
        }

        /// <summary>
        /// Null or zero-length arrays throw. Otherwise the bytes are decoded as UTF-8, matching the
        /// encoding GetContent uses.
        /// </summary>
        public static CopiarConfiguracionRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
