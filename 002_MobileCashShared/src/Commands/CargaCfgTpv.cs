using System;
using Newtonsoft.Json;
using OCSWrapperShared;
using System.Text;
using MobileCash.Shared.Config;

namespace MobileCash.Shared.Commands
{
    /// <summary>
    /// Comando que se envía desde el cliente Mobileserver
    /// para obtener los datos de configuración de de Mobilecash estándar.
    /// </summary>
    public class CargaCfgTpvRequest : CommandBase
    {
        /// <summary>
        /// Id de la terminal instalada.
        /// </summary>
        [JsonProperty("CodMobile")]
        public int CodMobile;

        /// <summary>
        /// Constructor por defecto de la clase.
        /// </summary>
        /// <param name="_CodMobile">Id de la terminal instalada.</param>
        public CargaCfgTpvRequest(int _CodMobile) : base(CommandTypes.CargaCfgTpvRequest)
        {
            // The JSON key is "CodMobile", capitalised, unlike the camelCase keys of the other
            // commands. A client must send exactly this spelling.
            CodMobile = _CodMobile;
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
        /// Newtonsoft matches constructor parameters to keys by name. "_CodMobile" does not match
        /// "CodMobile", so the field is filled after construction.
        /// </summary>
        public static CargaCfgTpvRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                // Also thrown for empty or whitespace text, not only for null.
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaCfgTpvRequest>(json);
        }

        /// <summary>
        /// Bytes must be UTF-8 JSON, matching what GetContent produces.
        /// </summary>
        public static CargaCfgTpvRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }

    /// <summary>
    /// Respuesta del comando CargaCfgTpv
    /// </summary>
    public class CargaCfgTpvResponse : CommandBase
    {
        /// <summary>
        /// Configuración de mobilecash estándard que se entrega al cliente.
        /// </summary>
        [JsonProperty("cfg_Tpv_Svr")]
        public ConfigTpv_Svr Cfg_Tpv_Svr;

        /// <summary>
        /// Constructor por defecto de la clase.
        /// </summary>
        /// <param name="cfg_Tpv_Svr">Configuración de mobilecash estándard que se entrega al cliente.</param>
        public CargaCfgTpvResponse(ConfigTpv_Svr cfg_Tpv_Svr) : base(CommandTypes.CargaCfgTpvResponse)
        {
            // The code is fixed at 8 whatever the JSON contains. A null configuration is
            // serialized as a JSON null under "cfg_Tpv_Svr".
            Cfg_Tpv_Svr = cfg_Tpv_Svr;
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
        /// Whitespace-only input throws. The text "null" yields a null response.
        /// </summary>
        public static CargaCfgTpvResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException(nameof(json));
            }

            return JsonConvert.DeserializeObject<CargaCfgTpvResponse>(json);
        }

        /// <summary>
        /// Null or empty arrays throw ArgumentNullException with a message.
        /// </summary>
        public static CargaCfgTpvResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException(nameof(data), "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
