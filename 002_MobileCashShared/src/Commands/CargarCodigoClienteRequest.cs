/*
 * Sends a CommandTypes.CargarCodigoClienteRequest command with no fields of its own. GetContent
 * writes it as UTF-8 JSON, and the static Deserialize overloads read it back, rejecting null,
 * empty or blank input.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargarCodigoClienteRequest : CommandBase
    {
        #region Attributes

        #endregion Attributes

        #region Constructors
        
        /// <summary>
        /// Parameterless, so Json.NET calls it when reading, and the command type is set here
        /// before any JSON values are applied.
        /// </summary>
        public CargarCodigoClienteRequest() : base(CommandTypes.CargarCodigoClienteRequest)
        { }

        #endregion Constructors

        #region Peticion

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargarCodigoClienteRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargarCodigoClienteRequest>(json);

            return result;
        }

        public static new CargarCodigoClienteRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }
}
