/*
 * Moves data between the desktop SQL database, QuickBooks and a connected handheld, and drives the
 * related panels and item grid on the Rewards form. Copy-to-device writes active handheld
 * customers, their points balances and several lookup lists into one XML file, adds purchase and
 * sales order XML files when their boxes are checked, pushes each file to the device root over
 * rapi and deletes the local copy. Copy-from-device pulls XML files of item receipts, item
 * invoices and stock takes back from the device and exports each record to QuickBooks. Both
 * directions keep per-type counters in form fields, reset at the start of each run and shown
 * afterwards in a summary dialog. Both need DataBasePath, which btnSyncDevice_Click sets from the
 * configured connection string.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Desktop.Communication;
using System.Data.SqlClient;
using Rewards.QuickBooks;
using System.Resources;
using System.Management;
using System.ComponentModel.Design;
using System.Xml.Serialization;
using System.Media;
using System.Net.NetworkInformation;
using System.Security.Principal;

namespace Rewards
{
    public partial class Rewards : Form
    {
        #region FormEvents

        /// <summary>
        /// Shows the item panel and loads every Item row for the current company into dgvitem, so
        /// the user can double-click one to edit it.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            string itemQBidList = "";
            string isActive = "";
            string IsHandheld = "";
            bool validItem;
            
            if (chkItemIsInactive.Checked == false)
            {
                isActive = "True";
            }
            else
            {
                isActive = "False";
            }

            if (textBoxItemType.Text == "Stock")
            {
                validItem = true;
            }
            else
            {
                validItem = false;
            }

            // The panel is shown before the query runs, so it stays visible even when loading
            // fails or finds no items.
            pnlItem.Visible = true;
            pnlItem.BringToFront();

            // Unlike the device export, this query does not filter on IsHandheld or IsActive, so
            // inactive items are listed too.
            string SQLItem = "select * from Item  where " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
            try
            {
                SqlConnection myCon = new SqlConnection(DataBasePath);
                myCon.Open();
                SqlDataAdapter myDA = new SqlDataAdapter(SQLItem, myCon);
                DataSet myDs = new DataSet();
                DataTable myTable = new DataTable("Item");
                myDA.Fill(myTable);
                myDs.Tables.Add(myTable);
                // itemFlag is set only when rows were loaded; dgvitem_CellDoubleClick does nothing
                // while it is false.
                if (myDs.Tables[0].Rows.Count != 0)
                {
                    dgvitem.DataSource = myDs.Tables[0];
                    itemFlag = true;
                    myCon.Close();
                }
                // An empty result leaves the grid's previous DataSource in place and only tells
                // the user.
                if (myTable.Rows.Count == 0)
                {
                    MessageBox.Show("There are no items.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception Ex)
            {
                // The "1" flag is read elsewhere in the form; here it only records that loading
                // failed.
                CatchError = "1";

                MessageBox.Show(Ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Counters are zeroed first so the summary shows only this run; CreatexmlOfDatabase and
        /// the order generators fill them in.
        /// </summary>
        private void btnCopytoDevice_Click(object sender, EventArgs e)
        {
            m_CustomersValue = 0;
            m_ItemsValue = 0;
            m_SalesOrdersValue = 0;
            m_PurchaseOrdersValue = 0;
            //saving the file to the application folder
            string strCustomersFile = Application.StartupPath + "\\Rewards.xml";

            string strPurchaseOrderFile = Application.StartupPath + "\\PurchaseOrder.xml";
            string strSalesOrderFile = Application.StartupPath + "\\SalesOrder.xml";
            CopyToDeviceSummary ctds;
            // Without a connected device nothing is generated, and only the warning is shown
            // before the controls below are reset.
            if (rapi.Connected)
            {
                // This early return skips the checkbox and cursor reset at the end of the method.
                if (CommonUtilities.GetInstance().QBFileName == string.Empty)
                {
                    MessageBox.Show("Please connect Quickbooks company file.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                try
                {
                    this.Cursor = Cursors.WaitCursor;
                    //creating the xml file from SQL server database
                    //then copying to device and deleting from desktop.
                    CreatexmlOfDatabase(strCustomersFile);

                    // CreatexmlOfDatabase shows its own message and writes no file on error, so
                    // this check keeps the copy, the order files and the summary from running
                    // after a failed export.
                    if (System.IO.File.Exists(strCustomersFile))
                    {
                        // The true argument lets the copy overwrite a Rewards.xml left on the
                        // device from an earlier run.
                        rapi.CopyFileToDevice(strCustomersFile, "\\Rewards.xml", true);
                        try
                        {
                            // A failed local delete is ignored; the file is rewritten on the next
                            // run anyway.
                            System.IO.File.Delete(strCustomersFile);

                        }
                        catch
                        {
                        }

                        // Purchase orders are sent only after the customer file, and only if the
                        // box is checked; with no matching orders no file is written and the copy
                        // is skipped.
                        if (chkPurchaseOrder.Checked)
                        {
                            generatePurchaseOrderList(strPurchaseOrderFile);
                            if (System.IO.File.Exists(strPurchaseOrderFile))
                            {
                                rapi.CopyFileToDevice(strPurchaseOrderFile, "\\PurchaseOrder.xml", true);

                                try
                                {
                                    System.IO.File.Delete(strPurchaseOrderFile);
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                            }
                        }
                        // Same pattern as purchase orders, using the same date range radio
                        // buttons.
                        if (chkSalesOrder.Checked)
                        {
                            generateSalesOrderList(strSalesOrderFile);
                            if (System.IO.File.Exists(strSalesOrderFile))
                            {
                                rapi.CopyFileToDevice(strSalesOrderFile, "\\SalesOrder.xml", true);

                                try
                                {
                                    System.IO.File.Delete(strSalesOrderFile);
                                }
                                catch
                                {
                                }
                            }
                            else
                            {
                            }
                        }

                        // The summary shows strings of the four counters; orders left unchecked
                        // stay at the zero set at the top.
                        ctds=new CopyToDeviceSummary();
                        ctds.Customers =m_CustomersValue.ToString();
                        ctds.Items= m_ItemsValue.ToString() ;
                        ctds.SalesOrders=m_SalesOrdersValue.ToString();
                        ctds.PurchaseOrders=m_PurchaseOrdersValue.ToString();
                        ctds.ShowDialog();
                    }
                    else
                    {

                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
                MessageBox.Show("LordaVex could not detect a handheld. Please connect the handheld.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            // Runs on both the connected and not-connected paths, so the next run starts with both
            // order boxes cleared and the transaction options disabled.
            chkPurchaseOrder.Checked = false;
            chkSalesOrder.Checked = false;
            groupBoxTransType.Enabled = false;
            this.Cursor = Cursors.Default;

        }

        /// <summary>
        /// Fetches purchase orders for the period picked by the rdoTran radio buttons, writes them
        /// as XML to filePath and records how many were fetched for the summary.
        /// </summary>
        private void generatePurchaseOrderList(string filePath)
        {
            QBPurchaseOrderCollection purchaseOrderCollection = new QBPurchaseOrderCollection();
            // The first checked radio button wins; if none is checked, no fetch is made before the
            // count is read.
            if (rdoTranAll.Checked) purchaseOrderCollection.FetchPurchaseOrder("All");
            else if (rdoTranLastDay.Checked) purchaseOrderCollection.FetchPurchaseOrder("Last Day");
            else if (rdoTranLastWeek.Checked) purchaseOrderCollection.FetchPurchaseOrder("Last Week");
            else if (rdoTranLastMonth.Checked) purchaseOrderCollection.FetchPurchaseOrder("Last Month");
            else if (rdoTranLastYear.Checked) purchaseOrderCollection.FetchPurchaseOrder("Last Year");

            // An empty collection writes no file, which makes the caller's File.Exists check skip
            // the device copy.
            if (purchaseOrderCollection.Count > 0)
                CommonUtilities.SerializeToXml<QBPurchaseOrderCollection>(purchaseOrderCollection, filePath);
            // Set even when zero, so the summary reports 0 rather than a value from an earlier
            // run.
            m_PurchaseOrdersValue = purchaseOrderCollection.Count;
        }

        /// <summary>
        /// Mirrors generatePurchaseOrderList for sales orders, storing the count in
        /// m_SalesOrdersValue.
        /// </summary>
        private void generateSalesOrderList(string filePath)
        {
            QBSalesOrderCollection SalesOrderCollection = new QBSalesOrderCollection();
            if (rdoTranAll.Checked) SalesOrderCollection.FetchSalesOrder("All");
            else if (rdoTranLastDay.Checked) SalesOrderCollection.FetchSalesOrder("Last Day");
            else if (rdoTranLastWeek.Checked) SalesOrderCollection.FetchSalesOrder("Last Week");
            else if (rdoTranLastMonth.Checked) SalesOrderCollection.FetchSalesOrder("Last Month");
            else if (rdoTranLastYear.Checked) SalesOrderCollection.FetchSalesOrder("Last Year");

            if (SalesOrderCollection.Count > 0)
                CommonUtilities.SerializeToXml<QBSalesOrderCollection>(SalesOrderCollection, filePath);
            m_SalesOrdersValue=SalesOrderCollection.Count;
        }
        /// <summary>
        /// Opens the sync panel and tries to connect to the handheld; it also sets DataBasePath,
        /// which the copy and item methods use to reach SQL.
        /// </summary>
        private void btnSyncDevice_Click(object sender, EventArgs e)
        {
            try
            {
                // A disabled Connect button means this action is not available now, so the click
                // is ignored.
                if (btnConnect.Enabled == false)
                    return;
                if (CommonUtilities.GetAppSettingValue("DatabaseServer") == string.Empty)
                {
                    MessageBox.Show("Please set Database settings before using this application.\n Go To Admin => Database", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // Read again on each click, so a changed database setting takes effect without
                // restarting.
                DataBasePath = CommonUtilities.GetInstance().ConnectionString;
                pnlSyncHandle.Show();
                gbCopytoDevice.Visible = true;
                // When no device is present, any earlier connection is dropped and the status
                // label is updated so the copy buttons see rapi as not connected.
                if (rapi.DevicePresent)
                    rapi.Connect(true);
                else
                {
                    rapi.Disconnect();
                    lblStatus.Text = "Not Connected";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Re-enables the five controls that disableControls turns off; the two are meant to be
        /// used as a pair.
        /// </summary>
        private void enableControls()
        {
            btnConnect.Enabled = true;
            btnUpdateQBLists.Enabled = true;
            btnSyncDevice.Enabled = true;
            btnViewlogs.Enabled = true;
            msfile.Enabled = true;
        }

        /// <summary>
        /// Turns off the main buttons and the file menu, the same set enableControls turns back on.
        /// </summary>
        private void disableControls()
        {
            btnConnect.Enabled = false;
            btnUpdateQBLists.Enabled = false;
            btnSyncDevice.Enabled = false;
            btnViewlogs.Enabled = false;
            msfile.Enabled = false;
        }
        #endregion


        #region Copyto Device

        /// <summary>
        /// Builds one XML file holding the data the handheld needs: customers with addresses and
        /// points balances, class, terms, item, payment method, sales rep and customer type lists.
        /// It also sets m_CustomersValue and m_ItemsValue for the copy summary.
        /// </summary>
        private void CreatexmlOfDatabase(string filePath)
        {
            // Only customers flagged for the handheld and active, joined to their address, with
            // both rows limited to the current company file ID.
            string sql = string.Format("select * from customer C , [Address] A  where C.IsHandheld='true' and C.IsActive ='true' And A.AddressID=C.AddressID and C.CompanyID = {0} and A.CompanyID = {0}", CommonUtilities.GetInstance().MidiQBFileID, CommonUtilities.GetInstance().MidiQBFileID);
            SqlConnection sqlcon = new SqlConnection(DataBasePath);
            try
            {
                sqlcon.Open();
                SqlDataAdapter sqlda = new SqlDataAdapter(sql, sqlcon);

                DataTable mydt = new DataTable();
                sqlda.Fill(mydt);
                // Table names become the element names in the written XML, so renaming a table
                // changes the file format.
                mydt.TableName = "CustomerAdd";

                // Create new DataColumn, set DataType, ColumnName and add to DataTable.
                DataColumn dc = new DataColumn("ClubBalance", typeof(string));
                dc.AllowDBNull = true;
                // Add the Column to the DataColumnCollection.
                mydt.Columns.Add(dc);

                // Fills ClubBalance row by row, with one query and one new connection per
                // customer.
                for (int i = 0; i < mydt.Rows.Count; i++)
                {
                    // The customer is matched on the QBListID column of the row, passed as a
                    // parameter.
                    string strSql1 = "SELECT SUM(PointsValue) FROM PointsRegister WHERE CustomerRefListID = @CustomerRefListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();

                    SqlConnection myCon2 = new SqlConnection(DataBasePath);
                    SqlCommand myCMD1 = new SqlCommand(strSql1, myCon2);
                    myCMD1.Parameters.AddWithValue("@CustomerRefListID", mydt.Rows[i]["QBListID"].ToString());
                    myCon2.Open();
                    SqlDataReader sdr = myCMD1.ExecuteReader();

                    double ClubBalance = 0;

                    while (sdr.Read())
                    {
                        // SUM over no matching rows returns NULL, which reads as an empty string
                        // and becomes 0. Example: points 10 and 15.5 give 25.5, stored as "25.5".
                        if (sdr[0].ToString() == "")
                            ClubBalance = 0;
                        else
                            ClubBalance = Convert.ToDouble(sdr[0].ToString());
                    }
                    sdr.Close();
                    myCon2.Close();

                    // Stored as text because the added column is typed string.
                    mydt.Rows[i]["ClubBalance"] = ClubBalance.ToString();
                }

                sqlda.Dispose();

                //counting total customer  to be copied
                sql = string.Format("select count(*) from customer C , [Address] A  where C.IsHandheld='true' and C.IsActive ='true' And A.AddressID=C.AddressID and C.CompanyID = {0} and A.CompanyID = {1}", CommonUtilities.GetInstance().MidiQBFileID, CommonUtilities.GetInstance().MidiQBFileID);
                // The customer count repeats the first query's filters, so it should match the
                // rows written above.
                SqlCommand myCMD = new SqlCommand(sql, sqlcon);
                SqlDataReader mySR = myCMD.ExecuteReader();
                while (mySR.Read())
                {
                    m_CustomersValue = Convert.ToInt32(mySR[0].ToString());
                }
                mySR.Close();
                myCMD.Dispose();

                // Lookup lists are read in full for the current company, with no active filter.
                sql = "Select * from ClassList where " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                sqlda = new SqlDataAdapter(sql, sqlcon);
                DataTable dtclasslist = new DataTable();
                dtclasslist.TableName = "ClassList";
                sqlda.Fill(dtclasslist);
                sqlda.Dispose();

                sql = "Select * from TermsList where " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                sqlda = new SqlDataAdapter(sql, sqlcon);
                DataTable dtTermList = new DataTable();
                dtTermList.TableName = "TermsList";
                sqlda.Fill(dtTermList);
                sqlda.Dispose();

                // Only handheld, active items are sent, unlike the full list that btnOk_Click
                // shows in the grid.
                sql = "Select * from Item where IsHandheld='true' and IsActive ='true' and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                sqlda = new SqlDataAdapter(sql, sqlcon);
                DataTable dtitem = new DataTable();
                sqlda.Fill(dtitem);
                dtitem.TableName = "Item";
                sqlda.Dispose();

                // Same filter as the item query above, so m_ItemsValue matches the items sent.
                sql = "Select count(*) from Item where IsHandheld='true' and IsActive ='true' and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                myCMD = new SqlCommand(sql, sqlcon);
                mySR = myCMD.ExecuteReader();
                while (mySR.Read())
                {
                    m_ItemsValue = Convert.ToInt32(mySR[0].ToString());
                }
                mySR.Close();
                myCMD.Dispose();

                sql = "Select * from PaymentMethodList where " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                sqlda = new SqlDataAdapter(sql, sqlcon);
                DataTable dtPaymentMethod = new DataTable();
                dtPaymentMethod.TableName = "PaymentMethodList";
                sqlda.Fill(dtPaymentMethod);
                sqlda.Dispose();

                sql = "Select * from SalesRep where " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                sqlda = new SqlDataAdapter(sql, sqlcon);
                DataTable dtSalesRep = new DataTable();
                dtSalesRep.TableName = "SalesRep";
                sqlda.Fill(dtSalesRep);
                sqlda.Dispose();

                // Customer types are the only lookup list filtered to active rows.
                sql = "Select * from customertype where IsActive ='true' and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                sqlda = new SqlDataAdapter(sql, sqlcon);
                DataTable dtCustomerType = new DataTable();
                dtCustomerType.TableName = "customertype";
                sqlda.Fill(dtCustomerType);
                sqlda.Dispose();



                //Create the new data set

                DataSet ds = new DataSet();
                // The DataSet name becomes the root element of the XML file, with one child
                // element per table row.
                ds.DataSetName = "RewardDeskTopDB";
                ds.Tables.Add(mydt);
                ds.Tables.Add(dtclasslist);
                ds.Tables.Add(dtTermList);
                ds.Tables.Add(dtitem);
                ds.Tables.Add(dtPaymentMethod);
                ds.Tables.Add(dtSalesRep);
                ds.Tables.Add(dtCustomerType);
                // The file is written only after every query succeeds; any earlier exception
                // leaves no new file.
                ds.WriteXml(filePath);
            }
            catch (Exception ex)
            {
                // Errors are reported here and not rethrown, so the caller learns of failure only
                // from the missing file.
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Closes the main connection on success and on failure; the per-customer
                // connections are closed inside the loop.
                sqlcon.Close();
            }
        }
        #endregion




        /// <summary>
        /// Hides the copy group box when the File menu is clicked.
        /// </summary>
        private void fileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            gbCopytoDevice.Hide();
        }

        /// <summary>
        /// Hides the sync panel when the Help menu is clicked.
        /// </summary>
        private void helpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pnlSyncHandle.Hide();
        }

        /// <summary>
        /// Copies the double-clicked item row into the edit fields, then loads its other details
        /// with BindItemDetails.
        /// </summary>
        private void dgvitem_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // itemFlag is true only right after btnOk_Click loaded rows, so only the first
            // double-click after each load is handled.
            if (itemFlag)
            {
                DataGridViewSelectedRowCollection dataGridSelectedRows = dgvitem.SelectedRows;
                if (dataGridSelectedRows.Count != 0)
                {
                    // Cells are read by position, which follows the column order of the Item table
                    // returned by select *; a change to that table moves these indexes.
                    txtItemName.Text = dataGridSelectedRows[0].Cells[3].Value.ToString();
                    txtDiscription.Text = dataGridSelectedRows[0].Cells[5].Value.ToString();
                    ItemQBid = dataGridSelectedRows[0].Cells[1].Value.ToString();

                    // Cell 2 is IsActive: any value but "True" checks the inactive box.
                    if (dataGridSelectedRows[0].Cells[2].Value.ToString().Trim() != "True")
                    {
                        chkItemIsInactive.Checked = true;
                    }
                    else
                    {
                        chkItemIsInactive.Checked = false;
                    }

                    // A blank rate cell clears the field rather than leaving the previous item's
                    // rate.
                    if (dataGridSelectedRows[0].Cells[6].Value.ToString().Trim() == "")
                    {
                        txtRate.Text = "";
                    }
                    else
                    {
                        txtRate.Text = dataGridSelectedRows[0].Cells[6].Value.ToString().Trim();
                    }

                    // A blank item type shows the text "No Item present" instead of an empty box.
                    if (dataGridSelectedRows[0].Cells[10].Value.ToString().Trim() == "")
                    {
                        textBoxItemType.Text = "No Item present";
                    }
                    else
                    {
                        textBoxItemType.Text = dataGridSelectedRows[0].Cells[10].Value.ToString().Trim();
                    }
                    // The barcode is copied only when the cell holds a value; otherwise the
                    // previous text stays.
                    if (dataGridSelectedRows[0].Cells[12].Value != null)
                        textBoxBarcode.Text = dataGridSelectedRows[0].Cells[12].Value.ToString();
                    // Called after ItemQBid is set, so the detail load can use the selected item's
                    // ID.
                    BindItemDetails();
                    itemFlag = false;
                }
                // Cleared whether or not a row was selected, so even a double-click with no
                // selected row uses up the flag.
                itemFlag = false;
            }
        }





        //button cilck for updating records to quickbooks....

        private void btnCopyFromDevice_Click(object sender, EventArgs e)
        {
            // All seven counters are zeroed so the summary shows only this run's exports.
            m_SalesReceiptValue = 0;            
            m_InvoiceValue = 0;
            m_CustomerdtlValue = 0;
            m_CustomerPaymentValue = 0;
            m_ItemInvoiceValue = 0;
            m_ItemReceiptValue = 0;            
            m_StockAdjustmentsValue = 0;

            CopyFromDeviceSummary cfds;
            // Without a connected device, the warning is shown and the method returns before the
            // summary.
            if (rapi.Connected)
            {
                if (CommonUtilities.GetInstance().QBFileName == string.Empty)
                {
                    MessageBox.Show("Please connect Quickbooks company file.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                this.Cursor = Cursors.WaitCursor;
                // The imports run one after another in this fixed order: sales receipts, invoices,
                // customers, payments, item receipts, item invoices, then stock adjustments.
                SalesAddQuery();
                InvoicAddQuery();
                CustomerToQuickBookQuery();
                ReceivePayment();
                ItemRecieptAddQuery();
                ItemInvoiceAddQuery();
                InventoryAdjustmentAddQuery();
                this.Cursor = Cursors.Default;
            }
            else
            {
                MessageBox.Show("LordaVex could not detect a handheld. Please connect a handheld", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The summary is shown only on the connected path, reporting the counters raised by
            // each import.
            cfds=new CopyFromDeviceSummary();
            cfds.SalesReceipts =m_SalesReceiptValue.ToString();
            cfds.Invoices = m_InvoiceValue.ToString();
            cfds.CustomerDetails = m_CustomerdtlValue.ToString();
            cfds.CustomerPayments = m_CustomerPaymentValue.ToString();
            cfds.ItemReceipts = m_ItemReceiptValue.ToString();
            cfds.ItemInvoices = m_ItemInvoiceValue.ToString();
            cfds.StockAdjustments = m_StockAdjustmentsValue.ToString();
            cfds.ShowDialog();

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Pulls RewardsPDA_ItemReceipt.xml from the device, parses it into item receipts and
        /// exports each to QuickBooks, counting successes in m_ItemReceiptValue.
        /// </summary>
        private void ItemRecieptAddQuery()
        {
            //ItemReceipt
            string ItemReceiptRewardsPda = System.Windows.Forms.Application.StartupPath + "\\RewardsPDA_ItemReceipt.xml";
            QBItemReceiptCollection objebItemRecieptCollection = null;

            try
            {
                // Overwrites any local copy left from earlier; the true argument allows that.
                rapi.CopyFileFromDevice(ItemReceiptRewardsPda, "\\RewardsPDA_ItemReceipt.xml", true);
                objebItemRecieptCollection = QBItemReceipt.ProcessData(ItemReceiptRewardsPda);
                System.IO.File.Delete(ItemReceiptRewardsPda);
            }
            catch (Exception ex)
            {
                // A failed copy, parse or local delete ends the import quietly, and the device
                // file is left in place.
                return;
            }
            //For removing the Device file after copying to Desktop
            rapi.DeleteDeviceFile("\\RewardsPDA_ItemReceipt.xml");

            //Add Query to QuickBook
            Boolean _exported = false; StringBuilder errBuider = new StringBuilder();
            // Each receipt is exported separately, so one failure does not stop the rest.
            foreach (QBItemReceipt qb in objebItemRecieptCollection)
            {
                try
                {
                    string errorMessage = string.Empty;
                    // The receipt-level link is cleared before export; links are kept only on the
                    // lines, as set below.
                    qb.LinkToTxnID = null;
                    for (int i = 0; i < qb.ItemLineAdd.Count; i++)
                    {
                        // A line whose LinkToTxn has no TxnLineID loses the link and keeps its
                        // ItemRef; a linked line loses its ItemRef, so each line carries one or
                        // the other.
                        if (string.IsNullOrEmpty(qb.ItemLineAdd[i].LinkToTxn.TxnLineID))
                        {
                            qb.ItemLineAdd[i].LinkToTxn = null;
                        }
                        else
                        {
                            //For removing the item rderence from ItemLineAdd
                            qb.ItemLineAdd[i].ItemRef = null;
                        }
                    }

                    // A true return counts as a successful export and bumps the summary count. A
                    // false return appends the message that came back in errorMessage to the error
                    // log text.
                    _exported = qb.ExportToQuickBook(ref errorMessage);

                    if (!_exported)
                        errBuider.Append(errorMessage);
                    else  m_ItemReceiptValue++;
                }
                catch (Exception Ex)
                {
                    // Exceptions go into the same error text as failed exports.
                    errBuider.Append(Ex.Message);
                }
            }


            // All failures of this import go to the error log as one entry, with one warning box.
            if ((errBuider.Length > 0))
            {
                CommonUtilities.AddErrorLog(errBuider.ToString(), DataBasePath);
                MessageBox.Show("Item Reciept could not updated to QuickBooks.Please check the error logs.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// Same flow as ItemRecieptAddQuery for RewardsPDA_ItemInvoice.xml, counting successful
        /// exports in m_ItemInvoiceValue.
        /// </summary>
        private void ItemInvoiceAddQuery()
        {
            string ItemInvoiceRewardsPda = System.Windows.Forms.Application.StartupPath + "\\RewardsPDA_ItemInvoice.xml";
            QBInvoiceCollection objebItemInvoiceCollection = null;

            try
            {
                // A failed copy, parse or local delete returns quietly and leaves the device file
                // in place.
                rapi.CopyFileFromDevice(ItemInvoiceRewardsPda, "\\RewardsPDA_ItemInvoice.xml", true);
                objebItemInvoiceCollection = QBInvoice.ProcessData(ItemInvoiceRewardsPda);
                System.IO.File.Delete(ItemInvoiceRewardsPda);
            }
            catch (Exception ex)
            {
                return;
            }
            //For removing the Device file after copying to Desktop
            rapi.DeleteDeviceFile("\\RewardsPDA_ItemInvoice.xml");

            //Add Query to QuickBook
            Boolean _exported = false; StringBuilder errBuider = new StringBuilder();
            foreach (QBInvoice qb in objebItemInvoiceCollection)
            {
                try
                {
                    string errorMessage = string.Empty;
                    qb.LinkToTxnID = null;
                    for (int i = 0; i < qb.InvoiceLineAdd.Count; i++)
                    {
                        // When SuportedVersion is "6.1" every line link is dropped, so all lines
                        // keep their ItemRef; otherwise only links without a TxnLineID are
                        // dropped.
                        if (CommonUtilities.GetInstance().SuportedVersion == "6.1")
                        {
                            qb.InvoiceLineAdd[i].LinkToTxn = null;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(qb.InvoiceLineAdd[i].LinkToTxn.TxnLineID))
                            {
                                qb.InvoiceLineAdd[i].LinkToTxn = null;
                            }
                        }
                        // A line that still has a link after the step above is exported without
                        // its ItemRef.
                        if (qb.InvoiceLineAdd[i].LinkToTxn != null)
                        {
                            qb.InvoiceLineAdd[i].ItemRef = null;
                        }
                    }

                    // Same convention as item receipts: true counts the invoice, false collects
                    // errorMessage for the error log.
                    _exported = qb.ExportToQuickBook(ref errorMessage);

                    if (!_exported)
                        errBuider.Append(errorMessage);
                    else m_ItemInvoiceValue++;
                }
                catch (Exception Ex)
                {
                    // A thrown exception is logged like a failed export, and the loop moves on to
                    // the next invoice.
                    errBuider.Append(Ex.Message);
                }
            }


            if ((errBuider.Length > 0))
            {
                CommonUtilities.AddErrorLog(errBuider.ToString(), DataBasePath);
                MessageBox.Show("Item Invoice could not updated to QuickBooks.Please check the error logs.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }

        /// <summary>
        /// Pulls RewardsPDA_StockTake.xml from the device and exports each stock adjustment it
        /// holds to QuickBooks, counting successes in m_StockAdjustmentsValue.
        /// </summary>
        private void InventoryAdjustmentAddQuery()
        {
            string ItemAdjustmentRewardsPda = System.Windows.Forms.Application.StartupPath + "\\RewardsPDA_StockTake.xml";
            InventoryAdjustmentReceiveCollection objebItemAdjustmentCollection = null;

            try
            {
                rapi.CopyFileFromDevice(ItemAdjustmentRewardsPda, "\\RewardsPDA_StockTake.xml", true);
                // This modal dialog opens only after the copy succeeds and blocks until it is
                // closed, before the file is parsed.
                InventoryAdjustmentAccount frmAccount = new InventoryAdjustmentAccount();
                frmAccount.ShowDialog();
                frmAccount.Dispose();
                objebItemAdjustmentCollection = InventoryAdjusttReceive.ProcessData(ItemAdjustmentRewardsPda);
                System.IO.File.Delete(ItemAdjustmentRewardsPda);
            }
            catch (Exception ex)
            {
                // Any failure in copying, the dialog or parsing ends the import without deleting
                // the device file.
                return;
            }
            //For removing the Device file after copying to Desktop
            rapi.DeleteDeviceFile("\\RewardsPDA_StockTake.xml");
            // An empty stock-take file gives no adjustment to send.
            if (objebItemAdjustmentCollection == null)
                return;

            //Add Query to QuickBook
            Boolean _exported = false; StringBuilder errBuider = new StringBuilder();
            // Adjustments are exported one at a time, each failure added to the error text.
            foreach (InventoryAdjusttReceive qb in objebItemAdjustmentCollection)
            {
                string errorMessage = string.Empty;
                try
                {
                    // True counts the adjustment; false adds errorMessage to the text that goes to
                    // the error log.
                    _exported = qb.ExportToQuickBooks(ref errorMessage);

                    if (!_exported)
                        errBuider.Append(errorMessage);
                    else m_StockAdjustmentsValue++;
                }
                catch (Exception Ex)
                {
                    // An exception is logged like a false return and does not stop the remaining
                    // adjustments.
                    errBuider.Append(Ex.Message);
                }

            }


            // Failures produce one error log entry and one warning, after all adjustments have
            // been tried.
            if ((errBuider.Length > 0))
            {
                CommonUtilities.AddErrorLog(errBuider.ToString(), DataBasePath);
                MessageBox.Show("Inventory adjustment Item could not updated to QuickBooks.Please check the error logs.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

        }
    }
}
