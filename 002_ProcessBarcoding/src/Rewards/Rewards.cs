/*
 * Checks the license, the database settings and the device connection at startup, switches the
 * form's panels, and imports QuickBooks payment methods into SQL Server. The constructor runs the
 * license checks first. It then requires a configured database server, shares the connection
 * string through CommonUtilities, subscribes to RAPI and ActiveSync events, and reads a per-user
 * file that records when lists were last refreshed. The menu handlers reload DataBasePath and
 * change which panel is visible; the customer panel fills its type list from SQL.
 * PaymentMethodQuery sends a qbXML request bounded by LastDate and today over the shared session,
 * logs error statuses, and inserts or updates PaymentMethodList rows for the current company.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using Desktop.Communication;
using System.Data.SqlClient;
using System.Data.OleDb;
using Interop.QBXMLRP2;
using System.Security.Principal;
using Rewards.Properties;
using System.Management;

namespace Rewards
{
    public partial class Rewards : Form
    {
        public bool flag = false;
        private QuickBooksConnector proc = null;

        public string strEdited = string.Empty;
        public bool itemFlag = false;
        public bool Fitem = false;
        public bool FitemMenuClick = false;
        public bool FRcjoiningdate = false;
        public string ItemQBid = "";
        public string CustomerName = "";
        public string CatchError = "";
        public bool FitemIshanleUpdate = false;
        /// <summary>
        /// PaymentMethodQuery parses this with Convert.ToDateTime before sending anything, so it
        /// must hold a date string readable in the current culture. An empty value throws there,
        /// outside any try block, so the caller gets the exception.
        /// </summary>
        public string LastDate = "";
        /// <summary>
        /// Connection string for all SQL access in this form. The menu handlers clear it and reload
        /// it from CommonUtilities, so a changed setting is picked up the next time a menu is used.
        /// </summary>
        public string DataBasePath = "";
        public string GPointRegisterROwCount = "";
        public string GlobalQuery = "";
        private int m_SalesReceiptValue = 0;
        private int m_InvoiceValue = 0;
        private int m_CustomerdtlValue = 0;
        private int m_CustomerPaymentValue = 0;
        private int m_ItemReceiptValue = 0;
        private int m_ItemInvoiceValue = 0;
        private int m_StockAdjustmentsValue = 0;
        private int m_CustomersValue = 0;
        private int m_ItemsValue = 0;
        private int m_SalesOrdersValue = 0;
        private int m_PurchaseOrdersValue = 0;
        /// <summary>
        /// Assigned only by GetInstance; the constructor never sets it, so a form created with new
        /// is not stored here.
        /// </summary>
        private static Rewards m_Rewards;

        #region Sync version1

        /// <summary>
        /// Created in the constructor. The device callbacks read DevicePresent and call Connect on
        /// it.
        /// </summary>
        RAPI rapi = null;

        public Rewards()
        {
            InitializeComponent();            
            // The license check runs before the database prompt, so its trial or expiry messages
            // appear first.
            ValidateLicencingLP();
            CommonUtilities.GetInstance().OSName = GetOSFriendlyName();
            // With no database server configured, the settings dialog is shown. Any result other
            // than OK ends the process, because the rest of the constructor needs a connection
            // string.
            if (CommonUtilities.GetAppSettingValue("DatabaseServer") == String.Empty)
            {
                MessageBox.Show("Please set Database settings before using this application.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                if (LordaVex.DatabaseSettings.GetInstance().ShowDialog() != DialogResult.OK)
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                    Application.Exit();
                    return;
                }
            }
            DataBasePath = CommonUtilities.GetInstance().ConnectionString;
            // The same connection string is copied into the shared utilities instance, so code
            // that reads RewardsDatabasePath uses this database.
            CommonUtilities.GetInstance().RewardsDatabasePath = DataBasePath;
            if (CommonUtilities.QuickBooksDatabaseFileName == String.Empty)
                textBoxQBFileName.Text = "Not Connected to QuickBooks";
            else
                textBoxQBFileName.Text = CommonUtilities.QuickBooksDatabaseFileName;
            cbSerchleast.SelectedIndex = 1;
            try
            {
                this.Cursor = Cursors.AppStarting;
                pnlCustomer.Visible = false;
                pnlQbsync.Visible = true;
                pnlmain.Visible = true;
                pnlSyncHandle.Hide();
                pnlViewLogs.Hide();
                
                // Every step from here on sits in one try block. If creating RAPI or reading the
                // date file throws, the remaining steps, including the last-updated label, are
                // skipped, and the catch shows two messages.
                rapi = new RAPI();
                rapi.ActiveSync.Active += new ActiveHandler(this.ActiveSync_Active);
                rapi.ActiveSync.Disconnect += new DisconnectHandler(this.ActiveSync_Disconnect);
                rapi.ActiveSync.Listen += new ListenHandler(this.ActiveSync_Listen);
                rapi.ActiveSync.Answer += new AnswerHandler(this.ActiveSync_Answer);
                rapi.RAPIConnected += new RAPIConnectedHandler(this.rapi_RAPIConnected);
                rapi.RAPIDisconnected += new RAPIConnectedHandler(this.rapi_RAPIDisconnected);
                // The device callbacks pass this delegate to Invoke, so label text is always set
                // on the UI thread.
                textUpdate = new EventHandler(this.TextMarshaler);
                string LastUpdateFilePath = GetLastUpdateFilePath();
                // At most 60 characters are read from the file, and the string built from the
                // buffer is always 60 characters long.
                char[] strChars = new char[60];
                // OpenOrCreate creates an empty file on the first run or after the file is
                // removed. That gives a read length of 0, which sends control to the branch that
                // writes the current time.
                StreamReader sr = new StreamReader(new FileStream(LastUpdateFilePath, FileMode.OpenOrCreate, FileAccess.Read));
                int readLenth = sr.ReadBlock(strChars, 0, 60);
                string strLastupdateTime = new string(strChars);
                DateTime restartTime = new DateTime();
                sr.Close();

                //This Code is used to update ctime before first time login or reinstalling
                if (readLenth == 0)
                {
                    // The current time is written, and the file is then read again, so restartTime
                    // and the label come from the file's contents and not from the in-memory
                    // DateTime.
                    StreamWriter sw = new StreamWriter(LastUpdateFilePath);
                    DateTime LoginTimeStart1 = DateTime.Now;
                    DateTime dt1 = DateTime.Now;
                    // Stored as short time, a comma, then the long date, all in the current
                    // culture. It is parsed back below with the same culture, so the two formats
                    // must stay readable by Convert.ToDateTime.
                    sw.Write(dt1.ToShortTimeString() + "," + LoginTimeStart1.ToLongDateString());
                    sw.Close();
                    sr = new StreamReader(new FileStream(LastUpdateFilePath, FileMode.Open, FileAccess.Read));
                    readLenth = sr.ReadBlock(strChars, 0, 60);
                    strLastupdateTime = new string(strChars);
                    sr.Close();
                    restartTime = Convert.ToDateTime(strLastupdateTime);
                }
                else
                {
                    // Convert.ToDateTime throws on text it cannot parse. The outer catch then
                    // reports the error instead of stopping the form.
                    restartTime = Convert.ToDateTime(strLastupdateTime);
                }

                // Comparing the day-month-year strings tests only whether the stored date is today
                // and ignores the time. For example, a morning entry and an evening check on the
                // same day give equal strings, so the notice is shown.
                if (restartTime.ToString("dd-MM-yyyy") == System.DateTime.Now.ToString("dd-MM-yyyy"))
                {
                    lblbtnEnable.Text = "You have updated list today";
                    lblbtnEnable.Visible = true;
                }
                flag = false;
                // The label shows the raw file text, not the parsed DateTime.
                lbllastsync.Text = "Last Updated : " + strLastupdateTime;
            }
            catch (Exception ex)
            {

                MessageBox.Show("Please make sure that Active Sync is installed in your machine", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Asks WMI for the operating system caption and returns the first one found, or an empty
        /// string if the query returns no objects.
        /// </summary>
        private string GetOSFriendlyName()
        {
            string result = string.Empty;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
            foreach (ManagementObject os in searcher.Get())
            {
                result = os["Caption"].ToString();
                break;
            }
            return result;
        }
        /// <summary>
        /// Creates the form on the first call and returns that same object afterwards. The first
        /// call therefore runs the full constructor, with its license and settings dialogs.
        /// </summary>
        public static Rewards GetInstance()
        {
            if (m_Rewards == null)
                m_Rewards = new Rewards();
            return m_Rewards;
        }

        /// <summary>
        /// License and key files live under the common application data folder, which all Windows
        /// users of the machine share.
        /// </summary>
        private static string GetLicenseDirectoryPath()
        {
            return Application.CommonAppDataPath;
        }

        /// <summary>
        /// Unlike the license files, this file sits under per-user local application data, so each
        /// Windows user has their own last-updated time.
        /// </summary>
        private string GetLastUpdateFilePath()
        {
            return Path.Combine(Application.LocalUserAppDataPath, "LastUpdated.txt");
        }

        #region LP

        /// <summary>
        /// Gives the licensing library its DLL path, mode, license and key file paths, and messages
        /// setting, then runs the activation and trial dialogs. The same value, 30, is passed to
        /// SetTrialDaysLP, the dialog call, and both expiry checks below.
        /// </summary>
        private void ValidateLicencingLP()
        {
            clsProtectCS.SetDllPathLP(Path.Combine(Application.StartupPath, @"Cli_LP.dll"));

            clsProtectCS.SetModeLP(1);

            string licenseFile = Path.Combine(GetLicenseDirectoryPath(), @"lp.lic");
            clsProtectCS.SetLicenseFilePathLP(licenseFile);
            string keyFile = Path.Combine(GetLicenseDirectoryPath(), @"lp.key");
            clsProtectCS.SetKeyFilePathLP(keyFile);

            //
            // when messages file is empty string use internal strings
            //
            clsProtectCS.SetMessagesFileName("");

            clsProtectCS.SetActivationServiceURL("http://www.activation.example/lps");

            clsProtectCS.SetProductVersionIdLP(2);

            clsProtectCS.SetTrialDaysLP(30);

            clsProtectCS.ActivateWithTrialDialogsLP("LordaVex 2.0", 30, "Software license activation for LordaVex");

            // Only a copy that LPIsActivated reports as 0 goes through the trial checks; an
            // activated copy shows nothing here.
            if (clsProtectCS.LPIsActivated() == 0)
            {
                if (clsProtectCS.LPIsExpired(30) == 1)
                {
                    MessageBox.Show("Trial period expired. Please activate application.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    clsProtectCS.LPEndApplication();
                }
                else
                {
                    // Reached only while the trial is still running. It shows how many of the 30
                    // days are left and lets startup continue.
                    int nDaysLeft = clsProtectCS.GetDaysLeftLP(30);

                    MessageBox.Show("This copy will expire in " + nDaysLeft + " days. Continue working in trial mode.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        /// <summary>
        /// Shows the activation status. An online activation is validated again, and the library's
        /// message text for the result code is shown; phone activation and no activation each get a
        /// fixed message.
        /// </summary>
        private void VerifyLicenseLP()
        {
            if (clsProtectCS.LPIsActivated() == 1)
            {
                if (clsProtectCS.IsOnlineActivatedLP() == 1)
                {
                    int nValidate = clsProtectCS.ValidateLicenseLP(1);
                    MessageBox.Show(clsProtectCS.LoadStringLP(nValidate), CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {

                    MessageBox.Show("Application activated by phone.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else
            {
                MessageBox.Show("Application not activated.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        #endregion ** LP

        private void custToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Nothing happens while the connect button is disabled, so the customer panel cannot
            // be opened then.
            if (btnConnect.Enabled == false)
            {
                return;
            }
            // Cleared first, so it stays empty when database settings are missing.
            DataBasePath = string.Empty;
            if (CommonUtilities.GetAppSettingValue("DatabaseServer") == string.Empty)
            {
                MessageBox.Show("Please set Database settings before using this application." 
                    + "\n Go To Admin => Database", CommonUtilities.ApplicationName, 
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                DataBasePath = CommonUtilities.GetInstance().ConnectionString;
                CustomerPanleShow();
            }
        }
        /// <summary>
        /// Shows the customer panel with a loading indicator and fills cbCustomerType with "None"
        /// followed by each active customer type name. For example, active types A and B give the
        /// items None, A, B, with None selected. Errors are caught, so the menu is enabled again
        /// and the indicator hidden even when the query fails.
        /// </summary>
        private void CustomerPanleShow()
        {
            this.msfile.Enabled = false;
            pnlQbsync.Visible = false;
            pnlItem.Visible = false;
            pnlmain.Visible = true;
            pnlCustomer.Visible = true;
            pnlCustomer.Enabled = true;
            cbCustomerType.Enabled = true;
            pnlCustomer.BringToFront();
            pictureBoxCust1.Visible = true;
            panelCustLoad.Visible = true;
            SqlConnection objConnection = new SqlConnection(DataBasePath);
            try
            {
                objConnection.Open();
                // Concatenating true puts the text True inside the quotes, and IsActive is
                // compared against that.
                SqlDataAdapter da = new SqlDataAdapter("select FullName from customertype where IsActive='" + true + "'", objConnection);
                DataSet ds = new DataSet();
                da.Fill(ds);
                cbCustomerType.Items.Clear();
                cbCustomerType.Items.Add("None");
                if (ds.Tables[0].Rows.Count != 0)
                {
                    for (int x = 0; x < ds.Tables[0].Rows.Count; x++)
                    {
                        cbCustomerType.Items.Add(ds.Tables[0].Rows[x][0].ToString());
                    }
                }
                // "None" was added above, so this test passes whenever the query step succeeded,
                // and the first item is selected.
                if (cbCustomerType.Items.Count > 0)
                {
                    cbCustomerType.SelectedIndex = 0;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Please make sure SQL Server is Running....", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            finally
            {
                objConnection.Close();
            }
            this.msfile.Enabled = true;
            pictureBoxCust1.Visible = false;
            panelCustLoad.Visible = false;
        }

        #region Callbacjs
        private EventHandler textUpdate;

        /// <summary>
        /// Runs on the UI thread through Invoke. Any EventArgs that is not a TextArgs makes the
        /// cast throw.
        /// </summary>
        private void TextMarshaler(object sender, EventArgs e)
        {
            TextArgs t = (TextArgs)e;
            t.Target.Text = t.Text;
        }

        /// <summary>
        /// Invoke blocks until the status label is updated. A RAPI connection is opened only when a
        /// device is present.
        /// </summary>
        private void ActiveSync_Active()
        {
            this.Invoke(textUpdate, new object[] { this, new TextArgs(lblStatus, "Connected") });
            if (rapi.DevicePresent) rapi.Connect(true);
        }

        private void ActiveSync_Disconnect()
        {
            this.Invoke(textUpdate, new object[] { this, new TextArgs(lblStatus, "Disconnected") });
        }

        private void ActiveSync_Listen()
        {
            this.Invoke(textUpdate, new object[] { this, new TextArgs(lblStatus, "Not Connected") });
        }

        private void ActiveSync_Answer()
        {
            this.Invoke(textUpdate, new object[] { this, new TextArgs(lblStatus, "Connecting...") });
        }

        private void rapi_RAPIConnected()
        {
            this.Invoke(textUpdate, new object[] { this, new TextArgs(lblStatus, "Connected") });
        }

        private void rapi_RAPIDisconnected()
        {
            this.Invoke(textUpdate, new object[] { this, new TextArgs(lblStatus, "Disconnected") });

        }
        #endregion Callbacks
        #endregion Sync



        /// <summary>
        /// Runs the same database-settings check as the customer menu, then shows the sync panel
        /// and disables the customer and item panels. Unlike that handler, it does not look at
        /// btnConnect.
        /// </summary>
        private void qbToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DataBasePath = string.Empty;
            if (CommonUtilities.GetAppSettingValue("DatabaseServer") == string.Empty)
            {
                MessageBox.Show("Please set Database settings before using this application." 
                    + "\n Go To Admin => Database", CommonUtilities.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                DataBasePath = CommonUtilities.GetInstance().ConnectionString;
                cbCustomerType.Enabled = false;
                pnlmain.Visible = true;
                pnlQbsync.Visible = true;
                pnlCustomer.Enabled = false;
                pnlItem.Enabled = false;
                pnlItem.Visible = false;
                pnlQbsync.Enabled = true;
                pnlQbsync.BringToFront();
            }
        }

        /// <summary>
        /// Imports payment methods modified between LastDate and today from QuickBooks into
        /// PaymentMethodList for the current company. It builds the request, sends it over a new
        /// session, logs error statuses, then inserts new list IDs and updates known ones.
        /// </summary>
        public void PaymentMethodQuery()
        {
            DateTime restartTime = System.Convert.ToDateTime(LastDate);
            XmlDocument requestXML0 = new XmlDocument();
            requestXML0.AppendChild(requestXML0.CreateXmlDeclaration("1.0", null, null));
            requestXML0.AppendChild(requestXML0.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
            XmlElement qbXML = requestXML0.CreateElement("QBXML");
            requestXML0.AppendChild(qbXML);
            XmlElement qbXMLMsgsRq = requestXML0.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
            XmlElement Paymenymethodqueryrq = requestXML0.CreateElement("PaymentMethodQueryRq");
            qbXMLMsgsRq.AppendChild(Paymenymethodqueryrq);
            Paymenymethodqueryrq.SetAttribute("requestID", "1");
            XmlElement fromModifiedDate = requestXML0.CreateElement("FromModifiedDate");
            // Only the date part is sent, as yyyy-MM-dd. The time of LastDate is dropped, so the
            // whole starting day is included.
            Paymenymethodqueryrq.AppendChild(fromModifiedDate).InnerText = restartTime.ToString("yyyy-MM-dd");
            XmlElement toModifiedDate = requestXML0.CreateElement("ToModifiedDate");
            Paymenymethodqueryrq.AppendChild(toModifiedDate).InnerText = DateTime.Now.ToString("yyyy-MM-dd");
            string inputXMLDoc = requestXML0.OuterXml;
            string resp = null;

            try
            {
                RequestProcessor2 rp = CommonUtilities.GetInstance().QBRequestProcessor;
                try
                {
                    // Errors from ending the earlier session are ignored, for example when no
                    // session has been started yet.
                    rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                }
                catch { }
                // An empty file name makes QuickBooks use the company file currently open. The new
                // ticket is stored, so the next request ends this session.
                string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession("", QBFileMode.qbFileOpenDoNotCare);
                resp = rp.ProcessRequest(ticket, inputXMLDoc);
            }

            catch (System.Runtime.InteropServices.COMException ex)
            {
                // Only COM errors are caught here. The method returns before the response is
                // parsed or the database is touched.
                MessageBox.Show("COM Error Description = " + ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            XmlDocument outputXMLDoc = new XmlDocument();
            // LoadXml sits outside the try blocks, so a response that is not well-formed XML
            // throws to the caller.
            outputXMLDoc.LoadXml(resp);

            try
            {
                SqlConnection objConnection = new SqlConnection(DataBasePath);
                objConnection.Open();
                // First pass. Each response element whose statusSeverity is Error is written to
                // ConnectionErroLog with the current Windows user name. If logging fails, the
                // error is shown and the loop goes on.
                foreach (XmlNode oNodeList0 in outputXMLDoc.SelectNodes("/QBXML/QBXMLMsgsRs/PaymentMethodQueryRs"))
                {
                    string statusSeverity = oNodeList0.Attributes["statusSeverity"].Value;
                    if (statusSeverity == "Error")
                    {
                        try
                        {
                            string statusMessage = oNodeList0.Attributes["statusMessage"].Value;
                            string clientID = System.Security.Principal.WindowsIdentity.GetCurrent().Name;
                            // The company ID is written into the SQL text directly. The other
                            // values go in as parameters, and the error date is stored as the day.
                            string spr = "Insert into ConnectionErroLog(ClientID,ErrorMessage,TimeOfError,CompanyID) values (@ClientID,@ErrorMessage,@TimeOfError, " + CommonUtilities.GetInstance().MidiQBFileID + ")";
                            SqlCommand objSPInsertRecord = new SqlCommand(spr, objConnection);
                            objSPInsertRecord.Parameters.AddWithValue("@ClientID", clientID);
                            objSPInsertRecord.Parameters.AddWithValue("@ErrorMessage", statusMessage);
                            objSPInsertRecord.Parameters.AddWithValue("@TimeOfError", DateTime.Now.Date);
                            objSPInsertRecord.ExecuteNonQuery();
                            objSPInsertRecord.Dispose();
                        }
                        catch (Exception ex)
                        {

                            MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                }

                // Second pass. Each returned payment method is looked up by QBListID within the
                // current company's criteria, and existingListID decides whether to insert or
                // update.
                foreach (XmlNode oNodeList0 in outputXMLDoc.SelectNodes("/QBXML/QBXMLMsgsRs/PaymentMethodQueryRs/PaymentMethodRet"))
                {
                    string listid = "";
                    string Name = "";
                    string Isactive = "";
                    string existingListID = "";
                    if (oNodeList0.SelectSingleNode("ListID") != null)
                    {
                        if (oNodeList0.SelectSingleNode("ListID").InnerText != "")
                        {
                            listid = oNodeList0.SelectSingleNode("ListID").InnerText;
                            SqlCommand objCuscust = new SqlCommand("Select distinct(QBListID) from PaymentMethodList where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), objConnection);
                            objCuscust.Parameters.AddWithValue("@QBListID", listid);
                            SqlDataReader myreader = objCuscust.ExecuteReader();
                            // If the query returns more than one row, the last value read is kept;
                            // any non-empty match sends the record to the update branch.
                            while (myreader.Read())
                            {
                                existingListID = myreader[0].ToString();
                            }
                            objCuscust.Dispose();
                            myreader.Close();

                        }
                    }
                    if (oNodeList0.SelectSingleNode("Name") != null)
                    {
                        if (oNodeList0.SelectSingleNode("Name").InnerText != "")
                        {
                            Name = oNodeList0.SelectSingleNode("Name").InnerText;
                        }
                    }
                    if (oNodeList0.SelectSingleNode("IsActive") != null)
                    {
                        if (oNodeList0.SelectSingleNode("IsActive").InnerText != "")
                        {
                            Isactive = oNodeList0.SelectSingleNode("IsActive").InnerText;
                        }
                    }
                    // An empty existingListID means no matching row was found for this company, so
                    // the row is inserted. A PaymentMethodRet without a ListID also lands here and
                    // is stored with an empty QBListID.
                    if (existingListID == "")
                    {
                        SqlCommand objCuscust = new SqlCommand("Insert into PaymentMethodList(QBListID,Name,IsActive,CompanyID) values(@QBListID,@Name,@IsActive," + CommonUtilities.GetInstance().MidiQBFileID +")", objConnection);
                        // Single quotes are stripped from every value, and carriage returns and
                        // newlines from Name as well, before storing.
                        objCuscust.Parameters.AddWithValue("@QBListID", listid.Trim().Replace("'", ""));
                        objCuscust.Parameters.AddWithValue("@Name", Name.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        objCuscust.Parameters.AddWithValue("@IsActive", Isactive.Trim().Replace("'", ""));
                        objCuscust.ExecuteNonQuery();
                    }
                    else
                    {
                        // The update matches on the list ID exactly as received, while Name and
                        // IsActive are cleaned the same way as in the insert.
                        SqlCommand objCuscustu = new SqlCommand("Update PaymentMethodList set Name=@Name,IsActive=@IsActive where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), objConnection);
                        objCuscustu.Parameters.AddWithValue("@Name", Name.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        objCuscustu.Parameters.AddWithValue("@IsActive", Isactive.Trim().Replace("'", ""));
                        objCuscustu.Parameters.AddWithValue("@QBListID", listid);
                        objCuscustu.ExecuteNonQuery();
                        objCuscustu.Dispose();
                        existingListID = "";
                    }
                }
                objConnection.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }//PaymentMethodQuery

    }
}
