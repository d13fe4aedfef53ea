/*
 * Returns an Obj_EstadoMesa as the 0x4C message and converts it to and from UTF-8 JSON.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    /// <summary>
    /// Devuelve el estado de la mesa para comprobar que esta libre o no, antes de asignarla
    /// </summary>
    public class EstadoMesaResponse : CommandBase
    {
        [JsonProperty("estadoMesa")]
        public Obj_EstadoMesa EstadoMesa;

        public EstadoMesaResponse(Obj_EstadoMesa estadoMesa)
            : base(CommandTypes.EstadoMesaResponse)
        {
            EstadoMesa = estadoMesa;
        }

        /// <summary>
        /// EstadoMesa is nested as a JSON object under "estadoMesa" using Json.NET's default
        /// handling of that type, and it becomes null when unset.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Blank text throws. The "estadoMesa" object is parsed and handed to the constructor, and
        /// a missing key yields a null EstadoMesa.
        /// </summary>
        public static EstadoMesaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<EstadoMesaResponse>(json);
        }

        /// <summary>
        /// Null or empty arrays are refused, then the bytes are decoded as UTF-8.
        /// </summary>
        public static EstadoMesaResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
