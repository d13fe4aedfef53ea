/*
 * Defines the CargaMensaCoc command pair: a request carrying CodLocal and a response carrying a
 * list of Obj_MensaCoc_Svr. Their constructors hand the matching CommandTypes value to
 * CommandBase, and GetContent serializes the whole object to UTF-8 JSON. The static Deserialize
 * overloads turn bytes into text and text into an instance.
 */
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class CargaMensaCocRequest : CommandBase
    {
        #region Attributes

        [JsonProperty("codLocal")]
        public int CodLocal;

        #endregion Attributes

        #region Constructors
        
        /// <summary>
        /// Json.NET calls this when reading as well, since it is the only public constructor. A
        /// missing codLocal key gives 0.
        /// </summary>
        public CargaMensaCocRequest(int codLocal) : base(CommandTypes.CargaMensaCocRequest)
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

        public static new CargaMensaCocRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaMensaCocRequest>(json);

            return result;
        }

        public static new CargaMensaCocRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Peticion
    }

    public class CargaMensaCocResponse : CommandBase
    {
        #region Attributes

        /// <summary>
        /// Sent under lis_MensaCoc. On reading, Json.NET passes this key's list to the constructor
        /// parameter of the same name; an empty list round-trips as empty, and null as null.
        /// </summary>
        [JsonProperty("lis_MensaCoc")]
        public List<Obj_MensaCoc_Svr> Lis_MensaCoc;

        #endregion Attributes

        #region Constructors
        
        public CargaMensaCocResponse(List<Obj_MensaCoc_Svr> lis_MensaCoc) : base(CommandTypes.CargaMensaCocResponse)
        {
            Lis_MensaCoc = lis_MensaCoc;
        }

        #endregion Constructors

        #region Respuesta

        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);

            return Encoding.UTF8.GetBytes(json);
        }

        public static new CargaMensaCocResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
                throw new ArgumentNullException(nameof(json));

            var result = JsonConvert.DeserializeObject<CargaMensaCocResponse>(json);

            return result;
        }

        public static new CargaMensaCocResponse Deserialize(byte[] data)
        {
            // Checks only null and length. A payload decoding to whitespace is rejected one step
            // later by the text overload.
            if (data == null || data.Length == 0)
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");

            return Deserialize(Encoding.UTF8.GetString(data));
        }

        #endregion Respuesta
    }
}
