/*
 * Holds the process-wide state that the QuickBooks and SQL Server code shares, along with the
 * helpers built on it. The single instance from GetInstance keeps the RequestProcessor2 and
 * session ticket set by QuickBooksConnector.Connect and used by every later request. It also keeps
 * the company file name, that file's database CompanyID and the qbXML version written into
 * requests. Database settings are read from appSettings or connectionStrings of the executable's
 * config file through GetAppSettingValue. UpdateAppSettings writes them, clears the cached
 * connection string and copies the config to a backup that GetAppSettingValue restores when its
 * marker key is missing. Company file IDs are looked up in, or inserted into, a CompanyFile table
 * keyed by file name without extension, and errors are logged to ConnectionErroLog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Interop.QBXMLRP2;
using System.Data.SqlClient;
using System.IO;
using System.Security.Principal;
using System.Management;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Data;
using System.Configuration;

namespace Rewards
{
    /// <summary>
    /// This Guid is what GetType().GUID returns, and DefineMidiIDDataExtensionInQB sends it as the
    /// OwnerID of the data extension.
    /// </summary>
    [Guid("8C140718-5AE7-42EA-9BAA-5F8247380740")]
    class CommonUtilities
    {
        public static string QuickBooksDatabaseFileName = string.Empty;
        /// <summary>
        /// This is the application name passed to OpenConnection and the caption of every message
        /// box.
        /// </summary>
        public static string ApplicationName = "Midi v2.0";
        #region Variables
        #region MidiQBFileID
        /// <summary>
        /// This is the name under which the data extension is defined on the QuickBooks Company
        /// object.
        /// </summary>
        private const string QBFileMidiExtensionIDName = "ZedMQBCompanyID1";
        #endregion
        /// <summary>
        /// Set by QuickBooksConnector.Connect and null until then. Every request method ends and
        /// begins sessions on it.
        /// </summary>
        private RequestProcessor2 m_QBRequestProcessor2 = null;
        private static CommonUtilities m_CommoUtilities = null;
        /// <summary>
        /// This is the ticket of the current QuickBooks session, replaced each time a request
        /// method begins a new session.
        /// </summary>
        private string m_Tickect;
        // this Variable should not use directly use the QBFileName property
        private string m_QBFileName = string.Empty;
        public static string SqlRegistryAddress = @"SOFTWARE\Microsoft\Microsoft SQL Server\Instance Names\Sql";
        /// <summary>
        /// This is the default qbXML version until WalkHostRet replaces it with the last version
        /// the host reports.
        /// </summary>
        private string m_SuportedVersion = "6.1";
        private string m_AccountRefFullName;
        private string m_Majorversion = string.Empty;
        private string m_MinorVersion = string.Empty;
        private string m_Countryversion = string.Empty;
        private string m_DatabasePath = string.Empty;
        private string m_ConnectionString = string.Empty;
        private string m_OSName = string.Empty;
        /// <summary>
        /// This is a composite format string with placeholders {0} to {8}, each inside quotes. The
        /// TypeofSale column is fixed as 'INVOICE'.
        /// </summary>
        public string invoiceQuery = "INSERT INTO SalesReceipt ([QB.CustomerRef.FullName],[QB.ClassRef.FullName],TxnDate,RefNumber,TypeofSale,[QB.ItemRef],Quantity,Amount,[QB.CustomerRef.ListID],[QB.ClassRef.ListID]) VALUES ('{0}','{1}','{2}','{3}','INVOICE','{4}','{5}','{6}','{7}','{8}')";
        #region Company file ID
        /// <summary>
        /// Empty means the ID is not known yet. MidiQBFileID fills it lazily, and a change of
        /// QBFileName clears it.
        /// </summary>
        private string m_QBMidiFileID = string.Empty;
        #endregion
        #region Company file ID
        /// <summary>
        /// Returns text such as " CompanyID = 12 " for use in a WHERE clause. When no ID is known,
        /// MidiQBFileID looks it up first, and an empty result gives " CompanyID IS NULL ", the
        /// rows that belong to no company file.
        /// </summary>
        public string GetCompanyIDCriteria()
        {
            string companyID = GetInstance().MidiQBFileID;
            return companyID == string.Empty ? " CompanyID IS NULL " : string.Format(" {0} = {1} ", "CompanyID",
                companyID);
        }
        #endregion
        #region Log Error in Database Methods.
        /// <summary>
        /// Writes through the instance ConnectionString. Any failure, including one from the
        /// CompanyID lookup, is shown in a message box and not thrown, and the connection is closed
        /// in finally.
        /// </summary>
        public void InsertErrorLog(string statusMessage)
        {
            SqlConnection sqlConnection = new SqlConnection(ConnectionString);
            try
            {
                sqlConnection.Open();
                // ClientID is the current Windows account name.
                string computerName = WindowsIdentity.GetCurrent().Name;
                // CompanyID is a parameter. When no company file ID is known yet, the row is
                // stored with a NULL CompanyID.
                string companyID = GetInstance().MidiQBFileID;
                string strInsert = "Insert into ConnectionErroLog(ClientID,ErrorMessage,TimeOfError,CompanyID) values (@ClientID,@ErrorMessage,@TimeOfError,@CompanyID)";
                SqlCommand sqlCommand = new SqlCommand(strInsert, sqlConnection);
                sqlCommand.Parameters.AddWithValue("@CompanyID", companyID == string.Empty ? (object)DBNull.Value : companyID);
                sqlCommand.Parameters.AddWithValue("@ClientID", computerName);
                // A null message is stored as an empty string.
                sqlCommand.Parameters.AddWithValue("@ErrorMessage", (object)statusMessage ?? string.Empty);
                // The date is stored as the day, with no time of day.
                sqlCommand.Parameters.AddWithValue("@TimeOfError", DateTime.Now.Date);
                sqlCommand.ExecuteNonQuery();
                sqlCommand.Dispose();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                if (sqlConnection.State != ConnectionState.Closed)
                    sqlConnection.Close();
            }
        }

        #endregion
        #region Database Connection related information

        /// <summary>
        /// Built once and then cached until UpdateAppSettings saves a setting.
        /// </summary>
        public string ConnectionString
        {
            // Missing settings read as empty strings, so with no DatabaseServer key the text
            // contains "Data Source=;".
            get
            {
                if (m_ConnectionString.Equals(string.Empty))
                {

                    // A UserName setting selects SQL login, giving "Data Source=S;User
                    // Id=U;Password=P;Initial Catalog=D". Without it the result is "Data
                    // Source=S;Initial Catalog=D;Integrated Security=True".
                    if (GetAppSettingValue("UserName") != string.Empty)
                    {
                        m_ConnectionString = m_ConnectionString + "Data Source=" + GetAppSettingValue("DatabaseServer")
                            + ";";
                        m_ConnectionString = m_ConnectionString + "User Id=" + GetAppSettingValue("UserName")
                            + ";";
                        m_ConnectionString = m_ConnectionString + "Password=" + GetAppSettingValue("Pwd") +
                            ";";
                        m_ConnectionString = m_ConnectionString + "Initial Catalog=" + GetAppSettingValue("DBName");

                    }
                    else
                    {
                        m_ConnectionString = m_ConnectionString + "Data Source=" + GetAppSettingValue("DatabaseServer") +
                       ";";
                        m_ConnectionString = m_ConnectionString + "Initial Catalog=" + GetAppSettingValue("DBName")
                            + ";Integrated Security=True";
                    }
                }
                return m_ConnectionString;
            }

        }

        public RequestProcessor2 QBRequestProcessor
        {
            get
            {
                return m_QBRequestProcessor2;
            }
            set
            {
                m_QBRequestProcessor2 = value;
            }
        }

        /// <summary>
        /// The setter stores the ticket without ending any session it replaces; request methods end
        /// the stored session before setting a new one.
        /// </summary>
        public string QBSessionTicket
        {
            get
            {
                return m_Tickect;
            }
            set
            {
                m_Tickect = value;
            }
        }
        public string QBFileName
        {
            get
            {
                return m_QBFileName;
            }
            set
            {
                // Another company file has another CompanyID, looked up again on its next read.
                if (value != string.Empty && value != m_QBFileName)
                    m_QBMidiFileID = string.Empty;
                m_QBFileName = value;
            }
        }
        #region Company file ID
        /// <summary>
        /// When no CompanyFile row matches, the ID stays empty and every read queries the database
        /// again. Database exceptions from the lookup propagate to the reader.
        /// </summary>
        public string MidiQBFileID
        {
            get
            {
                if (m_QBMidiFileID.Equals(string.Empty))
                    m_QBMidiFileID = GetMidiCompanyFileID();
                return m_QBMidiFileID;

            }
        }
        /// <summary>
        /// The insert and the SCOPE_IDENTITY select run in one batch, so the new row's ID comes
        /// back from the same call. Returns -1 when the insert fails, after showing the error.
        /// </summary>
        private int CreateCompanyFileInDatabase()
        {
            SqlConnection sqlConnection = new SqlConnection(ConnectionString);
            int returnFromSQLCommand = -1;

            try
            {
                sqlConnection.Open();
                SqlCommand sqlCommand = new SqlCommand("Insert into CompanyFile(FileName) values (@FileName);SELECT CompanyID FROM CompanyFile WHERE (CompanyID = SCOPE_IDENTITY())"
                    , sqlConnection);
                // Only the bare file name is stored; for example, C:\Data\Shop.QBW becomes Shop. A
                // null QBFileName gives null here, which is replaced by an empty string.
                sqlCommand.Parameters.AddWithValue("@FileName", (object)Path.GetFileNameWithoutExtension(QBFileName) ?? string.Empty);
                object companyID = sqlCommand.ExecuteScalar();
                if (companyID != null && companyID != DBNull.Value)
                    returnFromSQLCommand = Convert.ToInt32(companyID);
                sqlCommand.Dispose();
                sqlConnection.Close();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                if (sqlConnection.State != ConnectionState.Closed)
                    sqlConnection.Close();
            }
            return returnFromSQLCommand;
        }

        /// <summary>
        /// Builds a DataExtDefAdd request for a STR255TYPE extension on the Company object, named
        /// by QBFileMidiExtensionIDName. It sends the request on a new session. The response is not
        /// examined, and exceptions from BeginSession or ProcessRequest propagate.
        /// </summary>
        private void DefineMidiIDDataExtensionInQB()
        {
            XmlDocument inputXMLDoc = new XmlDocument();
            inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));
            inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));

            XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
            inputXMLDoc.AppendChild(qbXML);

            XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

            XmlElement dataExtDefAddRq = inputXMLDoc.CreateElement("DataExtDefAddRq");
            qbXMLMsgsRq.AppendChild(dataExtDefAddRq);

            XmlElement dataExtDefAdd = inputXMLDoc.CreateElement("DataExtDefAdd");
            dataExtDefAddRq.AppendChild(dataExtDefAdd);

            XmlElement ownerID = inputXMLDoc.CreateElement("OwnerID");
            // The doubled braces are escapes, so the OwnerID is the class Guid wrapped in a single
            // pair of braces.
            dataExtDefAdd.AppendChild(ownerID).InnerText = string.Format("{{{0}}}", GetType().GUID.ToString());

            XmlElement dataExtName = inputXMLDoc.CreateElement("DataExtName");
            dataExtDefAdd.AppendChild(dataExtName).InnerText = CommonUtilities.QBFileMidiExtensionIDName;

            XmlElement assignToObject = inputXMLDoc.CreateElement("AssignToObject");
            dataExtDefAdd.AppendChild(assignToObject).InnerText = "Company";

            XmlElement dataExtType = inputXMLDoc.CreateElement("DataExtType");
            dataExtDefAdd.AppendChild(dataExtType).InnerText = "STR255TYPE";

            string strInput = inputXMLDoc.OuterXml;
            string responseDataExt = null;
            RequestProcessor2 rp = CommonUtilities.GetInstance().QBRequestProcessor;

            try
            {
                rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);

            }
            catch
            {
            }
            // The new ticket is saved to QBSessionTicket, so the next request ends this session.
            string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);
            responseDataExt = rp.ProcessRequest(ticket, strInput);
        }
        # endregion

        /// <summary>
        /// Always inserts a new CompanyFile row and caches its ID. A failed insert caches "-1",
        /// which is non-empty, so MidiQBFileID no longer looks it up and GetCompanyIDCriteria
        /// yields " CompanyID = -1 ".
        /// </summary>
        public void SetMidiQbFileID()
        {
            m_QBMidiFileID = CreateCompanyFileInDatabase().ToString();
        }
        /// <summary>
        /// Returns an empty string when no row matches. If several rows share the name,
        /// ExecuteScalar gives the first row's CompanyID. Exceptions are not caught here, and the
        /// connection is closed in finally.
        /// </summary>
        private string GetMidiCompanyFileID()
        {
            SqlConnection sqlConnection = new SqlConnection(ConnectionString);
            string companyID = string.Empty;

            try
            {
                SqlCommand sqlCommand = new SqlCommand("SELECT CompanyID FROM CompanyFile WHERE FileName = @FileName", sqlConnection);
                sqlCommand.Parameters.AddWithValue("@FileName", (object)Path.GetFileNameWithoutExtension(QBFileName) ?? string.Empty);
                sqlConnection.Open();
                object obj = sqlCommand.ExecuteScalar();
                if (obj != null)
                    companyID = obj.ToString();

            }
            finally
            {
                if (sqlConnection.State != ConnectionState.Closed)
                    sqlConnection.Close();
            }
            return companyID;
        }


        public string RewardsDatabasePath
        {
            get
            {
                return m_DatabasePath;
            }
            set
            {
                m_DatabasePath = value;
            }
        }
        /// <summary>
        /// This value goes into the qbxml processing instruction of every request built in this
        /// program.
        /// </summary>
        public string SuportedVersion
        {
            get
            {
                return m_SuportedVersion;
            }
            set
            {
                m_SuportedVersion = value;
            }
        }

        public string AccountRefFullName
        {
            get
            {
                return m_AccountRefFullName;
            }
            set
            {
                m_AccountRefFullName = value;
            }
        }
        public string MajorVersion
        {
            get
            {
                return m_Majorversion;
            }
            set
            {
                m_Majorversion = value;
            }
        }
        public string MinorVersion
        {
            get
            {
                return m_MinorVersion;
            }
            set
            {
                m_MinorVersion = value;
            }
        }

        public string CountryVersion
        {
            get
            {
                return m_Countryversion;
            }
            set
            {
                m_Countryversion = value;
            }
        }

        public string OSName
        {
            get
            {
                return m_OSName;
            }
            set
            {
                m_OSName = value;
            }
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Creates the shared instance on first use and returns that same instance afterwards.
        /// </summary>
        public static CommonUtilities GetInstance()
        {
            if (m_CommoUtilities == null)
                m_CommoUtilities = new CommonUtilities();

            return m_CommoUtilities;
        }

        /// <summary>
        /// Reads XML text into a new T. XmlSerializer throws InvalidOperationException when the XML
        /// does not match T.
        /// </summary>
        public static T DeserializeFromXml<T>(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            T result;
            using (TextReader tr = new StringReader(xml))
            {
                result = (T)serializer.Deserialize(tr);
            }
            return result;
        }

        /// <summary>
        /// Serializes the specified object to XML and writes to the specified file.
        /// </summary>
        /// <typeparam name="T">An object to serialize.</typeparam>
        /// <param name="obj">The object to serialize.</param>
        /// <param name="fileName">The file name to serialize to.</param>
        public static void SerializeToXml<T>(T obj, string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            // FileMode.Create overwrites any existing file of that name.
            FileStream writer = new FileStream(fileName, FileMode.Create);
            serializer.Serialize(writer, obj);
            writer.Close();

        }

        /// <summary>
        /// dataBasePath is used as a complete connection string. Single quotes are stripped from
        /// the message. Unlike InsertErrorLog, no CompanyID is written, and any failure is shown in
        /// a message box.
        /// </summary>
        public static void AddErrorLog(string errorMessage, string dataBasePath)
        {
            try
            {
                SqlConnection sqlConnection = new SqlConnection(dataBasePath);
                sqlConnection.Open();
                errorMessage = errorMessage.Replace("'", string.Empty);
                string computerName = WindowsIdentity.GetCurrent().Name;

                string strInsert = "Insert into ConnectionErroLog(ClientID,ErrorMessage,TimeOfError) values (@ClientID,@ErrorMessage,@TimeOfError)";
                SqlCommand sqlCommand = new SqlCommand(strInsert, sqlConnection);
                sqlCommand.Parameters.AddWithValue("@ClientID", computerName);
                sqlCommand.Parameters.AddWithValue("@ErrorMessage", errorMessage);
                sqlCommand.Parameters.AddWithValue("@TimeOfError", DateTime.Now.Date);
                sqlCommand.ExecuteNonQuery();
                sqlCommand.Dispose();
                sqlConnection.Close();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Stays true until the first GetAppSettingValue call finishes its marker check without an
        /// exception, so the config restore happens at most once per process.
        /// </summary>
        private static bool CheckConfig = true;
        /// <summary>
        /// This is the marker key written by every UpdateAppSettings call. When it is absent,
        /// GetAppSettingValue restores the config from the UsrConfig.config backup.
        /// </summary>
        private static string initKey = "UsrInit";

        /// <summary>
        /// The loop removes the key being set, so the Add below replaces its value and every other
        /// key stays.
        /// </summary>
        public static void UpdateAppSettings(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            foreach (string cKey in config.AppSettings.Settings.AllKeys)
            {
                if (cKey != key)
                    continue;
                else
                {
                    config.AppSettings.Settings.Remove(cKey);
                    break;
                }
            }
            // The marker is removed and added again so that it never appears twice.
            config.AppSettings.Settings.Remove(initKey);
            config.AppSettings.Settings.Add(initKey, "true");
            config.AppSettings.Settings.Add(key, value);

            // Saving with forceSaveAll true writes the whole section. RefreshSection makes later
            // ConfigurationManager reads see the new values.
            config.Save(ConfigurationSaveMode.Modified, true);
            ConfigurationManager.RefreshSection("appSettings");
            // Clearing the cache makes the next ConnectionString read rebuild it from the saved
            // settings.
            if (m_CommoUtilities != null)
                m_CommoUtilities.m_ConnectionString = string.Empty;
            try
            {
                // Copies the saved config to the config file name given by
                // Program.BarcodeReaderFileName, then to the backup. Copy failures are ignored,
                // and if the first copy fails, the backup is not refreshed.
                File.Copy(Application.ExecutablePath + ".config", Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), Program.BarcodeReaderFileName + ".config"), true);
                SaveLastConfigFile();
            }
            catch
            {
            }
        }

        static void SaveLastConfigFile()
        {
            File.Copy(Application.ExecutablePath + ".config", LastConfigFileName, true);
        }
        /// <summary>
        /// This is a relative path, so it resolves against the process's current working directory.
        /// </summary>
        internal const string LastConfigFileName = "UsrConfig.config";
        /// <summary>
        /// Copies the backup over the executable's config. Returns false when no backup exists or
        /// the copy fails.
        /// </summary>
        internal static bool ReplaceLastConfigFile()
        {
            string PATH = Application.ExecutablePath + ".config";
            try
            {
                if (!File.Exists(LastConfigFileName))
                    return false;
                File.Copy(LastConfigFileName, PATH, true);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The appSettings value wins over a connection string of the same name. A key found in
        /// neither gives an empty string; for example, "DBName" is looked up first in appSettings
        /// and then by name in connectionStrings.
        /// </summary>
        public static string GetAppSettingValue(string key)
        {
            Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

            if (CheckConfig)
            {
                try
                {
                    bool replace = true;
                    foreach (string cKey in config.AppSettings.Settings.AllKeys)
                    {
                        if (cKey == initKey)
                        {
                            replace = false;
                            break;
                        }
                    }

                    if (replace)
                    {
                        if (ReplaceLastConfigFile())
                        {
                            // Reopened because the Configuration object in hand was loaded from
                            // the file before the backup replaced it.
                            config = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                            ConfigurationManager.RefreshSection("appSettings");
                        }
                    }
                    // Not reached when an exception is thrown, so in that case the check runs
                    // again on the next call.
                    CheckConfig = false;
                }
                catch
                {

                }
            }
            foreach (string cKey in config.AppSettings.Settings.AllKeys)
            {
                if (cKey == key)
                    return config.AppSettings.Settings[key].Value;

            }

            foreach (ConnectionStringSettings cKey in config.ConnectionStrings.ConnectionStrings)
            {
                if (cKey.Name == key)
                    return config.ConnectionStrings.ConnectionStrings[key].ConnectionString;

            }
            return string.Empty;
        }
        #region Tags

        /// <summary>
        /// Asks QuickBooks for sales tax items whose name contains name, using the same
        /// end-then-begin session pattern as the other requests. Returns the TaxRate text, or an
        /// empty string when nothing matches. COM errors are rethrown as a plain Exception with the
        /// same message.
        /// </summary>
        public static string GetTaxRateFromSalesTaxCode(string QBFileName, string name)
        {
            string taxRate = string.Empty;
            XmlDocument inputXMLDoc = new XmlDocument();
            inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));
            inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml",
                "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
            XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
            inputXMLDoc.AppendChild(qbXML);
            XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
            XmlElement itemSalesTaxQueryRq = inputXMLDoc.CreateElement("ItemSalesTaxQueryRq");
            qbXMLMsgsRq.AppendChild(itemSalesTaxQueryRq);
            itemSalesTaxQueryRq.SetAttribute("requestID", "1");
            XmlElement nameFilter = inputXMLDoc.CreateElement("NameFilter");
            itemSalesTaxQueryRq.AppendChild(nameFilter);
            XmlElement matchCriterion = inputXMLDoc.CreateElement("MatchCriterion");
            matchCriterion.InnerText = "Contains";
            nameFilter.AppendChild(matchCriterion);
            XmlElement Name = inputXMLDoc.CreateElement("Name");
            Name.InnerText = name;
            nameFilter.AppendChild(Name);
            string strInput = inputXMLDoc.OuterXml;
            string ticket = string.Empty;
            string strOuput = string.Empty;
            RequestProcessor2 rp = CommonUtilities.GetInstance().QBRequestProcessor;

            try
            {
                rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
            }
            catch
            {
            }

            try
            {
                ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);

                strOuput = rp.ProcessRequest(ticket, strInput);
            }
            catch (COMException comException)
            {
                throw new Exception(comException.Message);
            }


            XmlDocument outputXMLDoc = new XmlDocument();
            if (strOuput != string.Empty)
            {
                outputXMLDoc.LoadXml(strOuput);
                XmlNodeList itemSalesTaxRetList = outputXMLDoc.GetElementsByTagName("ItemSalesTaxRet");

                // When several items match, the last TaxRate in the response wins; for example,
                // "Tax" matching both "State Tax" and "City Tax" returns the rate of whichever
                // comes later.
                foreach (XmlNode node in itemSalesTaxRetList)
                {
                    foreach (XmlNode salesTaxNode in node.ChildNodes)
                    {
                        if (salesTaxNode.Name.Equals("TaxRate"))
                        {
                            taxRate = salesTaxNode.InnerText;
                        }
                    }
                }

            }
            return taxRate;
        }
        #endregion
        #endregion
    }


}
