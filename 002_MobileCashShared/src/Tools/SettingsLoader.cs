/*
 * Reads a JSON file into ApplicationSettings. It returns null both when the file does not exist
 * and when reading or parsing fails, and it logs a warning with the working directory only in the
 * failure case.
 */
using System;
using System.IO;
using MobileCash.Shared.Objects;
using Newtonsoft.Json;

namespace MobileCash.Shared.Tools
{
    public class SettingsLoader
    {
        public static ApplicationSettings LoadSettingsFromFile(string fileName)
        {
            var logger = CashMobileLogManager.Instance.GetCurrentClassLogger();
            try
            {
                if (File.Exists(fileName))
                    return JsonConvert.DeserializeObject<ApplicationSettings>(File.ReadAllText(fileName));
            }
            catch (Exception)
            {
                logger.Warn("Error al cargar el fichero de configuracion " + Directory.GetCurrentDirectory() + "/" + fileName);
            }
            
            return null;
        }
    }
}
