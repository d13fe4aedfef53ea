/*
 * Defines the CargaMesa request, identified by CodLocal, NumMesa and CentroVenta, and the response
 * holding one Obj_Mesa. Both register their CommandTypes value with CommandBase, write themselves
 * as UTF-8 JSON in GetContent and are rebuilt by static Deserialize overloads. The byte form
 * checks for null or empty data, decodes UTF-8 and calls the text form.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaMesaRequest : CommandBase
    {
        #region Attributes

        [JsonProperty("codLocal")]
        public int CodLocal;

        [JsonProperty("numMesa")]
        public int NumMesa;

        [JsonProperty("centroVenta")]
        public int CentroVenta;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Json.NET reads through this constructor, matching the three keys by name in any order.
        /// For example, {"numMesa":12,"codLocal":1,"centroVenta":3} gives CodLocal 1, NumMesa 12
        /// and CentroVenta 3, and any missing key gives 0.
        /// </summary>
        public CargaMesaRequest(int codLocal, int numMesa, int centroVenta) : base(CommandTypes.CargaMesaRequest)
        {
            CodLocal = codLocal;
            NumMesa = numMesa;
            CentroVenta = centroVenta;
        }

        #endregion Constructors

        #region Peticion

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaMesaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaMesaRequest>(json);

            return result;
        }

        public static new CargaMesaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }

    public class CargaMesaResponse : CommandBase
    {
        #region Attributes

        /// <summary>
        /// A single object, not a list. A null Mesa is written as JSON null and read back as null.
        /// </summary>
        [JsonProperty("mesa")]
        public Obj_Mesa Mesa;

        #endregion Attributes

        #region Constructors

        public CargaMesaResponse(Obj_Mesa mesa) : base(CommandTypes.CargaMesaResponse)
        {
            Mesa = mesa;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaMesaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            // Malformed JSON raises Json.NET's own exception here; ArgumentNullException is thrown
            // only for blank input.
            var result = JsonConvert.DeserializeObject<CargaMesaResponse>(json);

            return result;
        }

        public static new CargaMesaResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
