/*
 * Sends a version string as the 0x73 message and converts it to and from UTF-8 JSON.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class ComprobarVersionCMRequest : CommandBase
    {
        [JsonProperty("versionCM")]
        public string VersionCM;

        public ComprobarVersionCMRequest(string versionCM)
            : base(CommandTypes.ComprobarVersionCMRequest)
        {
            VersionCM = versionCM;
        }

        /// <summary>
        /// VersionCM is written under "versionCM". A null version is written as JSON null rather
        /// than left out.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Whitespace-only input throws. Json.NET builds the object through the constructor, so a
        /// missing "versionCM" yields a null VersionCM.
        /// </summary>
        public static ComprobarVersionCMRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<ComprobarVersionCMRequest>(json);
        }

        /// <summary>
        /// Rejects null and empty arrays, then decodes them as UTF-8.
        /// </summary>
        public static ComprobarVersionCMRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
