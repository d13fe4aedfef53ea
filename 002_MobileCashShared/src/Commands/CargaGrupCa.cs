/*
 * Defines the CargaGrupCa request and response messages. The request holds CodLocal, CentroVenta
 * and a terminal configuration, and the response holds a list of Obj_GrupCa_Svr. Each class
 * registers its own CommandTypes value with CommandBase in its constructor and serializes itself
 * whole to UTF-8 JSON in GetContent. Static Deserialize overloads rebuild each class from text or
 * bytes and reject empty input with ArgumentNullException.
 */
using MobileCash.Shared.Interfaces;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaGrupCaRequest : CommandBase
    {
        #region Attributes

        [JsonProperty("codLocal")]
        public int CodLocal;

        [JsonProperty("centroVenta")]
        public int CentroVenta;

        [JsonProperty("cfg_Tpv")]
        public IConfigTpv Cfg_Tpv;

        #endregion Attributes

        #region Constructors
        
        /// <summary>
        /// Senders use this constructor with any IConfigTpv, while Json.NET calls the attributed
        /// overload below. Both end here, so the command type is set the same way.
        /// </summary>
        public CargaGrupCaRequest(int codLocal, int centroVenta, IConfigTpv cfg_Tpv) : base(CommandTypes.CargaGrupCaRequest)
        {
            CodLocal = codLocal;
            CentroVenta = centroVenta;
            // Stored as given with no null check. A null configuration serializes as JSON null.
            Cfg_Tpv = cfg_Tpv;
        }

        /// <summary>
        /// Parameter names must keep matching the JSON keys, because Newtonsoft.Json uses this
        /// constructor to rebuild the request, with the concrete ConfigTpv it cannot make of the
        /// interface.
        /// </summary>
        [JsonConstructor]
        public CargaGrupCaRequest(int codLocal, int centroVenta, Config.ConfigTpv cfg_Tpv) : this(codLocal, centroVenta, (IConfigTpv)cfg_Tpv)
        {
        }

        #endregion Constructors

        #region Peticion

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaGrupCaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            // Example: {"codLocal":2,"centroVenta":5,"cfg_Tpv":{...}} reaches the ConfigTpv
            // constructor overload with 2, 5 and a new ConfigTpv built from the nested object.
            var result = JsonConvert.DeserializeObject<CargaGrupCaRequest>(json);

            return result;
        }

        public static new CargaGrupCaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }

    public class CargaGrupCaResponse : CommandBase
    {
        #region Attributes

        [JsonProperty("lis_GrupCa")]
        public List<Obj_GrupCa_Svr> Lis_GrupCa;

        #endregion Attributes

        #region Constructors
        
        /// <summary>
        /// Json.NET fills lis_GrupCa through this, the only public constructor. A missing key
        /// passes null.
        /// </summary>
        public CargaGrupCaResponse(List<Obj_GrupCa_Svr> lis_GrupCa) : base(CommandTypes.CargaGrupCaResponse)
        {
            Lis_GrupCa = lis_GrupCa;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaGrupCaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaGrupCaResponse>(json);

            return result;
        }

        public static new CargaGrupCaResponse Deserialize(byte[] data)
        {
            // Rejects null or zero-length input before decoding, so the UTF-8 step never sees an
            // empty array.
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
