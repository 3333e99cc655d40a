/*
 * Reads and writes appSettings entries in the executable's config file, which sits in
 * Application.StartupPath and is named from the product name. Each method maps and opens that file
 * afresh with OpenMappedExeConfiguration, so the only state they share is the file name field.
 * Writes go straight to disk through Save, so a later GetAppSettingValue sees them. A missing file
 * yields an empty string on read and false on save.
 */
using System.Configuration;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DalneTec.Utils
{
    public static class AppConfigHelper
    {
        /// <summary>
        /// Public and mutable, so reassigning it redirects all three methods; for a product named
        /// "Tool" it holds "Tool.exe.config".
        /// </summary>
        public static string appConfigFileName = Application.ProductName + ".exe.config";
        public static string GetAppSettingValue(string key)
        {
            // Stays empty when the file or the key is missing, so callers cannot tell an absent
            // key from an empty value.
            string value = "";
            string strPath = Path.Combine(Application.StartupPath, appConfigFileName);
            if (File.Exists(strPath))
            {
                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = strPath;
                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
                AppSettingsSection appSection = (AppSettingsSection)config.GetSection("appSettings");

                // Checking AllKeys first avoids dereferencing the null that the indexer gives for
                // an unknown key; Enumerable.Contains compares keys case-sensitively.
                if (appSection.Settings.AllKeys.Contains(key))
                {
                    value = appSection.Settings[key].Value;
                }
            }
            return value;
        }

        public static bool SaveAppSettingValue(System.Collections.Generic.Dictionary<string,string> keyValueCollection)
        {
            // A null dictionary returns false without opening the file; this overload has no
            // try/catch, so failures while opening or saving propagate to the caller.
            if (null==keyValueCollection)
            {
                return false;
            }
            string strPath = Path.Combine(Application.StartupPath, appConfigFileName);
            if (File.Exists(strPath))
            {
                ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                map.ExeConfigFilename = strPath;
                Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

                // Existing keys are updated and new ones added, and a single Save then writes
                // every entry at once.
                foreach(string curKey in keyValueCollection.Keys)
                {
                    if (config.AppSettings.Settings.AllKeys.Contains(curKey))
                    {
                        config.AppSettings.Settings[curKey].Value = keyValueCollection[curKey];
                    }
                    else
                    {
                        config.AppSettings.Settings.Add(curKey, keyValueCollection[curKey]);
                    }
                }
                
                // Modified mode writes only the settings that changed.
                config.Save(ConfigurationSaveMode.Modified);
                return true;
            }
            return false;
        }
        public static bool SaveAppSettingValue(string key, string value)
        {
            // Failures here are logged and reported as false instead of being thrown.
            try
            {
                string strPath = Path.Combine(Application.StartupPath, appConfigFileName);
                if (File.Exists(strPath))
                {
                    ExeConfigurationFileMap map = new ExeConfigurationFileMap();
                    map.ExeConfigFilename = strPath;
                    Configuration config = ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);

                    if (config.AppSettings.Settings.AllKeys.Contains(key))
                    {
                        config.AppSettings.Settings[key].Value = value;
                    }
                    else
                    {
                        config.AppSettings.Settings.Add(key, value);
                    }

                    config.Save(ConfigurationSaveMode.Modified);
                    return true;
                }
                else
                {
                    // A missing file is logged and then falls through to return false.
                    ConverterManager.Instance.CurrentLogger.Error("SaveAppSettingValue Error: appConfigFile not exist " + strPath);
                }
            }
            catch (System.Exception ex)
            {
                ConverterManager.Instance.CurrentLogger.Error("SaveAppSettingValue Exception:\r\n" + ex.Message);
            }

            return false;
        }
    }
}
