using System;
using System.IO;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;
using NLog;
using NLog.Config;

namespace MobileCash.Shared
{
    public class CashMobileLogManager
    {
        /// <summary>
        /// Built on first access to Instance, once per process; if the NLog config file is missing
        /// the factory has no configuration, so loggers from Instance.GetCurrentClassLogger
        /// write nothing.
        /// </summary>
        private static Lazy<LogFactory> _instance = new Lazy<LogFactory>(BuildLogFactory);
        public static LogFactory Instance => _instance.Value;
        private static LogFactory BuildLogFactory()
        {
            // Default NLog config path, relative to the current working directory.
            string pathNlogSettings = "MobileCash.nlog";
            //if current cfg nlog are specificed in cfg general file
            try
            {
                string filenameSetting = "MobileCash.cfg";

                if (File.Exists(filenameSetting))
                {
                    ApplicationSettings appSetting = JsonConvert.DeserializeObject<ApplicationSettings>(File.ReadAllText(filenameSetting));
                    // A PathNlog value in MobileCash.cfg overrides the default; any read or parse
                    // failure, including a missing cfgConexion section, falls back silently to the
                    // default path.
                    if (!string.IsNullOrEmpty(appSetting.CfgConexion.PathNlog))
                    {
                        pathNlogSettings = appSetting.CfgConexion.PathNlog;
                    }
                }
            }
            catch { }

            if (!File.Exists(pathNlogSettings))
            {
                Console.WriteLine(" ------------------- ATENCION ---------------------------");
                Console.WriteLine("No encontrado el fichero de configuracion de log " + pathNlogSettings);
                Console.WriteLine(" ------------------- ATENCION ---------------------------");
                Console.WriteLine("");
                Console.WriteLine("");

                // Returns an unconfigured factory rather than throwing; the console banner is the only signal.
                return new LogFactory();
            }

            var logFactory = new LogFactory();
            logFactory.Configuration = new XmlLoggingConfiguration(pathNlogSettings, logFactory);

            return logFactory;
        }
    }
}
