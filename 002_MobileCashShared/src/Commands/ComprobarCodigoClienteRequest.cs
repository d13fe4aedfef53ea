/*
 * Carries a client code to be checked. It converts to and from UTF-8 JSON and is tagged with the
 * 0x1B command code through the base constructor.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    /// <summary>
    /// Comprueba que el codigo de cliente existe en el sistema
    /// </summary>
    public class ComprobarCodigoClienteRequest : CommandBase
    {
        [JsonProperty("codCli")]
        public int CodCli;

        public ComprobarCodigoClienteRequest(int codCli)
            : base(CommandTypes.ComprobarCodigoClienteRequest)
        {
            CodCli = codCli;
        }

        /// <summary>
        /// Json.NET serializes the whole object, and CodCli is written under the key "codCli".
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Whitespace-only text is rejected just like null. Otherwise Json.NET builds the object
        /// through the constructor by matching the codCli parameter to the key. A missing key
        /// leaves the code at 0.
        /// </summary>
        public static ComprobarCodigoClienteRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<ComprobarCodigoClienteRequest>(json);
        }

        /// <summary>
        /// A null or zero-length array throws. The bytes are decoded as UTF-8, the encoding
        /// GetContent uses, so the output of GetContent reads back unchanged.
        /// </summary>
        public static ComprobarCodigoClienteRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
