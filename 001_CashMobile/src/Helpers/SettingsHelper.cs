/*
 * Reads and writes the terminal's identity and connection settings through the Plugin.Settings
 * key-value store. LoadSettings fills a new MobileCash.Shared.Config.Settings from six stored
 * keys. SaveSettings writes the same six keys from any ISettings, so a saved value comes back on
 * the next load. The class keeps no state of its own. The key constants are the only link between
 * the two methods, so renaming a key leaves values already stored under the old name unread.
 */
using MobileCash.Shared.Config;
using MobileCash.Shared.Interfaces;
using Plugin.Settings.Abstractions;
using System;
using System.Collections.Generic;
using Plugin.Settings;
using CashMobile.Clases;

namespace CashMobile.Helpers
{
    public class SettingsHelper
    {
        private static readonly int intDefault = 0;

        private static readonly string stringDefault = string.Empty;
        
        private const string codigoCliente = "CC_CodCliente";

        private const string codigoMobile = "CC_CodMobile";

        private const string nombreMobile = "CC_NomMobile";

        private const string terminal = "CC_Terminal";

        private const string configUser = "CC_Config_User";

        private const string configPW = "CC_Config_PW";

        private const string configSource = "CC_Config_Source";

        private const string configBD = "CC_Config_BD";

        private const string datosUser = "CC_Datos_User";

        private const string datosPW = "CC_Datos_PW";

        private const string datosSource = "CC_Datos_Source";

        private const string datosBD = "CC_Datos_BD";

        private const string impreUser = "CC_Impre_User";

        private const string imprePW = "CC_Impre_PW";

        private const string impreSource = "CC_Impre_Source";

        private const string impreBD = "CC_Impre_BD";

        private const string tipoConexion = "CC_TipoConexion";

        private const string iPConexion = "CC_IPConexion";

        private const string puertoConexion = "CC_PuertoConexion";

        /// <summary>
        /// Reads CrossSettings.Current on every access rather than caching it, so each read and
        /// write below goes to whatever store instance is current at that moment.
        /// </summary>
        private static Plugin.Settings.Abstractions.ISettings AppSettings => CrossSettings.Current;

        public static MobileCash.Shared.Config.Settings LoadSettings()
        {
            MobileCash.Shared.Config.Settings settings = new MobileCash.Shared.Config.Settings();
            // If any read throws, the fields read before it keep their loaded values. Later fields
            // stay as the new object had them, and that partly filled object is still returned.
            try
            {
                // Keys never saved fall back to 0 for numbers and an empty string for text, so an
                // unconfigured device loads CodigoCliente as 0.
                settings.CodigoCliente = AppSettings.GetValueOrDefault(codigoCliente, intDefault);
                settings.CodigoMobile = AppSettings.GetValueOrDefault(codigoMobile, intDefault);
                settings.IPConexion = AppSettings.GetValueOrDefault(iPConexion, stringDefault);
                settings.NombreMobile = AppSettings.GetValueOrDefault(nombreMobile, stringDefault);
                settings.PuertoConexion = AppSettings.GetValueOrDefault(puertoConexion, intDefault);
                settings.Terminal = AppSettings.GetValueOrDefault(terminal, stringDefault);
            }
            catch (Exception ex)
            {
                // The exception is handed to GestorErrores through its constructor and is not
                // rethrown, so callers cannot tell a failed load from a fresh install.
                GestorErrores gestorErrores = new GestorErrores("Error al cargar la configuracion interna del CM", ex, "");
            }
            return settings;
        }

        /// <summary>
        /// Has no try/catch, so store errors reach the caller. A failure midway leaves the earlier
        /// keys already written. A null argument throws on the first property access.
        /// </summary>
        public static void SaveSettings(MobileCash.Shared.Interfaces.ISettings settings)
        {
            AppSettings.AddOrUpdateValue(codigoCliente, settings.CodigoCliente);
            AppSettings.AddOrUpdateValue(codigoMobile, settings.CodigoMobile);
            AppSettings.AddOrUpdateValue(iPConexion, settings.IPConexion);
            AppSettings.AddOrUpdateValue(nombreMobile, settings.NombreMobile);
            AppSettings.AddOrUpdateValue(puertoConexion, settings.PuertoConexion);
            AppSettings.AddOrUpdateValue(terminal, settings.Terminal);

        }
    }
}
