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
                var file = new ExeConfigurationFileMap { ExeConfigFilename = Path.Combine(Path.GetDirectoryName(typeof(Appconfig).Assembly.Location), "FensaVia.exe.config") };
                KeyValueConfigurationCollection settings = ConfigurationManager.OpenMappedExeConfiguration(file, ConfigurationUserLevel.None).AppSettings.Settings;
                string server = settings["DatabaseServer"]?.Value;
                string userName = settings["UserName"]?.Value;
                if (string.IsNullOrEmpty(server))
                    return string.Empty;
                if (!string.IsNullOrEmpty(userName))
                    return "Data Source=" + server + ";User Id=" + userName + ";Password=" +
                        settings["Pwd"]?.Value + ";Initial Catalog=" + settings["DBName"]?.Value;
                return "Data Source=" + server + ";Initial Catalog=" + settings["DBName"]?.Value + ";Integrated Security=True";
            }
        }
    }
}
