/*
 * Defines the CargaImpresoras request and response. The request has no fields of its own and only
 * tags the message with CommandTypes.CargaImpresoraRequest, while the response carries a list of
 * Obj_Impresora. Each class turns itself into UTF-8 JSON in GetContent and is rebuilt by static
 * Deserialize overloads that reject null, empty or blank input with ArgumentNullException.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaImpresorasRequest : CommandBase
    {
        #region Attributes

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Parameterless, so Json.NET uses it when reading, and the command type is set here before
        /// any JSON values are applied.
        /// </summary>
        public CargaImpresorasRequest() : base(CommandTypes.CargaImpresoraRequest)
        { }

        #endregion Constructors

        #region Peticion

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaImpresorasRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaImpresorasRequest>(json);

            return result;
        }

        public static new CargaImpresorasRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }

    public class CargaImpresorasResponse : CommandBase
    {
        #region Attributes

        /// <summary>
        /// The key Impresoras starts with a capital, unlike most keys here. Json.NET still matches
        /// it to the impresoras constructor parameter because that match ignores case.
        /// </summary>
        [JsonProperty("Impresoras")]
        public List<Obj_Impresora> Impresoras;

        #endregion Attributes

        #region Constructors

        public CargaImpresorasResponse(List<Obj_Impresora> impresoras) : base(CommandTypes.CargaImpresoraResponse)
        {
            Impresoras = impresoras;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaImpresorasResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaImpresorasResponse>(json);

            return result;
        }

        public static new CargaImpresorasResponse Deserialize(byte[] data)
        {
            // Only null and zero length are checked here. Text that decodes to whitespace fails in
            // the string overload.
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
