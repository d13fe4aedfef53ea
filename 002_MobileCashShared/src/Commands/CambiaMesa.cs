/*
 * Defines the request and response for CambiaMesa. The request holds an Obj_Nota_Ca plus the
 * MesaOrigen, MesaDestino and CentroVenta integers, and the response holds one Obj_Result_IntStr.
 * Each writes itself, nested objects included, to UTF-8 JSON in GetContent. The static Deserialize
 * overloads reverse that, with the byte version decoding UTF-8 and delegating to the string
 * version.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CambiaMesaRequest : CommandBase
    {
        /// <summary>
        /// Written as a JSON object nested inside this one, using the serializable members of
        /// Obj_Nota_Ca; a null value is written as null.
        /// </summary>
        [JsonProperty("nota_Ca")]
        public Obj_Nota_Ca Nota_Ca;

        [JsonProperty("mesaOrigen")]
        public int MesaOrigen;

        [JsonProperty("mesaDestino")]
        public int MesaDestino;

        [JsonProperty("centroVenta")]
        public int CentroVenta;

        /// <summary>
        /// The parameter names match the JSON keys ignoring case, so Newtonsoft rebuilds the
        /// request through this constructor. The argument order is origin, destination, then
        /// CentroVenta.
        /// </summary>
        public CambiaMesaRequest(Obj_Nota_Ca nota_Ca,
                                 int mesaOrigen,
                                 int mesaDestino,
                                 int centroVenta) : base(CommandTypes.CambiaMesaRequest)
        {
            Nota_Ca = nota_Ca;
            MesaOrigen = mesaOrigen;
            MesaDestino = mesaDestino;
            CentroVenta = centroVenta;
        }

        public override byte[] GetContent()
        {
            // Every call serializes the current field values afresh, so changes to Nota_Ca made
            // after construction show up in the next payload; the object is held by reference, not
            // copied.
            string json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CambiaMesaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }
            // Nothing is checked after parsing: a JSON object without some keys still returns a
            // request, with the missing integers at 0 and Nota_Ca null.
            return JsonConvert.DeserializeObject<CambiaMesaRequest>(json);
        }

        public static CambiaMesaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }
            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }

    public class CambiaMesaResponse : CommandBase
    {
        [JsonProperty("estado")]
        public Obj_Result_IntStr Estado;

        /// <summary>
        /// Newtonsoft fills estado through this constructor from the JSON key of the same name.
        /// </summary>
        public CambiaMesaResponse(Obj_Result_IntStr estado) : base(CommandTypes.CambiaMesaResponse)
        {
            Estado = estado;
        }

        public override byte[] GetContent()
        {
            string json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CambiaMesaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }
            return JsonConvert.DeserializeObject<CambiaMesaResponse>(json);
        }

        public static CambiaMesaResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }
            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
