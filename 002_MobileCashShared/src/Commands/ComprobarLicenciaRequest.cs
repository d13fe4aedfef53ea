/*
 * Packs a device's id and name, the client and mobile codes, the terminal and the mobile's name
 * into one licence-check message tagged 0x1D, and restores it from UTF-8 bytes. Each JSON key
 * equals the matching constructor parameter name. That match is what lets Json.NET rebuild the
 * object through the constructor.
 */
using Newtonsoft.Json;
using OCSWrapperShared;
using System;
using System.Text;

namespace MobileCash.Shared.Commands
{
    public class ComprobarLicenciaRequest : CommandBase
    {
        [JsonProperty("crossDeviceInfoId")]
        public string CrossDeviceInfoId;
        [JsonProperty("crossDeviceInfoDeviceName")]
        public string CrossDeviceInfoDeviceName;
        [JsonProperty("codigoCliente")]
        public int CodigoCliente;
        [JsonProperty("codigoMobile")]
        public int CodigoMobile;
        /// <summary>
        /// Terminal is a string here, while other commands carry their terminal as an int.
        /// </summary>
        [JsonProperty("terminal")]
        public string Terminal;
        [JsonProperty("nombreMobile")]
        public string NombreMobile;

        public ComprobarLicenciaRequest(string crossDeviceInfoId, string crossDeviceInfoDeviceName, int codigoCliente, int codigoMobile, string terminal, string nombreMobile)
            : base(CommandTypes.ComprobarLicenciaRequest)
        {
            CrossDeviceInfoId = crossDeviceInfoId;
            CrossDeviceInfoDeviceName = crossDeviceInfoDeviceName;
            CodigoCliente = codigoCliente;
            CodigoMobile = codigoMobile;
            Terminal = terminal;
            NombreMobile = nombreMobile;
        }

        /// <summary>
        /// String fields left null are still written, as JSON null, and the two int codes are
        /// written as plain numbers.
        /// </summary>
        public override byte[] GetContent()
        {

            string json = JsonConvert.SerializeObject(this);
            byte[] databyte = Encoding.UTF8.GetBytes(json);
            return databyte;

            
        }

        /// <summary>
        /// Renaming a constructor parameter without also renaming its JsonProperty key would leave
        /// that field at its default after deserializing. This happens because Json.NET pairs
        /// parameters with keys by name.
        /// </summary>
        public static ComprobarLicenciaRequest Deserialize(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentNullException("json");
            }
            return JsonConvert.DeserializeObject<ComprobarLicenciaRequest>(json);
        }

        /// <summary>
        /// The byte overload rejects null and zero-length data, then decodes it as UTF-8.
        /// </summary>
        public static ComprobarLicenciaRequest Deserialize(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new ArgumentNullException("data", "data cannot be null or empty");
            }

            return Deserialize(Encoding.UTF8.GetString(data));
        }
    }
}
