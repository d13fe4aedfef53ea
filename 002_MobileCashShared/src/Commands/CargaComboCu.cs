using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Collections.Generic;
using System.Text;

namespace MobileCash.Shared.Commands
{
    /// <summary>
    /// Request que se envía desde el Cliente. 
    /// </summary>
    public class CargaComboCuRequest : CommandBase
    {
        /// <summary>
        /// Id del local.
        /// </summary>
        [JsonProperty("codLocal")]
        public int CodLocal;

        /// <summary>
        /// Constructor por defecto de la clase.
        /// </summary>
        /// <param name="codLocal">Id del local.</param>
        public CargaComboCuRequest(int codLocal) : base(CommandTypes.CargaComboCuRequest)
        {
            // Only the premises id is sent. The request uses code 25, and the reply uses code 26.
            CodLocal = codLocal;
        }

        /// <summary>
        /// Devuelve el paquete de datos que se transmitirá junto con  el comando.
        /// </summary>
        /// <returns>Payload del comando.</returns>
        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        /// <summary>
        /// Empty or whitespace text throws instead of returning a default request.
        /// </summary>
        public static CargaComboCuRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaComboCuRequest>(json);
        }

        /// <summary>
        /// Null and zero-length arrays throw before decoding.
        /// </summary>
        public static CargaComboCuRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }

    /// <summary>
    /// Respusta que se envía al cliente.
    /// </summary>
    public class CargaComboCuResponse : CommandBase
    {
        /// <summary>
        /// The key "lis_ComboCu" holds Obj_GrupCu_Svr items, despite the Combo name. Peers must use
        /// this key.
        /// </summary>
        [JsonProperty("lis_ComboCu")]
        public List<Obj_GrupCu_Svr> Lis_ComboCu;

        /// <summary>
        /// The parameter name matches the key, so Newtonsoft rebuilds the list through this
        /// constructor. The code is always 26.
        /// </summary>
        public CargaComboCuResponse(List<Obj_GrupCu_Svr> lis_ComboCu) : base(CommandTypes.CargaComboCuResponse)
        {
            Lis_ComboCu = lis_ComboCu;
        }

        /// <summary>
        /// Devuelve el paquete de datos que se transmitirá junto con  el comando.
        /// </summary>
        /// <returns>Payload del comando.</returns>
        public override byte[] GetContent()
        {
            var json = JsonConvert.SerializeObject(this);
            return Encoding.UTF8.GetBytes(json);
        }

        /// <summary>
        /// Whitespace-only text throws. "null" returns null.
        /// </summary>
        public static CargaComboCuResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaComboCuResponse>(json);
        }

        /// <summary>
        /// Input is decoded as UTF-8, the encoding GetContent writes.
        /// </summary>
        public static CargaComboCuResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
