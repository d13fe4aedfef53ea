/*
 * Writes a config file and an NLog file into a fresh temporary folder and makes that folder the
 * working folder. It then checks that SettingsLoader maps the cfg sections onto settings and
 * returns null for a missing file or malformed JSON. It also checks that the shared log manager
 * writes to the file named by pathNlog, including a Warn line about a failed configuration load.
 * The finally block restores the working folder, shuts logging down and deletes the folder.
 */
using System;
using System.IO;
using MobileCash.Shared;
using MobileCash.Shared.Tools;
using Xunit;

namespace CashMobile.Tests
{
    public class SettingsLoaderTests
    {
        // CashMobileLogManager.Instance is built once per process from the working folder, so the
        // folder is set up before its first use and everything is checked in this one test.
        [Fact]
        public void L3_SettingsLoadFromCfgAndLogGoesToTheNlogFileItNames()
        {
            // A GUID-named folder, so repeated runs never share files.
            string dir = Path.Combine(Path.GetTempPath(), "cashmobile-l3-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string logFile = Path.Combine(dir, "test.log");
            // The working folder is process-wide, so it is saved here and restored in finally to
            // keep it from leaking into other tests.
            string oldDir = Environment.CurrentDirectory;
            try
            {
                // The cfg has no config-database section, which is why DBSettingConfig must come
                // back null.
                File.WriteAllText(Path.Combine(dir, "MobileCash.cfg"),
                    "{ \"cfgConexion\": { \"puerto\": 4321, \"pathNlog\": \"custom.nlog\" },"
                    + " \"dBSettingDatos\": { \"source\": \"srv\", \"bd\": \"datos\", \"user\": \"u\", \"pw\": \"p\" },"
                    + " \"generalConfig\": { \"decimalesCantidad\": 3, \"decimalesMoneda\": 4 } }");
                // Every logger at Debug or above goes to an absolute test.log with a
                // "level|message" layout, so the final assertions can match plain prefixes such as
                // "Warn|".
                File.WriteAllText(Path.Combine(dir, "custom.nlog"),
                    "<nlog xmlns=\"http://www.nlog-project.org/schemas/NLog.xsd\">"
                    + "<targets><target name=\"f\" type=\"File\" fileName=\"" + logFile + "\" layout=\"${level}|${message}\" /></targets>"
                    + "<rules><logger name=\"*\" minlevel=\"Debug\" writeTo=\"f\" /></rules></nlog>");
                // Set only after both files exist, because the loader and the log manager take
                // relative names from here.
                Environment.CurrentDirectory = dir;

                var settings = SettingsLoader.LoadSettingsFromFile("MobileCash.cfg");
                Assert.NotNull(settings);
                Assert.Equal(4321, settings.CfgConexion.Puerto);
                Assert.Equal("custom.nlog", settings.CfgConexion.PathNlog);
                Assert.Equal("datos", settings.DBSettingDatos.BD);
                Assert.Equal("p", settings.DBSettingDatos.PW);
                Assert.Equal(3, settings.GeneralConfig.DecimalesCantidad);
                Assert.Equal(4, settings.GeneralConfig.DecimalesMoneda);
                Assert.Null(settings.DBSettingConfig);

                Assert.Null(SettingsLoader.LoadSettingsFromFile("NoExiste.cfg"));
                File.WriteAllText(Path.Combine(dir, "roto.cfg"), "{ no es json");
                Assert.Null(SettingsLoader.LoadSettingsFromFile("roto.cfg"));

                CashMobileLogManager.Instance.GetLogger("L3").Info("hola desde L3");
                // Flushed before reading, because the file target may still hold buffered lines.
                CashMobileLogManager.Instance.Flush();
                string log = File.ReadAllText(logFile);
                Assert.Contains("Warn|Error al cargar el fichero de configuracion", log);
                Assert.Contains("Info|hola desde L3", log);
            }
            finally
            {
                Environment.CurrentDirectory = oldDir;
                // Shutting down releases test.log so the folder can be deleted.
                CashMobileLogManager.Instance?.Shutdown();
                // Cleanup errors are swallowed so they cannot hide the test's own result.
                try { Directory.Delete(dir, true); } catch { }
            }
        }
    }
}
