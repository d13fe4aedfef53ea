/*
 * Maps the camelCase JSON of the application settings: a cfgConexion section with port and NLog
 * config path, three DBSetting sections (dBSettingConfig, dBSettingDatos and dBSettingImpre) and a
 * general section with decimal counts. CashMobileLogManager and SettingsLoader both deserialize
 * into it.
 */
using Newtonsoft.Json;

namespace MobileCash.Shared.Objects
{
    public class ApplicationSettings
    {
        [JsonProperty("cfgConexion")]
        public CfgSetting CfgConexion;

        [JsonProperty("dBSettingConfig")]
        public DBSetting DBSettingConfig;

        [JsonProperty("dBSettingDatos")]
        public DBSetting DBSettingDatos;

        [JsonProperty("dBSettingImpre")]
        public DBSetting DBSettingImpre;

        [JsonProperty("generalConfig")]
        public GeneralSetting GeneralConfig;

        /// <summary>
        /// Only GeneralConfig gets a default, 0 quantity decimals and 2 currency decimals, which
        /// remains when generalConfig is absent from the JSON; the other sections stay null when
        /// their keys are missing.
        /// </summary>
        public ApplicationSettings()
        {
            GeneralConfig = new GeneralSetting(0,2);
        }
        
    }
    
    public class CfgSetting
    {
        [JsonProperty("puerto")]
        public int Puerto;
        [JsonProperty("pathNlog")]
        public string PathNlog;

        public CfgSetting(int puerto, string pathNlog)
        {
            Puerto = puerto;
            PathNlog = pathNlog;
        }
    }
    
    public class DBSetting
    {
        [JsonProperty("source")]
        public string Source;
        [JsonProperty("bd")]
        public string BD;
        [JsonProperty("user")]
        public string User;
        [JsonProperty("pw")]
        public string PW;

        public DBSetting(string source, string bd, string user, string password)
        {
            Source = source;
            BD = bd;
            User = user;
            PW = password;
        }
    }
    
    public class GeneralSetting
    {
        [JsonProperty("decimalesCantidad")]
        public int DecimalesCantidad;
        [JsonProperty("decimalesMoneda")]
        public int DecimalesMoneda;

        public GeneralSetting(int decimalesCantidad, int decimalesMoneda)
        {
            DecimalesCantidad = decimalesCantidad;
            DecimalesMoneda = decimalesMoneda;
        }
    }
}
