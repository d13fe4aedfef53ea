/*
 * Carries the server's yes or no answer to a client-code check as UTF-8 JSON, with the 0x1C code
 * set by the base constructor. GetContent and the byte-array Deserialize undo each other.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    /// <summary>
    /// Comprueba que el codigo de cliente existe en el sistema. Correcto si existe, Incorrecto si no
    /// </summary>
    public class ComprobarCodigoClienteResponse : CommandBase
    {
        [JsonProperty("correcto")]
        public bool Correcto;

        public ComprobarCodigoClienteResponse(bool correcto)
            : base(CommandTypes.ComprobarCodigoClienteResponse)
        {
            Correcto = correcto;
        }

        /// <summary>
        /// Correcto is written as a JSON true or false under the key "correcto".
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Json.NET passes the "correcto" value to the constructor's correcto parameter. If the key
        /// is absent the result is false, so a missing field reads as a negative answer.
        /// </summary>
        public static ComprobarCodigoClienteResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<ComprobarCodigoClienteResponse>(json);
        }

        /// <summary>
        /// Empty or null input throws before decoding. Otherwise the bytes are read as UTF-8 and
        /// handed to the string overload.
        /// </summary>
        public static ComprobarCodigoClienteResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
