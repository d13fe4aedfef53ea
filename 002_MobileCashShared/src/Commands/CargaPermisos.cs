/*
 * Defines the CargaPermisos request, carrying CodLocal and Operador numbers, and the response
 * carrying one Obj_Camarero_Svr. Constructors hand each class's CommandTypes value to CommandBase,
 * and GetContent serializes the whole object to UTF-8 JSON. The static Deserialize overloads
 * reject null, empty or blank input before Json.NET rebuilds the instance.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaPermisosRequest : CommandBase
    {
        #region Attributes

        [JsonProperty("codLocal")]
        public int CodLocal;

        [JsonProperty("operador")]
        public int Operador;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Json.NET also uses this constructor when reading. For example,
        /// {"codLocal":1,"operador":7} gives CodLocal 1 and Operador 7, and a missing key gives 0.
        /// </summary>
        public CargaPermisosRequest(int codLocal, int operador) : base(CommandTypes.CargaPermisosRequest)
        {
            CodLocal = codLocal;
            Operador = operador;
        }

        #endregion Constructors

        #region Peticion

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaPermisosRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaPermisosRequest>(json);

            return result;
        }

        public static new CargaPermisosRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }

    public class CargaPermisosResponse : CommandBase
    {
        #region Attributes

        /// <summary>
        /// One object rather than a list. Json.NET builds it from the camarero key and passes it to
        /// the constructor, and a null value stays null.
        /// </summary>
        [JsonProperty("camarero")]
        public Obj_Camarero_Svr Camarero;

        #endregion Attributes

        #region Constructors

        public CargaPermisosResponse(Obj_Camarero_Svr camarero) : base(CommandTypes.CargaPermisosResponse)
        {
            Camarero = camarero;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaPermisosResponse Deserialize(string json)
        {
            // Blank text throws before Json.NET is called. The JSON literal null parses to a null
            // result, which is returned unchanged.
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaPermisosResponse>(json);

            return result;
        }

        public static new CargaPermisosResponse Deserialize(byte[] data)
        {
            // Only null and zero length are checked here. Text that decodes to whitespace fails in
            // the string overload instead.
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
