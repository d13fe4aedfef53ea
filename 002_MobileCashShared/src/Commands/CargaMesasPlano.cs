/*
 * Defines the CargaMesasPlano request, holding a Sala number and a Redimensionar double, and the
 * response with a list of Obj_MesaPlano_Svr. Each constructor gives CommandBase the matching
 * CommandTypes value, and GetContent serializes the object to UTF-8 JSON. The static Deserialize
 * overloads convert bytes to text and text to an instance, throwing ArgumentNullException on null,
 * empty or blank input.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaMesasPlanoRequest : CommandBase
    {
        #region Attributes

        [JsonProperty("sala")]
        public int Sala;

        /// <summary>
        /// A double, written as a JSON number. For example, {"sala":2,"redimensionar":0.5} reads
        /// back as Sala 2 and Redimensionar 0.5.
        /// </summary>
        [JsonProperty("redimensionar")]
        public double Redimensionar;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// This is the only public constructor, so Json.NET calls it when reading and passes 0 for
        /// any key that is missing.
        /// </summary>
        public CargaMesasPlanoRequest(int sala, double redimensionar) : base(CommandTypes.CargaMesasPlanoRequest)
        {
            Sala = sala;
            Redimensionar = redimensionar;
        }

        #endregion Constructors

        #region Peticion

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaMesasPlanoRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaMesasPlanoRequest>(json);

            return result;
        }

        public static new CargaMesasPlanoRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }

    public class CargaMesasPlanoResponse : CommandBase
    {
        #region Attributes

        [JsonProperty("mesasPlano")]
        public List<Obj_MesaPlano_Svr> MesasPlano;

        #endregion Attributes

        #region Constructors

        /// <summary>
        /// Json.NET fills mesasPlano through this parameter. The list is kept by reference, not
        /// copied.
        /// </summary>
        public CargaMesasPlanoResponse(List<Obj_MesaPlano_Svr> mesasPlano) : base(CommandTypes.CargaMesasPlanoResponse)
        {
            MesasPlano = mesasPlano;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaMesasPlanoResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaMesasPlanoResponse>(json);

            return result;
        }

        public static new CargaMesasPlanoResponse Deserialize(byte[] data)
        {
            // Whitespace-only content passes this length check and is rejected by the text
            // overload.
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
