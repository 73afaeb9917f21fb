/*
 * Part of the Rewards form. It copies the terms and classes lists from a qbXML request processor
 * into SQL Server tables, and it drives the customer and item panels. TermsQuery and classQuery
 * each build one qbXML query, end and restart the session whose ticket is held in the
 * CommonUtilities singleton, then log error statuses from the response. They then insert or update
 * rows keyed by QBListID within the company criteria. In the customer panel, choosing a customer
 * type lists active customers with their summed points. A grid selection then loads one customer's
 * details through bind_Daetails, with the flag field deciding when a selection change may reload
 * them. Every caught failure sets CatchError to "1" and shows the message; DataBasePath must hold
 * a connection string before any database handler runs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Xml;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Interop.QBXMLRP2;

namespace Rewards
{
    public partial class Rewards : Form
    {
        /// <summary>
        /// Fetches the whole terms list. Unlike classQuery, it adds no modified-date filter, so
        /// every call returns and upserts all terms. If the COM call fails, it returns before any
        /// response is parsed.
        /// </summary>
        public void TermsQuery()
        {
            DateTime lastModifiedDate = Convert.ToDateTime(LastDate);
            XmlDocument requestDoc = new XmlDocument();
            requestDoc.AppendChild(requestDoc.CreateXmlDeclaration("1.0", null, null));
            // The processing instruction declares which qbXML version the request uses, taken from
            // the shared setting, so the processor reads the message against that version.
            requestDoc.AppendChild(requestDoc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
            XmlElement qbxml = requestDoc.CreateElement("QBXML");
            requestDoc.AppendChild(qbxml);
            XmlElement msgsRq = requestDoc.CreateElement("QBXMLMsgsRq");
            qbxml.AppendChild(msgsRq);
            // stopOnError tells the processor to stop at the first failing request in this
            // message; here there is only the one query.
            msgsRq.SetAttribute("onError", "stopOnError");
            XmlElement termsQueryRq = requestDoc.CreateElement("TermsQueryRq");
            msgsRq.AppendChild(termsQueryRq);
            termsQueryRq.SetAttribute("requestID", "1");
            // OuterXml serialises the whole document, including the declaration and processing
            // instruction, into the string that ProcessRequest expects.
            string requestXml = requestDoc.OuterXml;
            string responseXml = null;
            try
            {
                IRequestProcessor3 processor = (IRequestProcessor3)CommonUtilities.GetInstance().QBRequestProcessor;
                // Any earlier session is ended first, and a failure (for example when no session
                // is open) is swallowed, so a stale ticket never blocks the new BeginSession.
                try
                {
                    processor.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                }
                catch
                {
                }
                // The new ticket is stored back into the singleton so the next query, in this file
                // or elsewhere, can end this session before opening its own.
                string ticket = CommonUtilities.GetInstance().QBSessionTicket = processor.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);
                responseXml = processor.ProcessRequest(ticket, requestXml);
            }
            catch (COMException ex)
            {
                // CatchError is the form-wide failure marker; it stays "1" after this method
                // returns.
                CatchError = "1";
                MessageBox.Show("COM Error Description = " + ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            XmlDocument responseDoc = new XmlDocument();
            responseDoc.LoadXml(responseXml);
            try
            {
                SqlConnection conn = new SqlConnection(DataBasePath);
                conn.Open();
                // Each response block whose statusSeverity is "Error" has its statusMessage
                // written to the error log. Processing then continues, so any Ret nodes that came
                // back are still saved.
                foreach (XmlNode node in responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/TermsQueryRs"))
                {
                    if (node.Attributes["statusSeverity"].Value == "Error")
                    {
                        CommonUtilities.GetInstance().InsertErrorLog(node.Attributes["statusMessage"].Value);
                    }
                }
                // Standard and date-driven terms are saved by the same routine into the same
                // TermsList table. They are told apart only by which XPath selected them.
                SaveTerms(responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/TermsQueryRs/StandardTermsRet"), conn);
                SaveTerms(responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/TermsQueryRs/DateDrivenTermsRet"), conn);
                conn.Close();
            }
            catch (Exception ex)
            {
                CatchError = "1";
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Inserts or updates one TermsList row for each XML node, using the open connection that
        /// the caller owns and closes. A node whose ListID is missing or empty never runs the
        /// lookup, so existingListID stays "" and the node is inserted with an empty QBListID.
        /// </summary>
        private void SaveTerms(XmlNodeList termsNodes, SqlConnection conn)
        {
            foreach (XmlNode node in termsNodes)
            {
                string listID = "";
                string name = "";
                string isActive = "";
                string existingListID = "";
                if (node.SelectSingleNode("ListID") != null && node.SelectSingleNode("ListID").InnerText != "")
                {
                    listID = node.SelectSingleNode("ListID").InnerText;
                    // The lookup is limited to the current company's rows through the shared
                    // criteria, so a ListID held by another company counts as new here.
                    SqlCommand cmd = new SqlCommand("Select distinct(QBListID) from TermsList where QBListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), conn);
                    cmd.Parameters.AddWithValue("@ListID", listID);
                    SqlDataReader reader = cmd.ExecuteReader();
                    // DISTINCT leaves at most one value per ListID; if several came back, the last
                    // one read would win.
                    while (reader.Read())
                    {
                        existingListID = reader[0].ToString();
                    }
                    cmd.Dispose();
                    // The reader must be closed before the next command runs on this connection,
                    // because the insert or update below uses the same SqlConnection.
                    reader.Close();
                }
                if (node.SelectSingleNode("Name") != null && node.SelectSingleNode("Name").InnerText != "")
                {
                    name = node.SelectSingleNode("Name").InnerText;
                }
                if (node.SelectSingleNode("IsActive") != null && node.SelectSingleNode("IsActive").InnerText != "")
                {
                    isActive = node.SelectSingleNode("IsActive").InnerText;
                }
                SqlCommand saveCmd;
                // An empty existingListID means no matching row exists, so a new row is inserted
                // and tagged with the current company file ID. Otherwise only Name and IsActive
                // are rewritten.
                if (existingListID == "")
                {
                    saveCmd = new SqlCommand("Insert into TermsList(QBListID,Name,IsActive,CompanyID)values(@ListID,@Name,@IsActive,@CompanyID)", conn);
                    // Values are trimmed and have apostrophes stripped before being bound, so a
                    // name such as "Net 30's " is stored as "Net 30s".
                    saveCmd.Parameters.AddWithValue("@ListID", listID.Trim().Replace("'", ""));
                    saveCmd.Parameters.AddWithValue("@Name", name.Trim().Replace("'", ""));
                    saveCmd.Parameters.AddWithValue("@IsActive", isActive.Trim().Replace("'", ""));
                    saveCmd.Parameters.AddWithValue("@CompanyID", CommonUtilities.GetInstance().MidiQBFileID);
                }
                else
                {
                    saveCmd = new SqlCommand("update TermsList set Name=@Name,IsActive =@IsActive where QBListID=@ExistingListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), conn);
                    saveCmd.Parameters.AddWithValue("@Name", name.Trim().Replace("'", ""));
                    saveCmd.Parameters.AddWithValue("@IsActive", isActive.Trim().Replace("'", ""));
                    saveCmd.Parameters.AddWithValue("@ExistingListID", existingListID);
                }
                saveCmd.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Same session and save flow as TermsQuery, but for classes. It asks only for classes
        /// modified from LastDate up to today, and it also stores FullName.
        /// </summary>
        public void classQuery()
        {
            DateTime lastModifiedDate = Convert.ToDateTime(LastDate);
            XmlDocument requestDoc = new XmlDocument();
            requestDoc.AppendChild(requestDoc.CreateXmlDeclaration("1.0", null, null));
            requestDoc.AppendChild(requestDoc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
            XmlElement qbxml = requestDoc.CreateElement("QBXML");
            requestDoc.AppendChild(qbxml);
            XmlElement msgsRq = requestDoc.CreateElement("QBXMLMsgsRq");
            qbxml.AppendChild(msgsRq);
            msgsRq.SetAttribute("onError", "stopOnError");
            XmlElement classQueryRq = requestDoc.CreateElement("ClassQueryRq");
            msgsRq.AppendChild(classQueryRq);
            classQueryRq.SetAttribute("requestID", "1");
            XmlElement fromModifiedDate = requestDoc.CreateElement("FromModifiedDate");
            classQueryRq.AppendChild(fromModifiedDate);
            // Both bounds are sent as date-only yyyy-MM-dd strings; the upper bound is the local
            // current date, so the whole of today falls inside the range.
            fromModifiedDate.InnerText = lastModifiedDate.ToString("yyyy-MM-dd");
            XmlElement toModifiedDate = requestDoc.CreateElement("ToModifiedDate");
            classQueryRq.AppendChild(toModifiedDate);
            toModifiedDate.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
            string requestXml = requestDoc.OuterXml;
            string responseXml = null;
            try
            {
                IRequestProcessor3 processor = (IRequestProcessor3)CommonUtilities.GetInstance().QBRequestProcessor;
                try
                {
                    processor.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                }
                catch
                {
                }
                string ticket = CommonUtilities.GetInstance().QBSessionTicket = processor.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);
                responseXml = processor.ProcessRequest(ticket, requestXml);
            }
            catch (COMException ex)
            {
                CatchError = "1";
                MessageBox.Show("COM Error Description = " + ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            XmlDocument responseDoc = new XmlDocument();
            responseDoc.LoadXml(responseXml);
            try
            {
                SqlConnection conn = new SqlConnection(DataBasePath);
                conn.Open();
                foreach (XmlNode node in responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/ClassQueryRs"))
                {
                    if (node.Attributes["statusSeverity"].Value == "Error")
                    {
                        CommonUtilities.GetInstance().InsertErrorLog(node.Attributes["statusMessage"].Value);
                    }
                }
                // Each ClassRet is upserted into ClassList using the same rule as SaveTerms: look
                // up QBListID within the company criteria, then insert if not found or update
                // otherwise.
                foreach (XmlNode node in responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/ClassQueryRs/ClassRet"))
                {
                    string listID = "";
                    string name = "";
                    string fullName = "";
                    string isActive = "";
                    string existingListID = "";
                    if (node.SelectSingleNode("ListID") != null && node.SelectSingleNode("ListID").InnerText != "")
                    {
                        listID = node.SelectSingleNode("ListID").InnerText;
                        SqlCommand cmd = new SqlCommand("Select distinct(QBListID) from ClassList where QBListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), conn);
                        cmd.Parameters.AddWithValue("@ListID", listID);
                        SqlDataReader reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            existingListID = reader[0].ToString();
                        }
                        cmd.Dispose();
                        reader.Close();
                    }
                    if (node.SelectSingleNode("Name") != null && node.SelectSingleNode("Name").InnerText != "")
                    {
                        name = node.SelectSingleNode("Name").InnerText;
                    }
                    if (node.SelectSingleNode("FullName") != null && node.SelectSingleNode("FullName").InnerText != "")
                    {
                        fullName = node.SelectSingleNode("FullName").InnerText;
                    }
                    if (node.SelectSingleNode("IsActive") != null && node.SelectSingleNode("IsActive").InnerText != "")
                    {
                        isActive = node.SelectSingleNode("IsActive").InnerText;
                    }
                    SqlCommand saveCmd;
                    if (existingListID == "")
                    {
                        // Inserts carry CompanyID from MidiQBFileID, which is what lets the
                        // company criteria find this row on the next sync.
                        saveCmd = new SqlCommand("Insert into ClassList(QBListID,Name,FullName,IsActive,CompanyID)values(@ListID,@Name,@FullName,@IsActive,@CompanyID)", conn);
                        saveCmd.Parameters.AddWithValue("@ListID", listID.Trim().Replace("'", ""));
                        saveCmd.Parameters.AddWithValue("@Name", name.Trim().Replace("'", ""));
                        saveCmd.Parameters.AddWithValue("@FullName", fullName.Trim().Replace("'", ""));
                        saveCmd.Parameters.AddWithValue("@IsActive", isActive.Trim().Replace("'", ""));
                        saveCmd.Parameters.AddWithValue("@CompanyID", CommonUtilities.GetInstance().MidiQBFileID);
                    }
                    else
                    {
                        // Updates rewrite Name, FullName and IsActive but never QBListID or
                        // CompanyID.
                        saveCmd = new SqlCommand("update ClassList set Name=@Name,FullName=@FullName,IsActive =@IsActive where QBListID=@ExistingListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), conn);
                        saveCmd.Parameters.AddWithValue("@Name", name.Trim().Replace("'", ""));
                        saveCmd.Parameters.AddWithValue("@FullName", fullName.Trim().Replace("'", ""));
                        saveCmd.Parameters.AddWithValue("@IsActive", isActive.Trim().Replace("'", ""));
                        saveCmd.Parameters.AddWithValue("@ExistingListID", existingListID);
                    }
                    saveCmd.ExecuteNonQuery();
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                CatchError = "1";
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Reloads the customer grid for the selected customer type and adds each customer's summed
        /// points. It first clears the detail text boxes so values from the previous customer do
        /// not stay on screen.
        /// </summary>
        private void cbCustomerType_SelectedIndexChanged(object sender, EventArgs e)
        {
            chkAllFoundOnHandheld.Visible = false;
            txtBalance.Text = "";
            txtCustomerType.Text = "";
            txtFax.Text = "";
            txtName.Text = "";
            txtLastName.Text = "";
            txtPhone.Text = "";
            lblEmail.Text = "";
            txtAddress.Text = "";
            string query = "select c.QBListID,c.Name,c.Balance,c.IsHandheld from customer c Where " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
            // "None" means no type filter, so only active customers are listed. For any other
            // choice, single quotes in the combo text are doubled before going into the SQL
            // literal.
            if (cbCustomerType.Text != "None")
            {
                // Concatenating the bool true writes its text form, so the condition compares
                // IsActive with 'True'.
                query = query + " and CutomerType = '" + cbCustomerType.Text.Replace("'", "''") + "'" + "and IsActive='" + true + "'";
            }
            else
            {
                query = query + " and IsActive='" + true + "'";
            }
            try
            {
                SqlConnection conn = new SqlConnection(DataBasePath);
                conn.Open();
                SqlDataAdapter da = new SqlDataAdapter(query, conn);
                // The final customer query is kept in GlobalQuery so other parts of the form can
                // run the same selection again.
                GlobalQuery = query;
                DataSet ds = new DataSet();
                da.Fill(ds);
                da.Dispose();
                // flag is cleared before the grid is rebound. A SelectionChanged raised while the
                // data source changes therefore does not load details until the binding has
                // finished.
                flag = false;

                if (ds.Tables[0].Rows.Count != 0)
                {
                    gvCustomerName.AutoGenerateColumns = false;

                    // ModifiedBalance is added as an extra string column and filled per row with
                    // the SUM of that customer's PointsValue. When a customer has no
                    // PointsRegister rows, SUM returns NULL, which shows as an empty string.
                    ds.Tables[0].Columns.Add("ModifiedBalance", typeof(string));
                    for (int Row = 0; Row < ds.Tables[0].Rows.Count; Row++)
                    {
                        query = "Select Sum(PointsValue) from PointsRegister where CustomerRefListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                        da = new SqlDataAdapter(query, conn);
                        da.SelectCommand.Parameters.AddWithValue("@ListID", ds.Tables[0].Rows[Row]["QBListID"].ToString());
                        DataTable dtpoints = new DataTable();
                        da.Fill(dtpoints);
                        ds.Tables[0].Rows[Row]["ModifiedBalance"] = dtpoints.Rows[0][0].ToString();
                    }
                    gvCustomerName.DataSource = ds.Tables[0];
                    // This line runs only when at least one row exists, so Rows[0] is always
                    // present here.
                    gvCustomerName.Rows[0].Selected = true;
                    flag = true;
                }
                else
                {
                    MessageBox.Show("There are no customers for this '" + cbCustomerType.Text + "' Type", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                // The SelectionChanged handler loads details only when the grid has more than one
                // row. A single result is therefore loaded here directly: for example, a type with
                // one customer shows that customer at once.
                if (ds.Tables[0].Rows.Count == 1)
                {
                    if (flag)
                    {
                        DataGridViewSelectedRowCollection drc = gvCustomerName.SelectedRows;
                        if (gvCustomerName.RowCount >= 1)
                        {
                            // The first cell of the selected row is what bind_Daetails matches
                            // against customer.QBListID.
                            CustomerName = drc[0].Cells[0].Value.ToString(); ;
                            bind_Daetails();
                        }
                    }
                }
                conn.Close();
            }
            catch (Exception ex)
            {
                CatchError = "1";
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Loads the selected customer's details when the grid holds two or more rows. The first
        /// call after flag is cleared is skipped, and that call then sets flag back to true for
        /// later selections.
        /// </summary>
        private void gvCustomerName_SelectionChanged(object sender, EventArgs e)
        {
            if (flag)
            {
                DataGridViewSelectedRowCollection drc = gvCustomerName.SelectedRows;
                if (gvCustomerName.RowCount > 1)
                {
                    if (drc.Count > 0)
                    {
                        CustomerName = drc[0].Cells[0].Value.ToString(); ;
                        bind_Daetails();
                    }
                }
            }
            flag = true;
        }
        /// <summary>
        /// Loads one customer, matched on QBListID from CustomerName, along with that customer's
        /// address and points history. It fills the detail controls and the points grid. Table
        /// order in ds is fixed: 0 is the customer, 1 is the address and 2 is the points. Tables 1
        /// and 2 are added only when the customer is found, so index 2 always names the points
        /// table whenever isContact is true.
        /// </summary>
        void bind_Daetails()
        {
            string query = "select customer.QBListID,customer.Name,customer.LastName,customer.Phone,customer.AltPhone,customer.Fax,customer.AccountNumber,customer.Email,customer.Balance,customer.CutomerType,customer.AddressID,customer.IsHandheld,customer.RCRenewalDate,customer.RCExpiryDate,customer.RCJoiningDate from [customer] where [customer].[QBListID] = @CustomerListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
          
            try
            {
                SqlConnection conn = new SqlConnection(DataBasePath);
                conn.Open();
                SqlDataAdapter da = new SqlDataAdapter(query, conn);
                // A null CustomerName is bound as an empty string, which matches no customer, so
                // nothing is filled in.
                da.SelectCommand.Parameters.AddWithValue("@CustomerListID", CustomerName ?? string.Empty);
                DataSet ds = new DataSet();
                DataTable Cus = new DataTable();
                bool isAddress = false;
                bool isContact = false;
                da.Fill(Cus);
                ds.Tables.Add(Cus);
                if (Cus.Rows.Count > 0)
                {
                    isContact = true;
                    query = "select * from Address where AddressID=@AddressID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                    da = new SqlDataAdapter(query, conn);
                    // The address is looked up through the customer's AddressID. isAddress becomes
                    // true only when that row exists, so the address boxes keep their old values
                    // otherwise.
                    da.SelectCommand.Parameters.AddWithValue("@AddressID", Cus.Rows[0]["AddressID"].ToString());
                    DataTable Add = new DataTable();
                    da.Fill(Add);
                    ds.Tables.Add(Add);
                    if (Add.Rows.Count > 0)
                    {
                        isAddress = true;
                    }
                }

                if (Cus.Rows.Count > 0)
                {
                    // Points are read oldest first so that the running balance below builds up in
                    // date order.
                    query = "select * from PointsRegister where CustomerRefListID=@ListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria() + " order by Date asc";
                    da = new SqlDataAdapter(query, conn);
                    da.SelectCommand.Parameters.AddWithValue("@ListID", Cus.Rows[0]["QBListID"].ToString());
                    DataTable Points = new DataTable();
                    da.Fill(Points);
                    ds.Tables.Add(Points);
                    if (Points.Rows.Count != 0)
                    {
                        Points.Columns.Add("ModifiedBalance", typeof(string));
                        double BalanceValue = 0;
                        // ModifiedBalance holds the running total of PointsValue. Both branches
                        // give the same sum; for example, values 10, -4 and 6 give 10, 6 and 12. A
                        // PointsValue that cannot be parsed as a double throws and ends up in the
                        // catch below.
                        for (int i = 0; i < Points.Rows.Count; i++)
                        {
                            if (BalanceValue == 0)
                            {
                                BalanceValue = Convert.ToDouble(Points.Rows[i]["PointsValue"].ToString());
                                Points.Rows[i]["ModifiedBalance"] = BalanceValue.ToString();
                            }
                            else
                            {
                                BalanceValue = BalanceValue + Convert.ToDouble(Points.Rows[i]["PointsValue"].ToString());
                                Points.Rows[i]["ModifiedBalance"] = BalanceValue.ToString();
                            }
                        }
                    }
                }
                // AcceptChanges marks the added ModifiedBalance values as unchanged before the
                // table is shown in the grid.
                ds.AcceptChanges();
                conn.Close();
                if (isContact)
                {
                    txtBalance.Text = ds.Tables[0].Rows[0]["Balance"].ToString();
                    txtCustomerType.Text = ds.Tables[0].Rows[0]["CutomerType"].ToString();
                    txtFax.Text = ds.Tables[0].Rows[0]["Fax"].ToString();
                    txtName.Text = ds.Tables[0].Rows[0]["Name"].ToString();
                    txtLastName.Text = ds.Tables[0].Rows[0]["LastName"].ToString();
                    txtPhone.Text = ds.Tables[0].Rows[0]["Phone"].ToString();
                    lblEmail.Text = ds.Tables[0].Rows[0]["Email"].ToString();
                    gvPoints.DataSource = ds.Tables[2];
                    txtAltPhone.Text = ds.Tables[0].Rows[0]["AltPhone"].ToString();
                    txtAccountno.Text = ds.Tables[0].Rows[0]["AccountNumber"].ToString();
                    // IsHandheld is compared through its text form, so only a stored bit true
                    // ("True") checks the box.
                    if (ds.Tables[0].Rows[0]["IsHandheld"].ToString() == "True")
                    {
                        chkIsHandeled.Checked = true;
                    }
                    else
                    {
                        chkIsHandeled.Checked = false;
                    }
                    // FRcjoiningdate records whether a joining date is stored; a NULL date
                    // converts to "" and clears it.
                    if (ds.Tables[0].Rows[0]["RCJoiningDate"].ToString() != "")
                    {
                        FRcjoiningdate = true;
                    }
                    else
                    {
                        FRcjoiningdate = false;
                    }
                }
                if (isAddress)
                {
                    txtAddress.Text = ds.Tables[1].Rows[0]["Addr1"].ToString();
                    txtAddress1.Text = ds.Tables[1].Rows[0]["Addr2"].ToString();
                    txtAddress2.Text = ds.Tables[1].Rows[0]["Addr3"].ToString();
                    txtAddress3.Text = ds.Tables[1].Rows[0]["City"].ToString();
                    txtState.Text = ds.Tables[1].Rows[0]["State"].ToString();
                    txtCountry.Text = ds.Tables[1].Rows[0]["Country"].ToString();
                    txtPostalCode.Text = ds.Tables[1].Rows[0]["PostalCode"].ToString();
                }
            }
            catch (Exception ex)
            {
                CatchError = "1";
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Opens the item panel and lists active items for the current company. It does nothing
        /// while btnConnect is disabled. It stops with a prompt when no DatabaseServer setting
        /// exists, because DataBasePath is rebuilt from the shared connection string here.
        /// </summary>
        private void itemToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!btnConnect.Enabled)
            {
                return;
            }
            DataBasePath = string.Empty;
            if (CommonUtilities.GetAppSettingValue("DatabaseServer") == string.Empty)
            {
                MessageBox.Show("Please set Database settings before using this application.\n Go To Admin => Database", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            else
            {
                DataBasePath = CommonUtilities.GetInstance().ConnectionString;
            }
            Fitem = false;
            FitemMenuClick = true;
            dgvitem.AutoGenerateColumns = false;
            pnlItem.Visible = true;
            pnlItem.Enabled = true;
            pnlItem.BringToFront();
            // The customer-type combo is disabled while the item panel is in front.
            cbCustomerType.Enabled = false;
            // As in the customer query, concatenating true makes the filter IsActive='True'.
            string query = "select * from Item where IsActive='" + true + "' and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
            try
            {
                SqlConnection conn = new SqlConnection(DataBasePath);
                conn.Open();
                SqlDataAdapter da = new SqlDataAdapter(query, conn);
                DataSet ds = new DataSet();
                DataTable item = new DataTable("Item");
                da.Fill(item);
                ds.Tables.Add(item);

                // The grid is rebound only when rows come back; with none, it keeps its previous
                // data source and the user is told instead.
                if (ds.Tables[0].Rows.Count != 0)
                {
                    dgvitem.DataSource = ds.Tables[0];
                    FitemIshanleUpdate = true;
                    itemFlag = true;
                    Fitem = false;
                    conn.Close();
                }
                if (item.Rows.Count == 0)
                {
                    MessageBox.Show("No items have been updated", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                CatchError = "1";
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {

            }
        }
        /// <summary>
        /// The hint label is shown while the pointer is over the sync button and hidden again when
        /// it leaves.
        /// </summary>
        private void btnSynclists_MouseMove(object sender, MouseEventArgs e)
        {
            lblbtnEnable.Visible = true;
        }
        private void btnSynclists_MouseLeave(object sender, EventArgs e)
        {
            lblbtnEnable.Visible = false;
        }
        /// <summary>
        /// Shows a fixed version string under the application name.
        /// </summary>
        private void aboutRewardsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MessageBox.Show("LordaVex Version 2.0", CommonUtilities.ApplicationName);
        }
        /// <summary>
        /// Switches from the item list panel to the item detail panel; no data is loaded here.
        /// </summary>
        private void BindItemDetails()
        {
            pnlItemDetails.Visible = true;
            pnlItemDetails.BringToFront();
            pnlItem.Visible = false;
        }
        /// <summary>
        /// When the box is checked, the cbSubmitOF combo is enabled and filled with every item name
        /// for the company, inactive ones included. Unchecking only disables the combo and leaves
        /// its list in place.
        /// </summary>
        private void chkSubmit_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSubmit.Checked)
            {
                cbSubmitOF.Enabled = true;
                string query = "select Name from Item where " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                try
                {
                    SqlConnection conn = new SqlConnection(DataBasePath);
                    conn.Open();
                    SqlDataAdapter da = new SqlDataAdapter(query, conn);
                    DataSet ds = new DataSet();
                    DataTable item = new DataTable("Item");
                    da.Fill(item);
                    ds.Tables.Add(item);

                    if (ds.Tables[0].Rows.Count != 0)
                    {
                        cbSubmitOF.DataSource = item;
                        cbSubmitOF.DisplayMember = "Name";
                    }
                }
                catch (Exception ex)
                {
                    CatchError = "1";
                    MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                cbSubmitOF.Enabled = false;
            }
        }
        /// <summary>
        /// Returns to the item list and reloads it. Unlike the menu handler, it uses no IsActive
        /// filter, so inactive items appear as well.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            pnlItem.Visible = true;
            pnlItem.BringToFront();
            string query = "select * from Item where " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
            try
            {
                SqlConnection conn = new SqlConnection(DataBasePath);
                conn.Open();
                SqlDataAdapter da = new SqlDataAdapter(query, conn);
                DataSet ds = new DataSet();
                DataTable item = new DataTable("Item");
                da.Fill(item);
                ds.Tables.Add(item);
                if (ds.Tables[0].Rows.Count != 0)
                {
                    dgvitem.DataSource = ds.Tables[0];
                    itemFlag = true;
                    conn.Close();
                }
                if (item.Rows.Count == 0)
                {
                    MessageBox.Show("There are no items updated", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                CatchError = "1";
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
