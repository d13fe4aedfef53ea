/*
 * Defines the CargaGrupCu request and response: the request sends CodLocal plus a terminal
 * configuration, and the response returns a list of Obj_GrupCu_Svr. Both serialize themselves
 * whole to UTF-8 JSON in GetContent and are rebuilt by static Deserialize methods. In those
 * methods the byte overload checks for null or empty data, decodes UTF-8 and delegates to the
 * string overload.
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
    public class CargaGrupCuRequest : CommandBase
    {
        #region Attributes

        [JsonProperty("codLocal")]
        public int CodLocal;

        /// <summary>
        /// Serializing writes whatever public members the stored object exposes, but deserializing
        /// goes through the ConfigTpv-typed constructor, so the value read back is a
        /// Config.ConfigTpv.
        /// </summary>
        [JsonProperty("cfg_Tpv")]
        public IConfigTpv Cfg_Tpv;

        #endregion Attributes

        #region Constructors
        
        /// <summary>
        /// Both constructors funnel into this one, which passes CommandTypes.CargaGrupCuRequest to
        /// CommandBase.
        /// </summary>
        public CargaGrupCuRequest(int codLocal, IConfigTpv cfg_Tpv) : base(CommandTypes.CargaGrupCuRequest)
        {
            CodLocal = codLocal;
            Cfg_Tpv = cfg_Tpv;
        }

        /// <summary>
        /// Newtonsoft.Json calls this constructor when reading, pairing codLocal and cfg_Tpv with
        /// the keys and building the concrete ConfigTpv it cannot make of the interface.
        /// </summary>
        [JsonConstructor]
        public CargaGrupCuRequest(int codLocal, Config.ConfigTpv cfg_Tpv) : this(codLocal, (IConfigTpv)cfg_Tpv)
        {
        }

        #endregion Constructors

        #region Peticion

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaGrupCuRequest Deserialize(string json)
        {
            // Blank or whitespace-only text throws ArgumentNullException. Text holding the JSON
            // literal null parses to a null result, which is returned as is.
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaGrupCuRequest>(json);

            return result;
        }

        public static new CargaGrupCuRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }

    public class CargaGrupCuResponse : CommandBase
    {
        #region Attributes

        [JsonProperty("lis_GrupCu")]
        public List<Obj_GrupCu_Svr> Lis_GrupCu;

        #endregion Attributes

        #region Constructors
        
        /// <summary>
        /// Json.NET has no parameterless constructor to use, so it calls this one and passes the
        /// lis_GrupCu key's list, or null when the key is absent.
        /// </summary>
        public CargaGrupCuResponse(List<Obj_GrupCu_Svr> lis_GrupCu) : base(CommandTypes.CargaGrupCuResponse)
        {
            Lis_GrupCu = lis_GrupCu;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaGrupCuResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaGrupCuResponse>(json);

            return result;
        }

        public static new CargaGrupCuResponse Deserialize(byte[] data)
        {
            // A payload that decodes to only spaces passes here but fails the string check.
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
