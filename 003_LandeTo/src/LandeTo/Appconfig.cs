using System.Configuration;

namespace LandeTo
{
    /// <summary>
    /// The Midi database settings, in the appSettings that LordaVex saves: the server and database,
    /// and a SQL login when UserName is set (Windows sign-in otherwise). Empty when no server is set.
    /// </summary>
    internal static class Appconfig
    {
        public static string DatabaseConnectionString
        {
            get
            {
                string server = ConfigurationManager.AppSettings["DatabaseServer"];
                string userName = ConfigurationManager.AppSettings["UserName"];
                if (string.IsNullOrEmpty(server))
                    return string.Empty;
                if (!string.IsNullOrEmpty(userName))
                    return "Data Source=" + server + ";User Id=" + userName + ";Password=" +
                        ConfigurationManager.AppSettings["Pwd"] + ";Initial Catalog=" + ConfigurationManager.AppSettings["DBName"];
                return "Data Source=" + server + ";Initial Catalog=" + ConfigurationManager.AppSettings["DBName"] + ";Integrated Security=True";
            }
        }
    }
}
