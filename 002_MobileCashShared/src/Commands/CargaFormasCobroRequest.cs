/*
 * Wraps a single CodLocal integer as a CommandTypes.CargaFormasCobroRequest command. GetContent
 * writes it as UTF-8 JSON, and the static Deserialize overloads read it back; the byte form
 * validates and decodes before calling the text form.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaFormasCobroRequest : CommandBase
    {
        #region Attributes

        [JsonProperty("codLocal")]
        public int CodLocal;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Json.NET also calls this constructor when reading, passing the codLocal key's value, or
        /// 0 if the key is missing.
        /// </summary>
        public CargaFormasCobroRequest(int codLocal) : base(CommandTypes.CargaFormasCobroRequest)
        {
            CodLocal = codLocal;
        }

        #endregion Constructors

        #region Peticion

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaFormasCobroRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaFormasCobroRequest>(json);

            return result;
        }

        public static new CargaFormasCobroRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }
}
