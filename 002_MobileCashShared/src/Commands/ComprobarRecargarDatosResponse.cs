/*
 * Answers the reload check with a single flag, carried as the 0x20 message and converted to and
 * from UTF-8 JSON.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    /// <summary>
    /// Comprueba si es necesario recargar la configuración de los Mobiles.
    /// </summary>
    public class ComprobarRecargarDatosResponse : CommandBase
    {
        [JsonProperty("recargar")]
        public bool Recargar;

        public ComprobarRecargarDatosResponse(bool recargar)
            : base(CommandTypes.ComprobarRecargarDatosResponse)
        {
            Recargar = recargar;
        }

        /// <summary>
        /// Recargar is written under "recargar" as a JSON boolean.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Json.NET feeds "recargar" into the constructor parameter of the same name. A missing key
        /// gives false, which reads as "no reload needed".
        /// </summary>
        public static ComprobarRecargarDatosResponse Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<ComprobarRecargarDatosResponse>(json);
        }

        /// <summary>
        /// Null or zero-length data throws. Everything else is decoded as UTF-8 and passed to the
        /// string overload.
        /// </summary>
        public static ComprobarRecargarDatosResponse Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
