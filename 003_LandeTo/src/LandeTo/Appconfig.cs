using System.Configuration;
using System.IO;

namespace LandeTo
{
    /// <summary>
    /// The Midi database settings, in the appSettings that LordaVex saves and copies beside itself to
    /// FensaVia.exe.config, its name for the barcode reader's config: the server and database, and a
    /// SQL login when UserName is set (Windows sign-in otherwise). Empty when no server is set.
    /// </summary>
    internal static class Appconfig
    {
        public static string DatabaseConnectionString
        {
            get
            {
                ExeConfigurationFileMap file = new ExeConfigurationFileMap();
                file.ExeConfigFilename = Path.Combine(Path.GetDirectoryName(typeof(Appconfig).Assembly.Location), "FensaVia.exe.config");
                KeyValueConfigurationCollection settings = ConfigurationManager.OpenMappedExeConfiguration(file, ConfigurationUserLevel.None).AppSettings.Settings;
                string server = Setting(settings, "DatabaseServer");
                string userName = Setting(settings, "UserName");
                if (string.IsNullOrEmpty(server))
                    return string.Empty;
                if (!string.IsNullOrEmpty(userName))
                    return "Data Source=" + server + ";User Id=" + userName + ";Password=" +
                        Setting(settings, "Pwd") + ";Initial Catalog=" + Setting(settings, "DBName");
                return "Data Source=" + server + ";Initial Catalog=" + Setting(settings, "DBName") + ";Integrated Security=True";
            }
        }

        private static string Setting(KeyValueConfigurationCollection settings, string key)
        {
            KeyValueConfigurationElement setting = settings[key];
            return setting == null ? null : setting.Value;
        }
    }
}
