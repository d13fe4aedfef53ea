/*
 * Returns an Obj_Result_IntStr as the 0x74 message, serialized to UTF-8 JSON and back.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class ComprobarVersionCMResponse : CommandBase
    {
        [JsonProperty("result")]
        public Obj_Result_IntStr Result;

        public ComprobarVersionCMResponse(Obj_Result_IntStr result)
            : base(CommandTypes.ComprobarVersionCMResponse)
        {
            Result = result;
        }

        /// <summary>
        /// Result is written as a nested JSON object under "result", built from whatever members
        /// Json.NET finds on that type. A null Result becomes JSON null.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Blank text throws. Otherwise the "result" object is deserialized into Obj_Result_IntStr
        /// and passed to the constructor.
        /// </summary>
        public static ComprobarVersionCMResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<ComprobarVersionCMResponse>(json);
        }

        /// <summary>
        /// Decodes UTF-8 after rejecting null or zero-length input.
        /// </summary>
        public static ComprobarVersionCMResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
