/*
 * Defines the CargaExtraCa request: CodigoLocal, CentroVenta and a configuration typed as
 * IConfigTpv. A second constructor marked JsonConstructor takes Config.ConfigTpv and forwards to
 * the first. GetContent writes the object as UTF-8 JSON, and the Deserialize overloads check the
 * input and let Newtonsoft rebuild it.
 */
using MobileCash.Shared.Interfaces;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaExtraCaRequest : CommandBase
    {
        [JsonProperty("codigoLocal")]
        public int CodigoLocal;

        [JsonProperty("centroVenta")]
        public int CentroVenta;

        [JsonProperty("cfg_Tpv")]
        public IConfigTpv Cfg_Tpv;

        /// <summary>
        /// Callers pass any IConfigTpv here, and the JsonConstructor also forwards here, so this is
        /// the single place where the fields are set.
        /// </summary>
        public CargaExtraCaRequest(int codigoLocal, int centroVenta, IConfigTpv cfg_Tpv) : base(CommandTypes.CargaExtraCaRequest)
        {
            CodigoLocal = codigoLocal;
            CentroVenta = centroVenta;
            Cfg_Tpv = cfg_Tpv;
        }

        /// <summary>
        /// Parameter names match the three JSON keys, so deserialization calls this constructor,
        /// which builds the concrete ConfigTpv that Newtonsoft cannot make of the interface.
        /// </summary>
        [JsonConstructor]
        public CargaExtraCaRequest(int codigoLocal, int centroVenta, Config.ConfigTpv cfg_Tpv) : this(codigoLocal, centroVenta, (IConfigTpv)cfg_Tpv)
        {
        }

        public override byte[] GetContent()
        {
            string json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CargaExtraCaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }
            // The resulting Cfg_Tpv is a ConfigTpv, or null when "cfg_Tpv" is absent; missing
            // integers are left at 0.
            return JsonConvert.DeserializeObject<CargaExtraCaRequest>(json);
        }

        /// <summary>
        /// Null or zero-length input raises ArgumentNullException here; other bytes are decoded as
        /// UTF-8 and passed to the string overload.
        /// </summary>
        public static CargaExtraCaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }
            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
