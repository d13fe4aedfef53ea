/*
 * Stores the device's connection setup: terminal name, mobile code and name, connection type, IP
 * and port, a device identifier and three source strings.
 */
namespace CashMobile.Objetos
{
    public class Obj_ConfigHT
    {
        public string Terminal { get; set; }
        public int CodigoMobile { get; set; }
        public string NombreMobile { get; set; }
        public int TipoConexion { get; set; }
        public string IPConexion { get; set; }
        public int PuertoConexion { get; set; }
        public string CrossDeviceInfoID { get; set; }
        public string DatosSource { get; set; }
        public string ImpreSource { get; set; }
        public string ConfigSource { get; set; }

        /// <summary>
        /// Every string starts empty and every number at zero, so no property is null after
        /// construction.
        /// </summary>
        public Obj_ConfigHT()
        {
            Terminal = "";
            CodigoMobile = 0;
            NombreMobile = "";
            TipoConexion = 0;
            IPConexion = "";
            PuertoConexion = 0;
            CrossDeviceInfoID = "";
            DatosSource = "";
            ImpreSource = "";
            ConfigSource = "";
        }
    }
}
