/*
 * Returns a ConfigTpv as the 0x12 message and converts it to and from UTF-8 JSON.
 */
using MobileCash.Shared.Config;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CopiarConfiguracionResponse : CommandBase
    {
        [JsonProperty("cfg_Tpv")]
        public ConfigTpv Cfg_Tpv;

        public CopiarConfiguracionResponse(ConfigTpv cfg_Tpv)
            : base(CommandTypes.CopiarConfiguracionResponse)
        {
            Cfg_Tpv = cfg_Tpv;
        }

        /// <summary>
        /// Cfg_Tpv is nested under "cfg_Tpv" using Json.NET's default serialization of ConfigTpv. A
        /// null value is written as null.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Whitespace-only text throws. The "cfg_Tpv" object is parsed into ConfigTpv and passed to
        /// the constructor.
        /// </summary>
        public static CopiarConfiguracionResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<CopiarConfiguracionResponse>(json);
        }

        /// <summary>
        /// Refuses null or empty data, then reads the bytes as UTF-8.
        /// </summary>
        public static CopiarConfiguracionResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
