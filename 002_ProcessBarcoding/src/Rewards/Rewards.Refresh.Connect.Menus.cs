/*
 * Handles the main form's menu, button and link events. The Refresh button builds a SQL query over
 * the customer table from the search box, the date picker and the search-by and customer-type
 * combos. It runs that query, adds each customer's summed points from PointsRegister and binds the
 * rows to the customer grid. Connect hands the QuickBooks connection to a QuickBooksConnector on a
 * thread-pool worker with ProcessReady as its callback, and form closing ends any open QuickBooks
 * session held in the CommonUtilities singleton. Other handlers show the about panel, license
 * details from clsProtectCS and modal dialogs, or open help pages in a browser.
 */
#region Imports

using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Interop.QBXMLRP2;
using LordaVex;
using Microsoft.Win32;

#endregion

namespace Rewards
{
    public partial class Rewards : System.Windows.Forms.Form
    {

        delegate void delegateCustomerPanleShow();

        /// <summary>
        /// Builds one of two query shapes. The filtered "Select *" form is used when there is
        /// search text, a date, or the search-by choice is "active rewards". Otherwise a
        /// four-column form is used. The query is then run, the points sums are added, and the
        /// result is bound to gvCustomerName.
        /// </summary>
        void btnRefresh_Click(object sender, EventArgs e)
        {
            // The base query is limited to the current company and ends in "and ", so every branch
            // below must append at least one condition.
            string str = "Select * From customer where " + CommonUtilities.GetInstance().GetCompanyIDCriteria() + " and ";
            #region To build query for search
            // "active rewards" needs no typed input because it compares against today's date, so
            // it also takes the filtered path.
            if ((txtSearch.Text != "") || (dtSerch.Text != "") || (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "active rewards"))
            {
                if (btnRefresh.Text == "Refresh" && btnRefresh.Width == 80)
                {

                    // Shows on the Refresh button that the list is updating
                    btnRefresh.Text = "Processing...";
                    btnRefresh.Width = 120;
                }
                else
                {
                    btnRefresh.Text = "Refresh";
                    btnRefresh.Width = 80;
                }

                string strCusType = "";
                // A customer type of "none" means no type filter. Any other type has single quotes
                // doubled so it fits inside a SQL literal, e.g. O'Neil becomes O''Neil.
                if (cbCustomerType.SelectedItem.ToString().Trim().ToLower() == "none")
                {
                    strCusType = "";
                }
                else
                {
                    strCusType = cbCustomerType.SelectedItem.ToString().Replace("'", "''");
                }
                // The search text gets the same quote doubling before it is placed inside the LIKE
                // patterns below.
                string strSearch = txtSearch.Text.Replace("'", "''");
                if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "first name")
                {
                    // The pattern is the search text plus a trailing %, so it is a prefix match:
                    // "Sm" matches "Smith". Concatenating the bool true writes the text True, so
                    // every branch compares IsActive with 'True'.
                    if (strCusType == "")
                        str += " FirstName like '" + strSearch + "%' and IsActive ='" + true + "' ";
                    else
                        str += " FirstName like '" + strSearch + "%' and CutomerType ='" + strCusType + "'and IsActive ='" + true + "' ";

                }
                else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "none")
                {
                    if (strCusType == "")
                        str += " IsActive ='" + true + "' ";
                    else
                        str += " CutomerType ='" + strCusType + "'and IsActive ='" + true + "' ";
                }
                else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "last name")
                {
                    if (strCusType == "")
                        str += " LastName like '" + strSearch + "%'and  IsActive ='" + true + "' ";
                    else
                        str += " LastName like '" + strSearch + "%'and CutomerType ='" + strCusType + "'and IsActive ='" + true + "' ";
                }
                else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "fullname")
                {
                    if (strCusType == "")
                        str += " FullName like '" + strSearch + "%'and IsActive ='" + true + "' ";
                    else
                        str += " FullName like '" + strSearch + "%'and CutomerType ='" + strCusType + "'and IsActive ='" + true + "' ";
                }
                else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "name")
                {
                    if (strCusType == "")
                        str += " Name like '" + strSearch + "%' and IsActive ='" + true + "' ";
                    else
                        str += " Name like '" + strSearch + "%'and CutomerType ='" + strCusType + "'and IsActive ='" + true + "' ";
                }
                else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "rewards program number")
                {
                    if (strCusType == "")
                        str += " AccountNumber like '" + strSearch + "%'and IsActive ='" + true + "' ";
                    else
                        str += " AccountNumber like '" + strSearch + "%'and CutomerType ='" + strCusType + "'and IsActive ='" + true + "' ";
                }
                else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "date of expiry")
                {
                    DateTime dRefix = dtSerch.Value;
                    lblhidedate.Text = dtSerch.Text;
                    if (strCusType == "")
                        str += " RCExpiryDate='" + dRefix.ToString("MM/dd/yyyy") + "' and IsActive ='" + true + "' ";
                    else
                        str += " RCExpiryDate='" + dRefix.ToString("MM/dd/yyyy") + "'and CutomerType ='" + strCusType + "'and IsActive ='" + true + "' ";
                    dtSerch.Text = "";

                }

                else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "active rewards")
                {
                    // Active rewards means an expiry date on or after today's date, taken from the
                    // local clock.
                    DateTime dRefix = System.DateTime.Now;
                    if (strCusType == "")
                        str += " RCExpiryDate >='" + dRefix.ToString("MM/dd/yyyy") + "' and IsActive ='" + true + "'";
                    else
                        str += " RCExpiryDate >='" + dRefix.ToString("MM/dd/yyyy") + "'and CutomerType ='" + strCusType + "'and IsActive ='" + true + "'";

                    dtSerch.Text = "";

                }
                else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "modified from")
                {
                    // Matches customers modified on or after the picked day. As in the expiry
                    // branch, the shown date is kept in lblhidedate before the picker is cleared.
                    DateTime dRefix = dtSerch.Value;
                    lblhidedate.Text = dtSerch.Text;
                    if (strCusType == "")
                        str += " DateModified >='" + dRefix.ToString("MM/dd/yyyy") + "' and IsActive ='" + true + "'";
                    else
                        str += " DateModified >='" + dRefix.ToString("MM/dd/yyyy") + "'and CutomerType ='" + strCusType + "'and IsActive ='" + true + "'";
                    dtSerch.Text = "";

                }
                else if (cbSerchleast.SelectedItem.ToString().Trim().ToLower() == "outstanding balance")
                {
                    //Added for validation
                    if (!System.Text.RegularExpressions.Regex.IsMatch(txtSearch.Text, @"(?!^0*$)(?!^0*\.0*$)^\d{1,10}(\.\d{1,3})?$"))
                    {
                        // Reached when the text is not 1 to 10 digits with an optional 1 to 3
                        // digit fraction, or when it is all zeros. For example, 12.5 passes, while
                        // 12.5678, abc, 0 and 0.00 fail.
                        MessageBox.Show("Outstanding Balance should be valid number.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtSearch.Focus();
                        return;
                    }
                    if (txtSearch.Text == "0")
                    {
                        MessageBox.Show("Outstanding Balance should be greater than zero.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        txtSearch.Focus();
                        return;
                    }

                    // Selects customers whose PointsValue rows, summed per CustomerRefListID,
                    // reach at least the entered amount. For example, with 100 entered, a customer
                    // with rows 60 and 50 (sum 110) matches. The amount goes in unquoted as a
                    // number, and CompanyID is also compared with MidiQBFileID, on top of the base
                    // company criteria.
                    if (strCusType == "")
                        str += " QBListID IN (SELECT CustomerRefListID FROM PointsRegister "
                                             + " GROUP BY CustomerRefListID HAVING SUM(PointsValue) >= "
                                             + txtSearch.Text
                                             + " ) AND "
                                             + " IsActive ='" + true + "' and CompanyID =" + CommonUtilities.GetInstance().MidiQBFileID;
                    else
                        str += " QBListID IN (SELECT CustomerRefListID FROM PointsRegister "
                                            + " GROUP BY CustomerRefListID HAVING SUM(PointsValue) >= "
                                            + txtSearch.Text
                                            + " ) AND "
                                            + "CutomerType ='" + strCusType + "'and IsActive ='" + true +
                                            "' and CompanyID =" + CommonUtilities.GetInstance().MidiQBFileID;
                }

            }
            else
            {
                // No search input: the button look is toggled the same way as above, and the query
                // is rebuilt from scratch.
                if (btnRefresh.Text == "Refresh" && btnRefresh.Width == 80)
                {
                    btnRefresh.Text = "Processing...";
                    btnRefresh.Width = 120;
                }
                else
                {
                    btnRefresh.Text = "Refresh";
                    btnRefresh.Width = 80;
                }
                // Replaces the whole query with just QBListID, Name, Balance and IsHandheld. The
                // grid's designer columns must bind to these names.
                str = "select c.QBListID,c.Name,c.Balance,c.IsHandheld from customer c where " + CommonUtilities.GetInstance().GetCompanyIDCriteria() + " and ";
                if (cbCustomerType.Text != "None")
                    str += "CutomerType = '" + cbCustomerType.Text.Replace("'", "''") + "'and IsActive='" + true + "'";
                else
                    str += "IsActive='" + true + "'";
            }
            #endregion

            #region Actual DB connetion code Display the resultant grid
            try
            {
                btnRefresh.Text = "Processing...";
                btnRefresh.Width = 120;
                // Shows on the Refresh button that the list is updating
                SqlConnection cnn1 = new SqlConnection(DataBasePath);
                cnn1.Open();
                SqlDataAdapter myCommand = new SqlDataAdapter(str, cnn1);
                // Saves the executed query before the per-row loop below reuses str for the
                // balance queries.
                GlobalQuery = str;
                DataSet Dset = new DataSet();
                myCommand.Fill(Dset);
                myCommand.Dispose();


                // flag stays false unless rows were bound, which gates the single-customer detail
                // view further down.
                flag = false;
                if (Dset.Tables[0].Rows.Count != 0)
                {
                    SqlDataAdapter balanceAdapter = null;
                    // With auto-generation off, only the grid's own columns appear, matched by
                    // data property name, so the added ModifiedBalance column needs a grid column
                    // to be shown.
                    gvCustomerName.AutoGenerateColumns = false;
                    Dset.Tables[0].Columns.Add("ModifiedBalance", typeof(string));
                    // Runs one extra query per customer on the same open connection, so 50
                    // customers cost 51 queries. A SUM with no GROUP BY always returns one row, so
                    // Rows[0] exists. With no matching points it holds DBNull, which ToString
                    // turns into an empty string.
                    for (int l = 0; l < Dset.Tables[0].Rows.Count; l++)
                    {
                        str = "Select Sum(PointsValue) from PointsRegister where CustomerRefListID='" + Dset.Tables[0].Rows[l]["QBListID"].ToString().Replace("'", "''") + "'  and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                        balanceAdapter = new SqlDataAdapter(str, cnn1);
                        DataTable dt = new DataTable();
                        balanceAdapter.Fill(dt);
                        Dset.Tables[0].Rows[l]["ModifiedBalance"] = dt.Rows[0][0].ToString();

                    }
                    // Binding happens after the loop so the grid receives the completed
                    // ModifiedBalance values.
                    gvCustomerName.DataSource = Dset.Tables[0];
                    // Selecting the first row makes SelectedRows non-empty for the single-customer
                    // case below.
                    gvCustomerName.Rows[0].Selected = true;
                    flag = true;
                }
                else
                {
                    // The message names the customer type even when the empty result came from the
                    // search text or date filter.
                    MessageBox.Show("There are no customers for this '" + cbCustomerType.Text + "' Type", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }


                // Shows the customer in the edit screen if only one customer is displayed.
                if (Dset.Tables[0].Rows.Count == 1)
                {
                    // With exactly one bound customer, the first cell of the selected row becomes
                    // CustomerName, and bind_Daetails loads that customer's details.
                    if (flag)
                    {
                        DataGridViewSelectedRowCollection BalSelectedRows = gvCustomerName.SelectedRows;

                        if (gvCustomerName.RowCount >= 1)
                        {
                            CustomerName = BalSelectedRows[0].Cells[0].Value.ToString();
                            bind_Daetails();
                        }
                    }
                }

                cnn1.Close();
                btnRefresh.Text = "Refresh";
                btnRefresh.Width = 80;
                // Restores the refresh button after all the matching customers are displayed.
            }
            catch (Exception err)
            {
                // Records that an error happened in CatchError, then shows the exception text.
                CatchError = "1";
                MessageBox.Show(err.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            #endregion
        }



        void Rewards_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Ends the message loop for the whole application, which also raises Rewards_FormClosing
        /// so the QuickBooks session is closed.
        /// </summary>
        void exitToolExit_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// Lets through only backspace, digits and the dot. Setting Handled to true drops any other
        /// key before it reaches the box.
        /// </summary>
        private void txtDirectDebit_KeyPress(object sender, KeyPressEventArgs e)
        {
            string allowableChars = "\b0123456789.";
            if (allowableChars.Contains(e.KeyChar.ToString()))
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Same key filter as txtDirectDebit_KeyPress.
        /// </summary>
        private void txtCreditCard_KeyPress(object sender, KeyPressEventArgs e)
        {
            string allowableChars = "\b0123456789.";
            if (allowableChars.Contains(e.KeyChar.ToString()))
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// Same key filter as txtDirectDebit_KeyPress.
        /// </summary>
        private void txtAmexDinner_KeyPress(object sender, KeyPressEventArgs e)
        {
            string allowableChars = "\b0123456789.";
            if (allowableChars.Contains(e.KeyChar.ToString()))
                e.Handled = false;
            else
                e.Handled = true;
        }

        /// <summary>
        /// The transaction-type group stays enabled while either order checkbox is checked.
        /// Checking one resets the choice to All, and unchecking one disables the group only if the
        /// sales order box is also unchecked.
        /// </summary>
        private void chkPurchaseOrder_CheckedChanged(object sender, EventArgs e)
        {
            if (chkPurchaseOrder.Checked)
            {
                groupBoxTransType.Enabled = true;
                rdoTranAll.Checked = true;
            }
            else
            {
                if (!chkSalesOrder.Checked)
                    groupBoxTransType.Enabled = false;
            }
        }

        /// <summary>
        /// Mirror of chkPurchaseOrder_CheckedChanged, so that both handlers together keep the group
        /// enabled while at least one box is checked.
        /// </summary>
        private void chkSalesOrder_CheckedChanged(object sender, EventArgs e)
        {
            if (chkSalesOrder.Checked)
            {
                groupBoxTransType.Enabled = true;
                rdoTranAll.Checked = true;
            }
            else
            {
                if (!chkPurchaseOrder.Checked)
                    groupBoxTransType.Enabled = false;
            }
        }

        private void Rewards_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A non-empty ticket means a QuickBooks session is open. The session is ended before
            // the connection is closed, and any error is ignored so the form still closes.
            if (!string.IsNullOrEmpty(CommonUtilities.GetInstance().QBSessionTicket))
            {
                    try
                    {
                        CommonUtilities.GetInstance().QBRequestProcessor.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                        CommonUtilities.GetInstance().QBRequestProcessor.CloseConnection();
                    }
                    catch { 
                    }
            }
            // Closing is never blocked here.
            e.Cancel = false;
        }

        private void gvViewLoges_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
            }
            catch
            {
            }
        }

        private void gvViewLoges_ColumnHeaderMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
            }
            catch
            {
            }
        }

        private void aboutLordaVexToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!btnConnect.Enabled)
                return;

            int major = Assembly.GetExecutingAssembly().GetName().Version.Major;
            int minor = Assembly.GetExecutingAssembly().GetName().Version.Minor;
            int revision = Assembly.GetExecutingAssembly().GetName().Version.Revision;
            string BuiltNumber = major.ToString() + "." + minor.ToString() + "." + revision.ToString();
            labelBuildNumbervalue.Text = BuiltNumber;
            labelProductNameValue.Text = "LordaVex 2.0";
            // Shows pnlmain, hides or disables the customer, item and sync panels, and brings the
            // about panel to the front.
            pnlmain.Visible = true;
            pnlCustomer.Enabled = false;
            pnlItem.Enabled = false;
            pnlItem.Visible = false;
            pnlQbsync.Visible = false;
            panelAbout.Visible = true;
            panelAbout.BringToFront();
        }

        private void DatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (!btnConnect.Enabled)
                return;
            // Same in-progress guard, then shows the shared DatabaseSettings instance modally.
            LordaVex.DatabaseSettings.GetInstance().ShowDialog();
        }


        private void btnConnect_Click(object sender, EventArgs e)
        {
            // The button's text decides the action: "Disconnect" tears the connection down, any
            // other text starts connecting.
            if (((Button)sender).Text == "Disconnect")
            {
                try
                {
                    CommonUtilities.GetInstance().QBRequestProcessor.CloseConnection();
                }
                catch { }
                ((Button)sender).Text = "Connect";
                textBoxQBFileName.Text = "Not Connected to QuickBooks";
                CommonUtilities.QuickBooksDatabaseFileName = string.Empty;
                CommonUtilities.GetInstance().QBFileName = string.Empty;
                // The button is disabled only while the confirmation box is open.
                btnConnect.Enabled = false;
                MessageBox.Show("QuickBooks company file disconnected successfully.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                btnConnect.Enabled = true;
            }
            else
            {
                // The button stays disabled and the loading panel stays visible after this method
                // returns. The work continues on a pool thread, and ProcessReady is handed to the
                // connector as its ready callback.
                btnConnect.Enabled = false;
                this.Cursor = Cursors.WaitCursor;
                pictureBoxLoad1.Visible = true;
                panelLoad.Visible = true;
                proc = new QuickBooksConnector(new EventHandler(ProcessReady));
                ThreadPool.QueueUserWorkItem(new WaitCallback(proc.ConnectAndRaiseReady));
                // Turns off the WinForms cross-thread access check for every control in the
                // process.
                Control.CheckForIllegalCrossThreadCalls = false;

                // The cursor is restored as soon as the work is queued, not when the connection
                // finishes.
                this.Cursor = Cursors.Default;
            }
        }

       

        /// <summary>
        /// Event data that pairs a target control with the text meant for it.
        /// </summary>
        class TextArgs : EventArgs
        {
            public Control Target;
            public string Text;

            public TextArgs(Control target, string text)
            {
                Target = target;
                Text = text;
            }
        }

        private void buttonLicenseInfo_Click(object sender, EventArgs e)
        {
            // A return value of 1 from the protection library means activated, and the same
            // convention is used for online activation below.
            bool IsActivated = (clsProtectCS.LPIsActivated() == 1);
            if (IsActivated)
            {
                bool online = (clsProtectCS.IsOnlineActivatedLP() == 1); // checks if the program is activated online
                if (online)
                {
                    string InfoMsg = string.Empty;
                    #region If Online
                    // The StringBuilders are 255-character buffers that the license library fills
                    // in.
                    StringBuilder ProductID, Name, Version;

                    ProductID = new StringBuilder(255);
                    Name = new StringBuilder(255);
                    Version = new StringBuilder(255);

                    // -1 is kept as the value for "limit not used" whenever the library leaves a
                    // field unchanged.
                    int TimeDuration = -1;
                    int RunCount = -1;
                    int RunCountsLeft = -1;
                    int Hours = -1;
                    int UsageHoursLeft = -1;

                    clsProtectCS.GetLicenseProductInfoLP(ProductID, Name, Version, ref TimeDuration, ref RunCount, ref RunCountsLeft, ref Hours, ref UsageHoursLeft);

                    // A positive TimeDuration is reported as days remaining, and zero or less as
                    // expired. Appending a StringBuilder adds the text it holds.
                    if (TimeDuration > 0)
                    {
                        InfoMsg = InfoMsg + ProductID + ". You have " + TimeDuration.ToString() + " days.\n";
                    }
                    else
                        InfoMsg = InfoMsg + ProductID + ". Saas license time Expired.\n";
                    if (RunCount != -1)
                    {
                        InfoMsg = InfoMsg + " Allowed application runs is: " + RunCount.ToString() + ". You have launch application: " + RunCountsLeft.ToString() + " times.\n";
                    }
                    else
                        InfoMsg = InfoMsg + " Runs count limit is not used.\n";
                    if (Hours != -1)
                    {
                        InfoMsg = InfoMsg + " Allowed application hours to run: " + Hours.ToString() + ". Application used : " + UsageHoursLeft.ToString() + " minutes.\n";
                    }
                    else
                        InfoMsg = InfoMsg + " Time limit is not used.\n";
                    StringBuilder Module, ModuleName;

                    Module = new StringBuilder(255);
                    ModuleName = new StringBuilder(255);
                    // Each call fills the buffers and counters with the next module's data and
                    // returns false when none remain. The Version buffer and the counters are
                    // reused from the product read.
                    while (clsProtectCS.GetLicenseModuleInfoLP(Module, ModuleName, Version, ref TimeDuration, ref RunCount, ref RunCountsLeft, ref Hours, ref UsageHoursLeft))
                    {
                        InfoMsg = InfoMsg + "\n";
                        if (TimeDuration > 0)
                        {
                            InfoMsg = InfoMsg + Module + ". You have " + TimeDuration.ToString() + " days.\n";

                        }
                        else
                            InfoMsg = InfoMsg + Module + ". Saas license time Expired.\n";
                        if (RunCount != -1)
                        {
                            InfoMsg = InfoMsg + " Allowed application runs is: " + RunCount.ToString() + ". You have launch application: " + RunCountsLeft.ToString() + " times\n";
                        }
                        else
                            InfoMsg = InfoMsg + " Runs count limit is not used.\n";
                        if (Hours != -1)
                        {
                            InfoMsg = InfoMsg + " Allowed module hours to run: " + Hours.ToString() + ". Application used : " + UsageHoursLeft.ToString() + " minutes.\n";
                        }
                        else
                            InfoMsg = InfoMsg + " Time limit is not used.\n";
                    }

                    if (InfoMsg == "")
                    {
                        InfoMsg = "The package does not contains SAAS information.";
                    }

                    MessageBox.Show(InfoMsg, "LordaVex", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    #endregion // If Online
                }
                else
                {
                    // Activated but not online is reported as phone activation.
                    MessageBox.Show("Application activated by phone.", "LordaVex", MessageBoxButtons.OK, MessageBoxIcon.Information);// displays message as Application is acivated by phone
                }
            }
            else
            {
                MessageBox.Show("Application not activated.", "LordaVex", MessageBoxButtons.OK, MessageBoxIcon.Information);// displays message as Application is not activated
            }

        }
        /// <summary>
        /// Opens the product page by starting explorer with the address. Any failure to start it is
        /// ignored.
        /// </summary>
        private void linkLabelBuy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("explorer", "http://www.vendor-site.example/products/QuickBooks-mobile.aspx");
            }
            catch
            {
            }
        }

       
        /// <summary>
        /// Opens the support page the same way, ignoring failures.
        /// </summary>
        private void linkLabelSupport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("explorer", "http://www.vendor-site.example/support/Main/Default.aspx");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the company page the same way, ignoring failures.
        /// </summary>
        private void linkLabelZed_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("explorer", "http://www.vendor-site.example/company.aspx");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Requires both an idle Connect button and a connection. The connection is detected by
        /// comparing the file-name box with the text set on disconnect. Exceptions from the dialog
        /// are swallowed.
        /// </summary>
        private void invoicesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                    if (!btnConnect.Enabled)
                        return;
                    if (textBoxQBFileName.Text == "Not Connected to QuickBooks")
                    {
                        System.Windows.Forms.MessageBox.Show("Please Connect to QuickBooks.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    Invoices.GetInstance().ShowDialog();

            }
            catch (Exception )
            {
               
            }
        }

        /// <summary>
        /// Passes "install" to Program.InstallBarcodeReader.
        /// </summary>
        private void installBarcodeReaderToolStripMenuItem_Click(object sender, EventArgs e)
        {
           Program.InstallBarcodeReader("install");
            
        }

        /// <summary>
        /// Passes "uninstall" to the same routine used for installing.
        /// </summary>
        private void removeBarcodeReaderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Program.InstallBarcodeReader("uninstall");
        }

        /// <summary>
        /// The help-page links below all start explorer with their address and ignore any failure.
        /// </summary>
        private void linkLblQBConnect_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("explorer", "http://www.vendor-site.example/support/KB/a131/how-to-connect-midi-to-quickbooks.aspx");
            }
            catch
            {
            }
        }

        private void linLblInstallScanner_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("explorer", "http://www.vendor-site.example/support/KB/a132/how-to-install-the-midi-barcode-scanner-applet.aspx");
            }
            catch
            {
            }
        }

        private void linklblHandheld_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("explorer", "http://www.vendor-site.example/support/KB/a133/how-to-sync-handheld-with-midi.aspx");
            }
            catch
            {
            }
        }
    }
}
