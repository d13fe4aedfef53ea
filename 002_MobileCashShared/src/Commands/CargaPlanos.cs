/*
 * Defines the CargaPlanos request, holding a CentroVenta number, and the response, holding a list
 * of Obj_Plano_Svr. Each class gives its CommandTypes value to CommandBase, writes itself as UTF-8
 * JSON in GetContent and is rebuilt by static Deserialize overloads. In those overloads the byte
 * form checks for null or empty data, decodes UTF-8 and calls the text form.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaPlanosRequest : CommandBase
    {
        #region Attributes

        [JsonProperty("centroVenta")]
        public int CentroVenta;

        #endregion Attributes

        #region Constructors
        
        /// <summary>
        /// Json.NET uses this, the only public constructor, when reading. {"centroVenta":2} gives
        /// CentroVenta 2, and a missing key gives 0.
        /// </summary>
        public CargaPlanosRequest(int centroVenta) : base(CommandTypes.CargaPlanosRequest)
        {
            CentroVenta = centroVenta;
        }

        #endregion Constructors

        #region Peticion

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaPlanosRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaPlanosRequest>(json);

            return result;
        }

        public static new CargaPlanosRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }

    public class CargaPlanosResponse : CommandBase
    {
        #region Attributes

        /// <summary>
        /// Sent under lisPlanos, without the underscore used by other list keys here. On reading,
        /// Json.NET passes it to the lisPlanos constructor parameter.
        /// </summary>
        [JsonProperty("lisPlanos")]
        public List<Obj_Plano_Svr> LisPlanos;

        #endregion Attributes

        #region Constructors

        public CargaPlanosResponse(List<Obj_Plano_Svr> lisPlanos) : base(CommandTypes.CargaPlanosResponse)
        {
            LisPlanos = lisPlanos;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaPlanosResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            // Malformed JSON raises Json.NET's own exception; only blank text is turned into
            // ArgumentNullException above.
            var result = JsonConvert.DeserializeObject<CargaPlanosResponse>(json);

            return result;
        }

        public static new CargaPlanosResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
