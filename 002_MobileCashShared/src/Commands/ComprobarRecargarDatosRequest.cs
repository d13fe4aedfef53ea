/*
 * Sends one mobile's code as the 0x1F message, serialized to UTF-8 JSON under the key
 * "codigoMobile". The same class rebuilds it from bytes or from text.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    /// <summary>
    /// Comprueba si es necesario recargar la configuración de los Mobiles.
    /// </summary>
    public class ComprobarRecargarDatosRequest : CommandBase
    {
        [JsonProperty("codigoMobile")]
        public int CodigoMobile;

        public ComprobarRecargarDatosRequest(int codigoMobile)
            : base(CommandTypes.ComprobarRecargarDatosRequest)
        {
            CodigoMobile = codigoMobile;
        }

        /// <summary>
        /// The output is the UTF-8 encoding of the JSON text, which is what the byte-array
        /// Deserialize expects back.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Blank text throws. A JSON object lacking "codigoMobile" leaves CodigoMobile at 0, which
        /// is indistinguishable from a real code of 0.
        /// </summary>
        public static ComprobarRecargarDatosRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<ComprobarRecargarDatosRequest>(json);
        }

        /// <summary>
        /// Empty arrays are treated the same as null and throw. Otherwise the bytes are decoded as
        /// UTF-8.
        /// </summary>
        public static ComprobarRecargarDatosRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
