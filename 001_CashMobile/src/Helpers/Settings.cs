/*
 * Persists the device's identity, three sets of connection credentials, connection type, address
 * and port, and mail settings through Plugin.Settings, so values survive app restarts. Each
 * property reads its value under a fixed key, falling back to 0 or an empty string when nothing is
 * stored, and its setter writes through AddOrUpdateValue. No value is checked or validated on
 * write. Reads and writes go straight to the settings store with no caching in this class.
 */
using Plugin.Settings.Abstractions;
using Plugin.Settings;
namespace CashMobile.Helpers
{
    /// <summary>
    /// This is the SETTINGS implement the settings
    /// </summary>
    public static class Settings
    {
        //General.
        private const string codigoCliente = "CC_CodCliente";
        private const string codigoMobile = "CC_CodMobile";
        private const string nombreMobile = "CC_NomMobile";
        private const string terminal = "CC_Terminal";

        //Conexion CC
        private const string configUser = "CC_Config_User"; 
        private const string configPW = "CC_Config_PW";
        private const string configSource = "CC_Config_Source";
        private const string configBD = "CC_Config_BD";

        //Conexion Datos
        private const string datosUser = "CC_Datos_User";
        private const string datosPW = "CC_Datos_PW"; 
        private const string datosSource = "CC_Datos_Source"; 
        private const string datosBD = "CC_Datos_BD";

        //Conexion PC Impresora
        private const string impreUser = "CC_Impre_User";
        private const string imprePW = "CC_Impre_PW";
        private const string impreSource = "CC_Impre_Source";
        private const string impreBD = "CC_Impre_BD";

        /// <summary>
        /// Connection type and port are stored as integers and the IP as a string, each with its
        /// own key.
        /// </summary>
        private const string tipoConexion = "CC_TipoConexion";
        private const string iPConexion = "CC_IPConexion"; 
        private const string puertoConexion = "CC_PuertoConexion"; 

        /// <summary>
        /// Where "Enviar Errores" mails the error log: SMTP server, its port (0 means the usual
        /// 25) and the recipient. With no server the log cannot be sent.
        /// </summary>
        private const string mailServidor = "CC_MailServidor";
        private const string mailPuerto = "CC_MailPuerto";
        private const string mailDestino = "CC_MailDestino";

        /// <summary>
        /// Fallbacks returned when a key has never been written: 0 for integer settings and an
        /// empty string for text ones, so callers cannot tell an unset value from a stored 0 or
        /// empty one.
        /// </summary>
        private static readonly int intDefault = 0;
        private static readonly string stringDefault = string.Empty;         
        
        /// <summary>
        /// Fetched from CrossSettings.Current on every access rather than held in a field, so every
        /// property goes through the plugin's current instance.
        /// </summary>
        private static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        /// <summary>
        /// Stored as an integer, while NombreMobile and Terminal below are strings under their own
        /// keys.
        /// </summary>
        public static int CodigoMobile
        {
            get
            {
                return AppSettings.GetValueOrDefault(codigoMobile, intDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(codigoMobile, value);
            }
        }
        public static int CodigoCliente
        {
            get
            {
                return AppSettings.GetValueOrDefault(codigoCliente, intDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(codigoCliente, value);
            }
        }
        public static string NombreMobile
        {
            get
            {
                return AppSettings.GetValueOrDefault(nombreMobile, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(nombreMobile, value);
            }
        }
        public static string Terminal
        {
            get
            {
                return AppSettings.GetValueOrDefault(terminal, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(terminal, value);
            }

        }
        /// <summary>
        /// Login for the config connection; this and the following three properties share the same
        /// read-or-default and write pattern.
        /// </summary>
        public static string ConfigUser
        {
            get
            {
                return AppSettings.GetValueOrDefault(configUser, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(configUser, value);
            }
        }
        public static string ConfigPW
        {
            get
            {
                return AppSettings.GetValueOrDefault(configPW, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(configPW, value);
            }
        }
        public static string ConfigSource
        {
            get
            {
                return AppSettings.GetValueOrDefault(configSource, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(configSource, value);
            }
        }
        public static string ConfigBD
        {
            get
            {
                return AppSettings.GetValueOrDefault(configBD, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(configBD, value);
            }
        }

        public static string DatosUser
        {
            get
            {
                return AppSettings.GetValueOrDefault(datosUser, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(datosUser, value);
            }
        }
        public static string DatosPW
        {
            get
            {
                return AppSettings.GetValueOrDefault(datosPW, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(datosPW, value);
            }
        }
        public static string DatosSource
        {
            get
            {
                return AppSettings.GetValueOrDefault(datosSource, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(datosSource, value);
            }
        }
        public static string DatosBD
        {
            get
            {
                return AppSettings.GetValueOrDefault(datosBD, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(datosBD, value);
            }
        }

        public static string ImpreUser
        {
            get
            {
                return AppSettings.GetValueOrDefault(impreUser, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(impreUser, value);
            }
        }
        public static string ImprePW
        {
            get
            {
                return AppSettings.GetValueOrDefault(imprePW, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(imprePW, value);
            }
        }
        public static string ImpreSource
        {
            get
            {
                return AppSettings.GetValueOrDefault(impreSource, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(impreSource, value);
            }
        }
        public static string ImpreBD
        {
            get
            {
                return AppSettings.GetValueOrDefault(impreBD, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(impreBD, value);
            }
        }

        /// <summary>
        /// Integer code with no range check; an unset value reads back as 0.
        /// </summary>
        public static int TipoConexion
        {
            get
            {
                return AppSettings.GetValueOrDefault(tipoConexion, intDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(tipoConexion, value);
            }
        }
        public static string IPConexion
        {
            get
            {
                return AppSettings.GetValueOrDefault(iPConexion, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(iPConexion, value);
            }

        }
        /// <summary>
        /// Reads 0 until a port has been saved.
        /// </summary>
        public static int PuertoConexion
        {
            get
            {
                return AppSettings.GetValueOrDefault(puertoConexion, intDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(puertoConexion, value);
            }
        }

        public static string MailServidor
        {
            get
            {
                return AppSettings.GetValueOrDefault(mailServidor, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(mailServidor, value);
            }
        }
        /// <summary>
        /// Reads 0 until a port has been saved, through the shared integer fallback.
        /// </summary>
        public static int MailPuerto
        {
            get
            {
                return AppSettings.GetValueOrDefault(mailPuerto, intDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(mailPuerto, value);
            }
        }
        public static string MailDestino
        {
            get
            {
                return AppSettings.GetValueOrDefault(mailDestino, stringDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(mailDestino, value);
            }
        }

}



}
