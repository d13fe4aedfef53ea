/*
 * Returns whether the licence check passed, as the 0x1E message encoded to and from UTF-8 JSON.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class ComprobarLicenciaResponse : CommandBase
    {
        [JsonProperty("correcta")]
        public bool Correcta;

        public ComprobarLicenciaResponse(bool correcta)
            : base(CommandTypes.ComprobarLicenciaResponse)
        {
            Correcta = correcta;
        }

        /// <summary>
        /// Produces a single-key JSON payload under "correcta" holding true or false.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Whitespace-only text throws ArgumentNullException. A missing key means the constructor
        /// receives false.
        /// </summary>
        public static ComprobarLicenciaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<ComprobarLicenciaResponse>(json);
        }

        /// <summary>
        /// Refuses null or empty input, then decodes the bytes as UTF-8 and parses them.
        /// </summary>
        public static ComprobarLicenciaResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
