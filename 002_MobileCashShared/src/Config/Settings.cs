/*
 * Plain read-write holder for a terminal's identity, customer code and connection type, address
 * and port. It also holds three credential sets, Config, Datos and Impre, each with the user,
 * password, source and database fields a DBSetting carries. It has no JSON attributes, so
 * serialization uses the property names as written.
 */
using MobileCash.Shared.Interfaces;

namespace MobileCash.Shared.Config
{
    public class Settings : ISettings
    {
        public int CodigoMobile { get; set; }
        public int CodigoCliente { get; set; }

        public string NombreMobile { get; set; }
        public string Terminal { get; set; }

        public string ConfigUser { get; set; }
        public string ConfigPW { get; set; }
        public string ConfigSource { get; set; }
        public string ConfigBD { get; set; }


        public string DatosUser { get; set; }
        public string DatosPW { get; set; }
        public string DatosSource { get; set; }
        public string DatosBD { get; set; }

        public string ImpreUser { get; set; }
        public string ImprePW { get; set; }
        public string ImpreSource { get; set; }
        public string ImpreBD { get; set; }

        public int TipoConexion { get; set; }
        public string IPConexion { get; set; }
        public int PuertoConexion { get; set; }

    }
}
