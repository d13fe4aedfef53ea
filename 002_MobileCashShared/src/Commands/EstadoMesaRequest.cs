/*
 * Sends a local code and a table number as the 0x4B message, converting them to and from UTF-8
 * JSON.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    /// <summary>
    /// Devuelve el estado de la mesa para comprobar que esta libre o no, antes de asignarla
    /// </summary>
    public class EstadoMesaRequest : CommandBase
    {
        [JsonProperty("codLocal")]
        public int CodLocal;
        [JsonProperty("mesa")]
        public int Mesa;

        public EstadoMesaRequest(int codLocal, int mesa)
            : base(CommandTypes.EstadoMesaRequest)
        {
            CodLocal = codLocal;
            Mesa = mesa;
        }

        /// <summary>
        /// CodLocal is written under "codLocal" and Mesa under "mesa", both as plain integers.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Whitespace-only text throws. Missing keys reach the constructor as 0, so an absent table
        /// number looks the same as table 0.
        /// </summary>
        public static EstadoMesaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<EstadoMesaRequest>(json);
        }

        /// <summary>
        /// Null or zero-length data throws. Otherwise it is decoded as UTF-8.
        /// </summary>
        public static EstadoMesaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
