/*
 * Packs CodLocal and CentroVenta into a CommandTypes.CargaHTMobilesRequest command. GetContent
 * writes it as UTF-8 JSON and the static Deserialize overloads read it back, with the byte form
 * decoding UTF-8 before delegating to the text form.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaHTMobilesRequest : CommandBase
    {
        #region Attributes

        [JsonProperty("codLocal")]
        public int CodLocal;

        [JsonProperty("centroVenta")]
        public int CentroVenta;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Json.NET reads through this constructor, matching the keys codLocal and centroVenta to
        /// the parameters without regard to case. For example, {"codLocal":4,"centroVenta":1}
        /// yields CodLocal 4 and CentroVenta 1, and a missing key gives 0.
        /// </summary>
        public CargaHTMobilesRequest(int codLocal, int centroVenta) : base(CommandTypes.CargaHTMobilesRequest)
        {
            CodLocal = codLocal;
            CentroVenta = centroVenta;
        }

        #endregion Constructors

        #region Peticion

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaHTMobilesRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaHTMobilesRequest>(json);

            return result;
        }

        public static new CargaHTMobilesRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }
}
