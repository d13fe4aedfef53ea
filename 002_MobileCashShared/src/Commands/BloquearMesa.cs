/*
 * Defines a request with three integers (CodLocal, Mesa, Terminal) and a response with one
 * integer, each tagging itself with its CommandTypes value through CommandBase. Both write
 * themselves as UTF-8 JSON of their public fields. Both read back by rejecting null or empty
 * input, turning bytes into a string and handing it to Newtonsoft.
 */
using OCSWrapperShared;
using System;
using System.Text;
using Newtonsoft.Json;

namespace MobileCash.Shared.Commands
{
    public class BloquearMesaRequest : CommandBase
    {
        [JsonProperty("codLocal")]
        public int CodLocal;

        [JsonProperty("mesa")]
        public int Mesa;

        [JsonProperty("terminal")]
        public int Terminal;

        /// <summary>
        /// There is no parameterless constructor, so Newtonsoft calls this one when deserializing.
        /// It matches parameter names to the JSON keys without regard to case, and a missing key
        /// leaves that parameter at 0.
        /// </summary>
        public BloquearMesaRequest(int codLocal, int mesa, int terminal) : base(
            CommandTypes.BloquearMesaRequest)
        {
            CodLocal = codLocal;
            Mesa = mesa;
            Terminal = terminal;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static BloquearMesaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                // Whitespace counts as empty here, so input such as "  " raises
                // ArgumentNullException before Newtonsoft ever parses it.
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<BloquearMesaRequest>(json);
        }

        /// <summary>
        /// Only the byte count is checked here: one byte holding a space passes, decodes to " ",
        /// and is then rejected by the string overload with parameter name "json".
        /// </summary>
        public static BloquearMesaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }

    public class BloquearMesaResponse : CommandBase
    {
        [JsonProperty("bloqueada")]
        public int Bloqueada;

        /// <summary>
        /// This is the only constructor, so Newtonsoft also uses it, filling bloqueada from the
        /// JSON key of the same name.
        /// </summary>
        public BloquearMesaResponse(int bloqueada) : base(
            CommandTypes.BloquearMesaResponse)
        {
            Bloqueada = bloqueada;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static BloquearMesaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<BloquearMesaResponse>(json);
        }

        public static BloquearMesaResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
