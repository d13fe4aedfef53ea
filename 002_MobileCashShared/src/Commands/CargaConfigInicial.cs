/*
 * Defines a request carrying a configuration typed as IConfigTpv plus a Sala number, and a
 * response carrying one Obj_ConfigInicial. The request has a caller-facing constructor taking the
 * interface and a JsonConstructor taking Config.ConfigTpv, which Newtonsoft uses to rebuild it.
 * Each class serializes itself to UTF-8 JSON and deserializes through a string overload that
 * rejects null or whitespace.
 */
using MobileCash.Shared.Interfaces;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaConfigInicialRequest : CommandBase
    {
        /// <summary>
        /// Serialized from whatever object is stored here, but read back only as a ConfigTpv,
        /// through the JsonConstructor.
        /// </summary>
        [JsonProperty("cfg_Tpv")]
        public IConfigTpv Cfg_Tpv;

        [JsonProperty("sala")]
        public int Sala;

        /// <summary>
        /// Caller-facing constructor. A ConfigTpv-typed argument binds to the JsonConstructor
        /// overload instead, with the same result.
        /// </summary>
        public CargaConfigInicialRequest(IConfigTpv cfg_Tpv, int sala) : base(CommandTypes.CargaConfigInicialRequest)
        {
            Cfg_Tpv = cfg_Tpv;
            Sala = sala;
        }

        /// <summary>
        /// This constructor assigns both fields itself rather than chaining to the interface
        /// overload, so any change to the field setup must be repeated in both constructors.
        /// </summary>
        [JsonConstructor]
        public CargaConfigInicialRequest(Config.ConfigTpv cfg_Tpv, int sala) : base(
                      CommandTypes.CargaConfigInicialRequest)
        {
            Cfg_Tpv = cfg_Tpv;
            Sala = sala;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CargaConfigInicialRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            // The resulting Cfg_Tpv is a ConfigTpv, or null when "cfg_Tpv" is missing; a missing
            // "sala" yields 0.
            return JsonConvert.DeserializeObject<CargaConfigInicialRequest>(json);
        }

        public static CargaConfigInicialRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }

    public class CargaConfigInicialResponse : CommandBase
    {
        /// <summary>
        /// Written as a nested JSON object made from the serializable members of Obj_ConfigInicial.
        /// </summary>
        [JsonProperty("configInicial")]
        public Obj_ConfigInicial ConfigInicial;

        /// <summary>
        /// The only constructor, so Newtonsoft passes the configInicial key straight in.
        /// </summary>
        public CargaConfigInicialResponse(Obj_ConfigInicial configInicial) : base(
                      CommandTypes.CargaConfigInicialResponse)
        {
            ConfigInicial = configInicial;
        }

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        public static CargaConfigInicialResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaConfigInicialResponse>(json);
        }

        public static CargaConfigInicialResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
