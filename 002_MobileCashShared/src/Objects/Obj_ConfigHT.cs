/*
 * Holds a handheld terminal's settings: terminal and device names, a device code, and connection
 * IP and port fields, all keyed for JSON. The constructor blanks the strings and zeroes the
 * numbers. CrossDeviceInfoID isn't set, so it starts null.
 */
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects{
    public class Obj_ConfigHT {

        [JsonProperty("terminal")]
        public string Terminal;

        [JsonProperty("codigoMobile")]
        public int CodigoMobile;

        [JsonProperty("nombreMobile")]
        public string NombreMobile;

        [JsonProperty("iPConexion")]
        public string IPConexion;

        [JsonProperty("puertoConexion")]
        public int PuertoConexion;

        [JsonProperty("crossDeviceInfoID")]
        public string CrossDeviceInfoID;

        public Obj_ConfigHT() {
            Terminal = "";
            CodigoMobile = 0;
            NombreMobile = "";
            IPConexion = "";
            PuertoConexion = 0;
        }
    }
}
