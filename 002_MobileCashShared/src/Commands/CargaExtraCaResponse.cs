/*
 * Carries a list of Obj_ExtraCa_Svr as a command tagged CommandTypes.CargaExtraCaResponse through
 * CommandBase. GetContent writes the whole object as UTF-8 JSON, and the static Deserialize
 * overloads read such bytes or text back into a CargaExtraCaResponse.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaExtraCaResponse : CommandBase
    {
        #region Attributes

        /// <summary>
        /// On reading, Json.NET goes through the only public constructor and passes this key's list
        /// to the lis_ExtraCa parameter, matched by name.
        /// </summary>
        [JsonProperty("lis_ExtraCa")]
        public List<Obj_ExtraCa_Svr> Lis_ExtraCa;

        #endregion Attributes

        #region Constructors

        public CargaExtraCaResponse(List<Obj_ExtraCa_Svr> lis_ExtraCa) : base(CommandTypes.CargaExtraCaResponse)
        {
            Lis_ExtraCa = lis_ExtraCa;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaExtraCaResponse Deserialize(string json)
        {
            // Blank or whitespace-only text throws before parsing. Text holding the JSON literal
            // null parses to a null result.
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaExtraCaResponse>(json);

            return result;
        }

        public static new CargaExtraCaResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
