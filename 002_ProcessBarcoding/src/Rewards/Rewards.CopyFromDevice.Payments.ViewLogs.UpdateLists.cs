/*
 * Handles several actions of the Rewards form: finishing a QuickBooks connection attempt, sending
 * payments recorded on a handheld device to QuickBooks, showing the error log, refreshing the
 * local lists from QuickBooks, and toggling an item's handheld flag. ReceivePayment copies the
 * device's payment file into the application folder. It then builds one qbXML ReceivePaymentAdd
 * request per row, with names looked up in the SQL database, and sends each through the QuickBooks
 * request processor and session ticket kept in CommonUtilities. The button handlers return early
 * while btnConnect is disabled and need a DatabaseServer setting before they reset DataBasePath
 * from the stored connection string. The list update also needs a connected company file, which
 * ProcessReady records in QBFileName.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Xml;
using Interop.QBXMLRP2;
using System.Runtime.InteropServices;
using System.IO;
using Desktop.Communication;

namespace Rewards
{
    public partial class Rewards : Form
    {
        #region ProcessReadyUpdate
        /// <summary>
        /// Hides the loading indicator and turns the cross-thread check back on. Unlike
        /// ProcessReady, it does not marshal to the UI thread, so it touches the controls on
        /// whichever thread raises it.
        /// </summary>
        private void ProcessReadyUpdate(object sender, EventArgs e)
        {
            pictureBoxLoad1.Visible = false;
            panelLoad.Visible = false;
            Control.CheckForIllegalCrossThreadCalls = true;
        }
        #endregion

        #region ProcessReady
        /// <summary>
        /// Applies the result of a connection attempt held in proc. A non-empty Response is taken
        /// as the connected company file name and stored in QBFileName, which the list update
        /// checks before it runs. An empty Response clears that name. Any exception here is
        /// swallowed without a message.
        /// </summary>
        private void ProcessReady(object sender, EventArgs e)
        {
            // Ready is raised on the connecting thread; the controls are set on their own thread.
            if (InvokeRequired) { BeginInvoke(new EventHandler(ProcessReady), sender, e); return; }
            try
            {
                // A message can come back on success as well as on failure; it is shown only on
                // failure. Either way the connect button is enabled again, which ends the
                // connecting state that the other buttons check.
                if (proc.MsgResponse != string.Empty)
                {
                    if (!proc.Successful)
                        MessageBox.Show(proc.MsgResponse, CommonUtilities.ApplicationName, MessageBoxButtons.OK);
                    btnConnect.Enabled = true;
                }
                if (proc.Response == string.Empty)
                {
                    textBoxQBFileName.Text = "Not Connected to QuickBooks";
                    // With QBFileName empty, the list update refuses to run until a file is
                    // connected.
                    CommonUtilities.GetInstance().QBFileName = string.Empty;
                }
                else
                {
                    textBoxQBFileName.Text = proc.Response;
                    // The same button reads Disconnect once a company file is open.
                    btnConnect.Text = "Disconnect";
                    CommonUtilities.GetInstance().QBFileName = proc.Response;

                }
                pictureBoxLoad1.Visible = false;
                panelLoad.Visible = false;
                // With the check on again, a later access to a control from another thread throws.
                Control.CheckForIllegalCrossThreadCalls = true;
            }
            catch
            {
            }
        }
        #endregion

        #region "Updating PaymentReceived and flag"
        /// <summary>
        /// Sends each payment row in the device's file to QuickBooks as its own ReceivePaymentAdd
        /// request, in its own session. Rows whose response is not an Error are counted in
        /// m_CustomerPaymentValue. If no response is an Error, both copies of the file are deleted.
        /// If any is, the file goes back to the device holding only the rows that were not posted.
        /// </summary>
        private void ReceivePayment()
        {
        string txFilepath = Application.StartupPath + "\\RewardsPDA_PaymentDetails.xml";
            bool copied = false;
            try
            {
                rapi.CopyFileFromDevice(txFilepath, @"\RewardsPDA_PaymentDetails.xml", true);
                // Set only once the copy has succeeded; the final catch reads it to decide whether
                // to log and warn.
                copied = true;
                DataSet dsdata = new DataSet();
                dsdata.ReadXml(txFilepath);
                string Result = string.Empty;
                // Rows that QuickBooks accepted; they are removed before the file is written back
                // to the device.
                System.Collections.Generic.List<DataRow> posted = new System.Collections.Generic.List<DataRow>();
                if (dsdata.Tables[0].Rows.Count > 0)
                {
                    for (int icount = 0; icount < dsdata.Tables[0].Rows.Count; icount++)
                    {
                        // A new request document is built for each row, so a refused payment does
                        // not stop the rows after it.
                        XmlDocument doc = new XmlDocument();
                        doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
                        doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion +"\""));
                        XmlElement qbxml = doc.CreateElement("QBXML");
                        doc.AppendChild(qbxml);
                        XmlElement qbxmlMsgsRq = doc.CreateElement("QBXMLMsgsRq");
                        qbxml.AppendChild(qbxmlMsgsRq);
                        qbxmlMsgsRq.SetAttribute("onError", "stopOnError");
                        XmlElement ReceivePaymentAddRs = doc.CreateElement("ReceivePaymentAddRq");
                        qbxmlMsgsRq.AppendChild(ReceivePaymentAddRs);
                        // Every request carries the same fixed request ID. Responses are picked
                        // out by element path, not by this ID.
                        ReceivePaymentAddRs.SetAttribute("requestID", "72");
                        XmlElement ReceivePaymentAdd = doc.CreateElement("ReceivePaymentAdd");
                        ReceivePaymentAddRs.AppendChild(ReceivePaymentAdd);
                        // Elements are appended empty, in the order qbXML expects, and filled
                        // further down once their values are looked up. Their place in the request
                        // therefore does not depend on when the value becomes known.
                        XmlElement CustomerRef = doc.CreateElement("CustomerRef");
                        ReceivePaymentAdd.AppendChild(CustomerRef);
                        XmlElement ARAccountRef = null;
                        // Convert.ToBoolean accepts only true or false text, in any letter case.
                        // Anything else throws and ends the whole method through the final catch.
                        bool isautoapply = Convert.ToBoolean(dsdata.Tables[0].Rows[icount]["IsAutoApply"].ToString());
                        // With auto-apply, QuickBooks chooses the transactions to pay. The AR
                        // account and the applied transaction are sent only for a payment aimed at
                        // one transaction.
                        if (!isautoapply)
                        {
                            ARAccountRef = doc.CreateElement("ARAccountRef");
                            ReceivePaymentAdd.AppendChild(ARAccountRef);
                        }
                        XmlElement TxnDate = doc.CreateElement("TxnDate");
                        ReceivePaymentAdd.AppendChild(TxnDate);
                        XmlElement TotalAmount = doc.CreateElement("TotalAmount");
                        ReceivePaymentAdd.AppendChild(TotalAmount);
                        XmlElement PaymentMethodRef = doc.CreateElement("PaymentMethodRef");
                        ReceivePaymentAdd.AppendChild(PaymentMethodRef);
                        // Memo is sent only when the row has one.
                        if (dsdata.Tables[0].Rows[icount]["Memo"].ToString() != string.Empty)
                        {
                            XmlElement Memo = doc.CreateElement("Memo");
                            ReceivePaymentAdd.AppendChild(Memo);
                            Memo.InnerText = dsdata.Tables[0].Rows[icount]["Memo"].ToString();
                        }
                        if (isautoapply)
                        {
                            XmlElement IsAutoApply = doc.CreateElement("IsAutoApply");
                            ReceivePaymentAdd.AppendChild(IsAutoApply);
                            IsAutoApply.InnerText = "true";
                        }
                        XmlElement AppliedToTxnAdd = null;
                        XmlElement PaymentAmount = null;
                        if (!isautoapply)
                        {
                            // txnid starts as the device's AppliedToID. It is replaced by
                            // TransList.TransID when a row matches; with several matches, the last
                            // row read wins.
                            string txnid = string.Empty;
                            txnid = dsdata.Tables[0].Rows[icount]["AppliedToID"].ToString();
                            SqlConnection adminconnection = new SqlConnection(DataBasePath);
                            adminconnection.Open();
                            SqlCommand cmdadmin = new SqlCommand("SELECT TransID FROM TransList WHERE SalesOrInvoiceID=@SalesOrInvoiceID AND QBCustListID=@QBCustListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), adminconnection);
                            cmdadmin.Parameters.AddWithValue("@SalesOrInvoiceID", txnid);
                            cmdadmin.Parameters.AddWithValue("@QBCustListID", dsdata.Tables[0].Rows[icount]["QbCustRefID"].ToString());
                            SqlDataReader dread = cmdadmin.ExecuteReader();
                            while (dread.Read())
                            {
                                txnid = dread[0].ToString();
                            }
                            dread.Close();
                            cmdadmin.Dispose();
                            string txnID = string.Empty;
                            string AccFullName = string.Empty;
                            // The second lookup uses the same keys and fetches the QuickBooks
                            // TxnID and the AR account name. The last matching row wins, and no
                            // match leaves both empty.
                            cmdadmin = new SqlCommand("SELECT TxnID,ARAccountFullName FROM TransList WHERE SalesOrInvoiceID=@SalesOrInvoiceID AND QBCustListID=@QBCustListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), adminconnection);
                            cmdadmin.Parameters.AddWithValue("@SalesOrInvoiceID", dsdata.Tables[0].Rows[icount]["AppliedToID"].ToString());
                            cmdadmin.Parameters.AddWithValue("@QBCustListID", dsdata.Tables[0].Rows[icount]["QbCustRefID"].ToString());
                            SqlDataReader dread1 = cmdadmin.ExecuteReader();
                            while (dread1.Read())
                            {
                                txnID = dread1["TxnID"].ToString();
                                AccFullName = dread1["ARAccountFullName"].ToString();
                            }
                            dread1.Close();
                            cmdadmin.Dispose();
                            adminconnection.Close();
                          
                            AppliedToTxnAdd = doc.CreateElement("AppliedToTxnAdd");
                            ReceivePaymentAdd.AppendChild(AppliedToTxnAdd);
                            // When no account name is found, the default name is used.
                            // ARAccountRef therefore always gets a FullName, and the non-empty
                            // check further down always passes.
                            if (AccFullName == string.Empty)
                            {
                                AccFullName = "Accounts Receivable";
                            }
                            // Without a TxnID from TransList, AppliedToTxnAdd is sent with a
                            // PaymentAmount but no TxnID.
                            if (txnID != string.Empty)
                            {
                                XmlElement TxnID = doc.CreateElement("TxnID");
                                if (txnid != string.Empty)
                                {
                                    string txnvalue = string.Empty;
                                    txnvalue = txnid;
                                    // The useMacro attribute carries txnid. That is the TransID
                                    // from the first lookup or, when nothing matched, the device's
                                    // AppliedToID.
                                    TxnID.SetAttribute("useMacro", txnvalue);
                                }
                                AppliedToTxnAdd.AppendChild(TxnID);
                                TxnID.InnerText = txnID.Trim();
                            }
                            PaymentAmount = doc.CreateElement("PaymentAmount");
                            AppliedToTxnAdd.AppendChild(PaymentAmount);
                            if (AccFullName != string.Empty)
                            {
                                XmlElement FullName2 = doc.CreateElement("FullName");
                                ARAccountRef.AppendChild(FullName2);
                                FullName2.InnerText = AccFullName;
                            }
                        }
                        // Customer and payment-method names come from the local database by their
                        // QuickBooks list IDs. When no row matches, the FullName elements are sent
                        // empty.
                        string FullName = string.Empty;
                        string PaymentMethodRefFullName = string.Empty;
                        SqlConnection adminconnection1 = new SqlConnection(DataBasePath);
                        adminconnection1.Open();
                        SqlCommand cmdadmin1 = new SqlCommand("SELECT FullName FROM customer WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), adminconnection1);
                        cmdadmin1.Parameters.AddWithValue("@QBListID", dsdata.Tables[0].Rows[icount]["QbCustRefID"].ToString());
                        SqlDataReader dread2 = cmdadmin1.ExecuteReader();
                        while (dread2.Read())
                        {
                            FullName = dread2[0].ToString();
                        }
                        dread2.Close();
                        cmdadmin1.Dispose();
                        SqlCommand cmdadmin2 = new SqlCommand("SELECT Name FROM PaymentMethodList WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), adminconnection1);
                        cmdadmin2.Parameters.AddWithValue("@QBListID", dsdata.Tables[0].Rows[icount]["PaymentMethodRef"].ToString());
                        SqlDataReader dread3 = cmdadmin2.ExecuteReader();
                        while (dread3.Read())
                        {
                            PaymentMethodRefFullName = dread3[0].ToString();
                        }
                        dread3.Close();
                        cmdadmin2.Dispose();
                        adminconnection1.Close();
                        XmlElement FullName1 = doc.CreateElement("FullName");
                        CustomerRef.AppendChild(FullName1);
                        FullName1.InnerText = FullName;
                        XmlElement PaymentListID = doc.CreateElement("ListID");
                        // PaymentMethodRef is sent with both the ListID from the device and the
                        // FullName from the database.
                        PaymentMethodRef.AppendChild(PaymentListID);
                        PaymentListID.InnerText = dsdata.Tables[0].Rows[icount]["PaymentMethodRef"].ToString();
                        XmlElement FullName2PM = doc.CreateElement("FullName");
                        PaymentMethodRef.AppendChild(FullName2PM);
                        FullName2PM.InnerText = PaymentMethodRefFullName;
                        double Amount1 = 0;

                        // A non-empty Amount is parsed with the current culture, so the device
                        // must write it the way that culture reads numbers. Text that does not
                        // parse throws and ends the method.
                        if (dsdata.Tables[0].Rows[icount]["Amount"].ToString() != "")
                        {
                            Amount1 = Convert.ToDouble(dsdata.Tables[0].Rows[icount]["Amount"].ToString());
                        }
                        // qbXML takes the amount with a point and without an exponent, whatever the
                        // culture.
                        string amount = Amount1.ToString("0.###############", System.Globalization.CultureInfo.InvariantCulture);
                        // For a payment applied to one transaction, the same text goes into
                        // TotalAmount and into the AppliedToTxnAdd PaymentAmount. With auto-apply,
                        // only TotalAmount is set.
                        if (!isautoapply)
                        {
                            // The amount is padded to two decimals. For example, 12.5 gives
                            // "12.50", 7 gives "7.00", and 12.345 stays "12.345". An empty Amount
                            // becomes 0, giving "0.00".
                            if (amount.Contains("."))
                            {
                                string[] value = amount.Split('.');
                                if (value[1].Length == 1)
                                {
                                    TotalAmount.InnerText = amount + "0";
                                    PaymentAmount.InnerText = amount + "0";
                                }
                                else
                                {
                                    TotalAmount.InnerText = amount;
                                    PaymentAmount.InnerText = amount;
                                }
                            }
                            else
                            {
                                TotalAmount.InnerText = amount + ".00";
                                PaymentAmount.InnerText = amount + ".00";
                            }
                        }
                        else
                        {
                            // Same two-decimal padding as above, applied to TotalAmount alone.
                            if (amount.Contains("."))
                            {
                                string[] value = amount.Split('.');
                                if (value[1].Length == 1)
                                {
                                    TotalAmount.InnerText = amount + "0";
                                }
                                else
                                {
                                    TotalAmount.InnerText = amount;
                                }
                            }
                            else
                            {
                                TotalAmount.InnerText = amount + ".00";
                            }
                        }
                        // The date is parsed with the current culture and written in the
                        // year-month-day form that qbXML takes.
                        DateTime dtpaydate = Convert.ToDateTime(dsdata.Tables[0].Rows[icount]["TxnDate"].ToString());
                        TxnDate.InnerText = dtpaydate.ToString("yyyy-MM-dd");
                        string str3 = doc.OuterXml;
                        // Every row's request overwrites the same file, so only the last row's
                        // request remains there afterwards. The response file below behaves the
                        // same way.
                        doc.Save(Application.StartupPath + "\\ReceivePaymentQBRequest.xml");
                        string response = null;
                        string ticket = null;
                        try
                        {
                            RequestProcessor2 mRequestProcessor = CommonUtilities.GetInstance().QBRequestProcessor;
                            try
                            {
                                mRequestProcessor.EndSession(CommonUtilities.GetInstance().QBSessionTicket); //irrespective of whether there is session to end, call endsession
                            }
                            catch
                            {
                            }
                            // The empty file name with qbFileOpenDoNotCare opens a session on the
                            // company file QuickBooks already has open, in either mode. The ticket
                            // is also kept in CommonUtilities. The session begun for the last row
                            // stays open until a later EndSession.
                            ticket = CommonUtilities.GetInstance().QBSessionTicket = mRequestProcessor.BeginSession("", QBFileMode.qbFileOpenDoNotCare);
                            response = mRequestProcessor.ProcessRequest(ticket, str3);
                                XmlDocument responseDoc = new XmlDocument();
                                responseDoc.LoadXml(response);
                                responseDoc.Save(Application.StartupPath + "\\ReceivePaymentQBResponse.xml");
                            // Only ReceivePaymentAdd responses are read. A row whose response has
                            // none is counted neither as posted nor as failed.
                            XmlNodeList responseList = responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/ReceivePaymentAddRs");                       
                            foreach (XmlNode responseNode in responseList)
                            {
                                string statusSeverity = responseNode.Attributes["statusSeverity"].Value;
                                // Only Error marks a failure; Info and Warn both count the payment
                                // as posted. Result is used only as an empty or non-empty flag.
                                if (statusSeverity == "Error")
                                {
                                    Result += statusSeverity;
                                    CommonUtilities.GetInstance().InsertErrorLog(responseNode.Attributes["statusMessage"].Value);
                                }
                                else
                                {
                                    m_CustomerPaymentValue++;
                                    posted.Add(dsdata.Tables[0].Rows[icount]);
                                }
                            }
                        }
                        catch (COMException)
                        {
                            // A COM failure ends the whole method through the catch at its end,
                            // which logs and warns. Later rows are not sent, and neither the local
                            // nor the device copy of the file is deleted.
                            throw;
                        }
                       
                    }
            }
                // Result stays empty when no response was an Error, including when the file had no
                // rows.
                if (Result == string.Empty)
                {
                }
                else
                {
                    MessageBox.Show("Payment could not added to QuickBooks.Please try again.Please check the error logs.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    // The refused payments stay on the device for the next run; the posted ones
                    // are taken out of its file, so they are not sent twice.
                    foreach (DataRow row in posted)
                        dsdata.Tables[0].Rows.Remove(row);
                    // The reduced table overwrites the local copy. That copy is then pushed over
                    // the device file and deleted below.
                    dsdata.WriteXml(txFilepath);
                    rapi.CopyFileToDevice(txFilepath, @"\RewardsPDA_PaymentDetails.xml", true);
                }
                try
                {
                    // A failure to delete the local copy is ignored.
                    File.Delete(txFilepath);
                }
                catch
                {
                }
                // The device file is deleted only when nothing failed, so a successful run does
                // not send its payments again.
                if (Result == string.Empty)
                    rapi.DeleteDeviceFile(@"\RewardsPDA_PaymentDetails.xml");
            }
            catch (Exception ex)
            {
                // A device without the file has no payments to send; any other failure is logged
                // and warned.
                if (copied)
                {
                    CommonUtilities.GetInstance().InsertErrorLog(ex.Message);
                    MessageBox.Show("Payment could not added to QuickBooks.Please try again.Please check the error logs.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }
        #endregion

        #region "Event - btnViewLogs_Click : used in viewing logs"
        /// <summary>
        /// Shows the log panel before loading, so the panel is visible even if the query fails.
        /// Rows come from ConnectionErroLog, narrowed by the company criteria string and ordered
        /// newest first.
        /// </summary>
        private void btnViewlogs_Click(object sender, EventArgs e)
        {
            // A disabled connect button means a connection attempt is still running, so the click
            // is ignored.
            if (btnConnect.Enabled == false)//Check if in connecting state
                return;

            if (CommonUtilities.GetAppSettingValue("DatabaseServer") == string.Empty)
            {
                MessageBox.Show("Please set Database settings before using this application.\n Go To Admin => Database", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
			DataBasePath = CommonUtilities.GetInstance().ConnectionString;
            pnlViewLogs.BringToFront();
            pnlViewLogs.Show();
            try
            {
                SqlConnection clientsqlcon = new SqlConnection(DataBasePath);
                clientsqlcon.Open();
                SqlDataAdapter Dataadap = new SqlDataAdapter("Select * from ConnectionErroLog where " + CommonUtilities.GetInstance().GetCompanyIDCriteria() + " order by TimeOfError Desc", clientsqlcon);
                DataTable dt = new DataTable();
                Dataadap.Fill(dt);
                // With AutoGenerateColumns off, the grid shows only the columns it already has,
                // bound to table columns by their data property names.
                gvViewLoges.AutoGenerateColumns = false;
                gvViewLoges.DataSource = dt;
                clientsqlcon.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }
        #endregion

        #region "UpdateQBLists_Click : Updates the lists"
        /// <summary>
        /// Refreshes the local lists from QuickBooks. It needs the database setting and a connected
        /// company file, then records the time of the update in the last-update file.
        /// </summary>
        private void btnUpdateQBLists_Click(object sender, EventArgs e)
        {
            if (btnConnect.Enabled == false)//Check if in connecting state
                return;
            if (CommonUtilities.GetAppSettingValue("DatabaseServer") == string.Empty)
            {
                MessageBox.Show("Please set Database settings before using this application.\n Go To Admin => Database", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            if (CommonUtilities.GetInstance().QBFileName == string.Empty)//Check if the Quickbooks connection is successful
            {
                MessageBox.Show("Please connect Quickbooks company file.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
			DataBasePath = CommonUtilities.GetInstance().ConnectionString;
            gbCopytoDevice.Hide();
            try
            {
                this.Cursor = Cursors.WaitCursor;
                LastDate = ReadingDate();
                pictureBoxLoad1.Visible = true;
                panelLoad.Visible = true;
                // Each query runs in turn. An exception in one stops the rest and leaves the last
                // update file unchanged.
                // Customer types come first: CustomerQuery looks a customer's type up in them to
                // give Rewards members their membership dates.
               CustomerTypeQuery();
                CustomerQuery();
                ItemQuery();
                Invoice();
                classQuery();
                TermsQuery();
                SalesRep();
                SalesReceipt();
                PaymentMethodQuery();
                #region "Update last update time in the file"
                   // The file is rewritten only after every query has succeeded. It holds the
                   // short time and the long date joined by a comma, each taken from its own read
                   // of the clock.
                   string fileName = GetLastUpdateFilePath();
                    StreamWriter writeFile = new StreamWriter(fileName);
                    DateTime dtTime = DateTime.Now;
                    DateTime dtDate = DateTime.Now;
                    writeFile.Write(dtDate.ToShortTimeString() + ',' + dtTime.ToLongDateString());
                    writeFile.Close();
                    #endregion
                    // ReadingDate is called again after the file is rewritten. Its return value is
                    // not kept, so LastDate still holds the value read before this update.
                    ReadingDate();
                    MessageBox.Show("Data saved successfully.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    pictureBoxLoad1.Visible = false;
                    panelLoad.Visible = false;
            }
            catch (Exception ex)
            {
                // The cursor is reset here because the return skips the reset at the end of the
                // method.
                this.Cursor = Cursors.Default;
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                pictureBoxLoad1.Visible = false;
                panelLoad.Visible = false;
                return;
            }

            this.Cursor = Cursors.Default;
        }
        #endregion
	
        /// <summary>
        /// Writes the inverse of column 11's value to the item's IsHandheld in the database as soon
        /// as a cell in the current row goes dirty, before the edit is committed. At that moment
        /// the cell's Value still holds the old state, which is why the parameter is negated. For
        /// example, unchecking a box that showed True stores false. Column 1 holds the item's
        /// QuickBooks list ID.
        /// </summary>
        private void dgvitem_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dgvitem.RowCount != 0 && dgvitem.IsCurrentCellDirty == true)
            {
                SqlConnection dbConnection = new SqlConnection(DataBasePath);
                try
                {
                    ItemQBid = dgvitem.CurrentRow.Cells[1].Value.ToString();
                    bool IsHandheld = false;
                    // An empty value counts as false, so the update stores true. A null Value
                    // makes ToString throw, and the catch shows the message.
                    if (!string.IsNullOrEmpty(dgvitem.CurrentRow.Cells[11].Value.ToString()))
                        IsHandheld = Convert.ToBoolean(dgvitem.CurrentRow.Cells[11].Value);
                    string sqlstr = "update dbo.Item set Item.IsHandheld=@IsHandheld where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();

                    dbConnection.Open();
                    SqlCommand dbCommand = new SqlCommand(sqlstr, dbConnection);
                    dbCommand.Parameters.AddWithValue("@IsHandheld", !IsHandheld);
                    dbCommand.Parameters.AddWithValue("@QBListID", ItemQBid);
                    // The field is cleared after the parameter has taken its value, so the update
                    // still uses the list ID.
                    ItemQBid = "";
                    int rowsAffected = dbCommand.ExecuteNonQuery();
                    // No message is shown when no item row matched.
                    if (rowsAffected > 0)
                        MessageBox.Show("Item Updated Successfully.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                finally
                {
                    // Close runs even if Open failed; closing a connection that never opened does
                    // nothing.
                    dbConnection.Close();
                }
            }
        }
    }

}
