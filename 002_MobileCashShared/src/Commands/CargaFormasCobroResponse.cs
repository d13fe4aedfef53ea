/*
 * Carries a list of Obj_FormaCobro_Svr as a CommandTypes.CargaFormasCobroResponse command.
 * GetContent serializes it whole to UTF-8 JSON, and the static Deserialize overloads restore it.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaFormasCobroResponse : CommandBase
    {
        #region Attributes

        /// <summary>
        /// Sent under the key formasCobro. A null list is written as JSON null and comes back as
        /// null, and an empty list round-trips as an empty list.
        /// </summary>
        [JsonProperty("formasCobro")]
        public List<Obj_FormaCobro_Svr> FormasCobro;

        #endregion Attributes

        #region Constructors
        
        public CargaFormasCobroResponse(List<Obj_FormaCobro_Svr> formasCobro) : base(CommandTypes.CargaFormasCobroResponse)
        {
            FormasCobro = formasCobro;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaFormasCobroResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            // The base Deserialize is shadowed with new, so callers must name
            // CargaFormasCobroResponse to reach this parsing.
            var result = JsonConvert.DeserializeObject<CargaFormasCobroResponse>(json);

            return result;
        }

        public static new CargaFormasCobroResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
