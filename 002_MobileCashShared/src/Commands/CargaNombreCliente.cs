/*
 * Defines the CargaNombreCliente request, which has no fields of its own, and the response that
 * returns one NombreCliente string. Each constructor passes its CommandTypes value to CommandBase,
 * and GetContent writes the object as UTF-8 JSON. The static Deserialize overloads read it back,
 * with the byte overload decoding UTF-8 before delegating to the string one.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaNombreClienteRequest : CommandBase
    {
        #region Attributes

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Parameterless, so Json.NET calls it when reading, and the command type is set here
        /// before any JSON values are applied.
        /// </summary>
        public CargaNombreClienteRequest() : base(CommandTypes.CargaNombreClienteRequest)
        { }

        #endregion Constructors

        #region Peticion

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaNombreClienteRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaNombreClienteRequest>(json);

            return result;
        }

        public static new CargaNombreClienteRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }

    public class CargaNombreClienteResponse : CommandBase
    {
        #region Attributes

        /// <summary>
        /// A plain string under the capitalized key NombreCliente. Null is sent as JSON null, and
        /// the UTF-8 encoding in GetContent keeps accented characters intact.
        /// </summary>
        [JsonProperty("NombreCliente")]
        public string NombreCliente;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Json.NET passes the NombreCliente key's value to this parameter, matching the name
        /// without regard to case.
        /// </summary>
        public CargaNombreClienteResponse(string nombreCliente) : base(CommandTypes.CargaNombreClienteResponse)
        {
            NombreCliente = nombreCliente;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaNombreClienteResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaNombreClienteResponse>(json);

            return result;
        }

        public static new CargaNombreClienteResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
