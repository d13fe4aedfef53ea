/*
 * Defines the CargarCentrosVenta request, carrying CodLocal, and the response, carrying
 * CentrosVenta as a single string. Both constructors pass their CommandTypes value to CommandBase,
 * and GetContent serializes the object to UTF-8 JSON. The static Deserialize overloads convert
 * bytes to text and text to an instance, throwing ArgumentNullException on null, empty or blank
 * input.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargarCentrosVentaRequest : CommandBase
    {
        #region Attributes

        [JsonProperty("codLocal")]
        public int CodLocal;

        #endregion Attributes

        #region Constructors
        
        /// <summary>
        /// This is the only public constructor, so Json.NET calls it on reading with the codLocal
        /// key's value, or 0 when the key is absent.
        /// </summary>
        public CargarCentrosVentaRequest(int codLocal) : base(CommandTypes.CargarCentrosVentaRequest)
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

        public static new CargarCentrosVentaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargarCentrosVentaRequest>(json);

            return result;
        }

        public static new CargarCentrosVentaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }

    public class CargarCentrosVentaResponse : CommandBase
    {
        #region Attributes

        /// <summary>
        /// One JSON string, not a list. Any structure inside it travels as text and is left to
        /// whoever reads it.
        /// </summary>
        [JsonProperty("centrosVenta")]
        public String CentrosVenta;

        #endregion Attributes

        #region Constructors
        
        /// <summary>
        /// Json.NET fills centrosVenta through this parameter when reading. Null is sent and
        /// received as JSON null.
        /// </summary>
        public CargarCentrosVentaResponse(String centrosVenta) : base(CommandTypes.CargarCentrosVentaResponse)
        {
            CentrosVenta = centrosVenta;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargarCentrosVentaResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargarCentrosVentaResponse>(json);

            return result;
        }

        public static new CargarCentrosVentaResponse Deserialize(byte[] data)
        {
            // Zero-length arrays fail here before any decoding.
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
