/*
 * Holds a terminal's identity, its connection type, address and port, a device id and three source
 * strings, each mapped onto a JSON key of the same name. The constructor sets every string to ""
 * and every number to 0. Newtonsoft.Json runs that constructor before filling members, so any key
 * missing from the JSON keeps these values instead of null.
 */
using System;
using Newtonsoft.Json;

namespace MobileCash.Shared.Config
{
    public class ConfigHT
    {

        [JsonProperty("Terminal")]
        public string Terminal { get; set; }

        [JsonProperty("CodigoMobile")]
        public int CodigoMobile { get; set; }
        [JsonProperty("NombreMobile")]
        public string NombreMobile { get; set; }


        [JsonProperty("TipoConexion")]
        public int TipoConexion { get; set; }
        [JsonProperty("IPConexion")]
        public String IPConexion { get; set; }
        [JsonProperty("PuertoConexion")]
        public int PuertoConexion { get; set; }

        [JsonProperty("CrossDeviceInfoID")]
        public String CrossDeviceInfoID { get; set; }


        [JsonProperty("DatosSource")]
        public string DatosSource { get; set; }

        [JsonProperty("ImpreSource")]
        public string ImpreSource { get; set; }

        [JsonProperty("ConfigSource")]
        public string ConfigSource { get; set; }
        

        public ConfigHT()
        {
            Terminal = "";
            CodigoMobile = 0;
            NombreMobile = "";
            TipoConexion = 0;
            IPConexion = "";
            PuertoConexion = 0;
            CrossDeviceInfoID= "";
            DatosSource = "";
            ImpreSource = "";
            ConfigSource = "";
        }

    }
}
