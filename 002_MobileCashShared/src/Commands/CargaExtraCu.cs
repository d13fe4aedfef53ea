/*
 * Defines the CargaExtraCu request and response pair: the request carries a CodLocal number and a
 * terminal configuration, and the response carries a list of Obj_ExtraCu_Svr. Each class tags
 * itself with its CommandTypes value through CommandBase and turns itself into UTF-8 JSON in
 * GetContent. Each is rebuilt by static Deserialize overloads, where the byte form checks length,
 * decodes UTF-8 and hands off to the text form.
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
    public class CargaExtraCuRequest : CommandBase
    {
        #region Attributes
        
        [JsonProperty("codLocal")]
        public int CodLocal;

        /// <summary>
        /// Declared as the interface, so serializing writes the public members of whatever object
        /// is stored here, while reading builds a Config.ConfigTpv through the attributed
        /// constructor. A null value stays null both ways.
        /// </summary>
        [JsonProperty("cfg_Tpv")]
        public IConfigTpv Cfg_Tpv;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// The class has no parameterless constructor and two that take parameters, so Json.NET
        /// depends on the JsonConstructor attribute below to pick one. Both end here, so the
        /// command type is set the same way.
        /// </summary>
        public CargaExtraCuRequest(int codLocal, IConfigTpv cfg_Tpv) : base(CommandTypes.CargaExtraCuRequest)
        {
            CodLocal = codLocal;
            Cfg_Tpv = cfg_Tpv;
        }

        /// <summary>
        /// Newtonsoft.Json uses this constructor on deserialization, matching codLocal and
        /// cfg_Tpv by name; it builds the concrete ConfigTpv that it cannot make of the interface.
        /// </summary>
        [JsonConstructor]
        public CargaExtraCuRequest(int codLocal, Config.ConfigTpv cfg_Tpv) : this(codLocal, (IConfigTpv)cfg_Tpv)
        {
        }

        #endregion Constructors

        #region Peticion

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaExtraCuRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaExtraCuRequest>(json);

            return result;
        }

        public static new CargaExtraCuRequest Deserialize(byte[] data)
        {
            // A payload that decodes to only whitespace passes this length test but is then
            // rejected by the text overload.
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }

    public class CargaExtraCuResponse : CommandBase
    {
        #region Attributes

        [JsonProperty("lis_ExtraCu")]
        public List<Obj_ExtraCu_Svr> Lis_ExtraCu;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// This is the only public constructor, and Json.NET feeds the lis_ExtraCu key into it when
        /// reading. A missing key passes null.
        /// </summary>
        public CargaExtraCuResponse(List<Obj_ExtraCu_Svr> lis_ExtraCu) : base(CommandTypes.CargaExtraCuResponse)
        {
            Lis_ExtraCu = lis_ExtraCu;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaExtraCuResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaExtraCuResponse>(json);

            return result;
        }

        public static new CargaExtraCuResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
