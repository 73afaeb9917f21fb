/*
 * Moves the handheld's customer details export into the local database, then into QuickBooks, in
 * two passes over the first table of a DataSet read from that file. The first pass writes only
 * local customer rows. The second looks up type and terms names and list IDs on a fresh connection
 * per row and sends qbXML requests through the request processor and session ticket held in the
 * CommonUtilities singleton. Between the two requests it stores the EditSequence that QuickBooks
 * returns, on the customer and address rows. The customer-type request must run before the terms
 * request because the terms request reuses the EditSequence the first one returns.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Xml;
using Interop.QBXMLRP2;
namespace Rewards
{
#region Rewards
    public partial class Rewards : System.Windows.Forms.Form
    {
        #region CustomerToQuickBookQuery
        /// <summary>
        /// Copies the customer details file from the handheld, rewrites the matching local customer
        /// rows, then sends up to two CustomerMod requests per row to QuickBooks: customer type
        /// first, then terms. A failure after the file was copied is logged and warned by the outer
        /// catch; the database connections are closed however the method ends.
        /// </summary>
        private void CustomerToQuickBookQuery()
        {
            // dbConn1 serves the whole method, while dbConn is replaced on every row of the second
            // pass. Both are declared before the try so the finally block can close whichever was
            // opened, including a connection left open when an exception interrupts a row.
            SqlConnection dbConn1 = null, dbConn = null;
            // Turns true only after the device copy returns. The outer catch uses it to stay
            // silent when the copy itself failed, so a device without the file produces no log
            // entry and no warning.
            bool copied = false;
            try
            {
                // The copy lands beside the executable. The same path is read just below and
                // deleted once both passes finish without an exception.
                string fullImportFilePath = Application.StartupPath + "\\RewardsPDA_CustomerDetails.xml";
                string qbcustomerDetailsstatus = string.Empty;
                // If this call throws, nothing else in the try runs: copied is still false and the
                // outer catch swallows the error.
                rapi.CopyFileFromDevice(fullImportFilePath, @"\RewardsPDA_CustomerDetails.xml", true);
                copied = true;
                DataSet dsCustomerDetails = new DataSet();
                // ReadXml infers the schema from the file, so which columns exist depends on what
                // the device wrote. That is why every optional field is guarded with
                // Columns.Contains. A file with no table makes Tables[0] throw, which the outer
                // catch reports.
                dsCustomerDetails.ReadXml(fullImportFilePath);
                // Opened once and used for every local read and write in the first pass and for
                // the EditSequence writes in the second. No transaction is opened around these
                // commands, so each UPDATE stands on its own once executed.
                dbConn1 = new SqlConnection(DataBasePath);
                dbConn1.Open();
                // Receives the QBListID found in the local customer table. A row is rewritten only
                // when this is non-empty, and the RCRenewalDate lookup further down filters on it.
                string qbid = "";
                // First pass. Each device row is matched to a local customer by QBListID, and at
                // most one UPDATE is built from whichever of RCJoiningDate, customertype and
                // TermsID the row carries.
                for (int k = 0; k < dsCustomerDetails.Tables[0].Rows.Count; k++)
                {
                    if (dsCustomerDetails.Tables[0].Rows[k]["QBListID"].ToString() != null)
                    {
                        string id = dsCustomerDetails.Tables[0].Rows[k]["QBListID"].ToString();
                        // Filters on an exact QBListID plus the company criterion from
                        // CommonUtilities, so DISTINCT yields at most one value. When there is no
                        // match the while loop body never runs.
                        SqlCommand cmdselectid = new SqlCommand("Select distinct(QBListID) from customer where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), dbConn1);
                        cmdselectid.Parameters.AddWithValue("@QBListID", id);
                        SqlDataReader drresult = cmdselectid.ExecuteReader();
                        while (drresult.Read())
                        {
                            qbid = drresult[0].ToString();
                        }
                        // The reader is closed before the next command runs on dbConn1, because a
                        // SqlConnection allows only one open reader at a time unless multiple
                        // active result sets are enabled.
                        cmdselectid.Dispose();
                        drresult.Close();
                    }
                    // The nested branches below reduce to one table, and an empty or absent value
                    // leaves its column alone. A non-empty customertype adds
                    // CutomerType=@CustomerType, and a non-empty TermsID adds TermsID=@TermsID. A
                    // non-empty RCJoiningDate adds RCJoiningDate and RCExpiryDate, plus
                    // RCRenewalDate set to the joining date when the local RCRenewalDate is empty.
                    // Example: customertype filled, TermsID present but empty, no RCJoiningDate
                    // column gives a statement that sets only CutomerType.
                    if (qbid != "")
                    {
                        // Stays empty when the row has nothing to write, and the execute step then
                        // skips the row.
                        string updateTableQuery = "";
                        // Entered when the device wrote an RCJoiningDate column at all. An empty
                        // value in it means the membership dates are not touched and only type and
                        // terms are considered.
                        if (dsCustomerDetails.Tables[0].Columns.Contains("RCJoiningDate"))
                        {
                            if (dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString() == "")
                            {
                                // Joining date empty, so this subtree can only produce type and
                                // terms updates, with no date columns.
                                if (dsCustomerDetails.Tables[0].Columns.Contains("customertype"))
                                {
                                    // An empty customertype means the type column is left alone,
                                    // and only terms can still be written.
                                    if (dsCustomerDetails.Tables[0].Rows[k]["customertype"].ToString() == "")
                                    {
                                        if (dsCustomerDetails.Tables[0].Columns.Contains("TermsID"))
                                        {
                                            // The row is indexed with "TermsId" while the column
                                            // check uses "TermsID". DataColumnCollection name
                                            // lookups fall back to a case-insensitive match when
                                            // only one column fits, so both spellings reach the
                                            // same column.
                                            if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() == "")
                                            { }
                                            else if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                            {
                                                // Only terms change here: customertype is present
                                                // but empty, and the membership dates are not being
                                                // set.
                                                updateTableQuery = "Update customer set TermsID=@TermsID WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (dsCustomerDetails.Tables[0].Columns.Contains("TermsID"))
                                        {
                                            if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() == "")
                                            {
                                                // Customer type present, terms column present but
                                                // empty, so only CutomerType is written.
                                                updateTableQuery = "Update customer set CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                            }
                                            else if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                            {
                                                // Both type and terms arrived from the device, so
                                                // both are written in one statement.
                                                updateTableQuery = "Update customer set TermsID=@TermsID , CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                            }
                                            else
                                            {
                                                updateTableQuery = "Update customer set CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                            }
                                        }
                                        else
                                        {
                                            // The file has no TermsID column at all, so only the
                                            // customer type is written.
                                            updateTableQuery = "Update customer set CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                        }
                                    }
                                }
                                else
                                {
                                    // The file has no customertype column, so the update can carry
                                    // terms alone or nothing.
                                    if (dsCustomerDetails.Tables[0].Columns.Contains("TermsID"))
                                    {
                                        if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() == "")
                                        { }
                                        else if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                        {
                                            updateTableQuery = "Update customer set TermsID=@TermsID WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A non-empty joining date means dates will be written. The local
                                // RCRenewalDate is read first because it decides whether the
                                // renewal date gets seeded.
                                string RCRenewalDate = "";
                                // Filters on qbid, the list ID confirmed to exist locally just
                                // above.
                                SqlCommand cmCustomer = new SqlCommand("Select RCRenewalDate from customer where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), dbConn1);
                                cmCustomer.Parameters.AddWithValue("@QBListID", qbid);
                                SqlDataReader datareader = cmCustomer.ExecuteReader();
                                while (datareader.Read())
                                {
                                    // A NULL column comes back as DBNull, whose ToString is the
                                    // empty string, so a NULL renewal date counts as empty in
                                    // every check below.
                                    RCRenewalDate = datareader[0].ToString();
                                }
                                cmCustomer.Dispose();
                                datareader.Close();
                                // From here each combination of type and terms is repeated twice,
                                // once for an empty and once for a filled local renewal date.
                                if (dsCustomerDetails.Tables[0].Columns.Contains("customertype"))
                                {
                                    if (dsCustomerDetails.Tables[0].Rows[k]["customertype"].ToString() == "")
                                    {
                                        if (dsCustomerDetails.Tables[0].Columns.Contains("TermsID"))
                                        {
                                            // Type and terms both empty, so only the dates are
                                            // written.
                                            if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() == "")
                                            {
                                                // With no local renewal date, the renewal date is
                                                // set to the joining date; an existing one is left
                                                // as stored. A customer whose RCRenewalDate is NULL
                                                // therefore ends with RCRenewalDate equal to
                                                // RCJoiningDate.
                                                if (RCRenewalDate == "")
                                                {
                                                    // Convert.ToDateTime parses the device text with the
                                                    // current culture. Text it cannot parse throws
                                                    // FormatException, and a file without an
                                                    // RCExpiryDate column makes the row indexer throw.
                                                    // Either case ends the whole method through the
                                                    // outer catch, leaving earlier rows already updated.
                                                    DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                    DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                    // The two dates are written back as MM/dd/yyyy text
                                                    // inside the statement itself. Only the list ID,
                                                    // terms and type travel as parameters.
                                                    updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "', RCRenewalDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "' WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                }
                                                else
                                                {
                                                    DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                    DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                    // Same dates as above, but RCRenewalDate is left out
                                                    // of the SET list, so the renewal date already
                                                    // stored survives.
                                                    updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                }
                                            }
                                            else if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                            {
                                                // Terms present: the same two renewal-date cases
                                                // follow, each with TermsID added to the SET list.
                                                if (RCRenewalDate == "")
                                                {
                                                    DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                    DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                    // Already known to be non-empty from the enclosing
                                                    // branch, so the statement with TermsID is the one
                                                    // chosen.
                                                    if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                                    {
                                                        updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' , RCRenewalDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',TermsID=@TermsID WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                    }
                                                    else
                                                    {
                                                        updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "',RCRenewalDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "' WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                    }
                                                }
                                                else
                                                {
                                                    // Renewal date already stored locally: joining and
                                                    // expiry dates plus terms, with the renewal date
                                                    // kept.
                                                    DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                    DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                    if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                                    {
                                                        updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' ,TermsID=@TermsID WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                    }
                                                    else
                                                    {
                                                        updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // The file has no TermsID column: dates only, with the
                                            // renewal date seeded when the local one is empty.
                                            if (RCRenewalDate == "")
                                            {
                                                DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "',RCRenewalDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "' WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                            }
                                            else
                                            {
                                                DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // customertype present and non-empty, so every statement
                                        // in this subtree also sets CutomerType.
                                        if (dsCustomerDetails.Tables[0].Columns.Contains("TermsID"))
                                        {
                                            if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() == "")
                                            {
                                                if (RCRenewalDate == "")
                                                {
                                                    // Type set, terms empty, no stored renewal date:
                                                    // three dates plus customer type.
                                                    DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                    DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                    updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' ,RCRenewalDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "', CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                }
                                                else
                                                {
                                                    DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                    DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                    updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' , CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                }
                                            }
                                            else
                                            {
                                                // Terms non-empty here; the two cases again differ
                                                // only in whether RCRenewalDate is seeded.
                                                if (RCRenewalDate == "")
                                                {
                                                    DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                    DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                    if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                                    {
                                                        // The widest statement: all three dates, terms and
                                                        // customer type together.
                                                        updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "' ,RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' ,RCRenewalDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',TermsID=@TermsID,CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                    }
                                                    else
                                                    {
                                                        updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' , RCRenewalDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                    }
                                                }
                                                else
                                                {
                                                    DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                    DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                    if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                                    {
                                                        // Renewal date kept, with joining and expiry dates,
                                                        // terms and type written.
                                                        updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "' ,RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' ,TermsID=@TermsID,CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                    }
                                                    else
                                                    {
                                                        updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' , CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // No TermsID column: dates and customer type, with the
                                            // renewal date seeded when the stored one is empty.
                                            if (RCRenewalDate == "")
                                            {
                                                DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' ,RCRenewalDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "', CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                            }
                                            else
                                            {
                                                DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' , CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // No customertype column: dates plus optional terms, matching
                                    // the branch where customertype is present but empty.
                                    if (dsCustomerDetails.Tables[0].Columns.Contains("TermsID"))
                                    {
                                        if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() == "")
                                        {
                                            if (RCRenewalDate == "")
                                            {
                                                DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "', RCRenewalDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "' WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                            }
                                            else
                                            {
                                                DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                            }
                                        }
                                        else if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                        {
                                            if (RCRenewalDate == "")
                                            {
                                                DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                                {
                                                    updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' , RCRenewalDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',TermsID=@TermsID WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                }
                                                else
                                                {
                                                    updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "',RCRenewalDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "' WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                }
                                            }
                                            else
                                            {
                                                DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                                DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                                if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                                {
                                                    updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' ,TermsID=@TermsID WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                }
                                                else
                                                {
                                                    updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Neither customertype nor TermsID columns exist, so only
                                        // the dates can change.
                                        if (RCRenewalDate == "")
                                        {
                                            DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                            DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                            updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "', RCRenewalDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "' WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                        }
                                        else
                                        {
                                            DateTime RCjoiningdate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCJoiningDate"].ToString());
                                            DateTime RCexpirydate = Convert.ToDateTime(dsCustomerDetails.Tables[0].Rows[k]["RCExpiryDate"].ToString());
                                            updateTableQuery = "Update customer set RCJoiningDate='" + RCjoiningdate.ToString("MM/dd/yyyy") + "',RCExpiryDate='" + RCexpirydate.ToString("MM/dd/yyyy") + "' WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // No RCJoiningDate column: handled the same as an empty joining date,
                            // so only type and terms can change.
                            if (dsCustomerDetails.Tables[0].Columns.Contains("customertype"))
                            {
                                if (dsCustomerDetails.Tables[0].Rows[k]["customertype"].ToString() == "")
                                {
                                    if (dsCustomerDetails.Tables[0].Columns.Contains("TermsID"))
                                    {
                                        if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() == "")
                                        { }
                                        else if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                        {
                                            updateTableQuery = "Update customer set TermsID=@TermsID WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                        }
                                    }
                                }
                                else
                                {
                                    if (dsCustomerDetails.Tables[0].Columns.Contains("TermsID"))
                                    {
                                        // Type filled and terms empty: type only. With terms
                                        // filled, both are written together.
                                        if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() == "")
                                        {
                                            updateTableQuery = "Update customer set CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                        }
                                        else if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                        {
                                            updateTableQuery = "Update customer set TermsID=@TermsID , CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                        }
                                        else
                                        {
                                            updateTableQuery = "Update customer set CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                        }
                                    }
                                    else
                                    {
                                        updateTableQuery = "Update customer set CutomerType=@CustomerType WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                    }
                                }
                            }
                            else
                            {
                                // No customertype column and no joining date, so the row can only
                                // update terms.
                                if (dsCustomerDetails.Tables[0].Columns.Contains("TermsID"))
                                {
                                    if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() == "")
                                    { }
                                    else if (dsCustomerDetails.Tables[0].Rows[k]["TermsId"].ToString() != "")
                                    {
                                        updateTableQuery = "Update customer set TermsID=@TermsID WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                                    }
                                }
                            }
                        }
                        // Runs the single statement chosen above for this row, if any.
                        if (updateTableQuery != "")
                        {
                            SqlCommand cmdselectid = new SqlCommand(updateTableQuery, dbConn1);
                            // @QBListID takes the device row's own value rather than qbid.
                            cmdselectid.Parameters.AddWithValue("@QBListID", dsCustomerDetails.Tables[0].Rows[k]["QBListID"].ToString());
                            // Parameters are added whenever their column exists, whether or not
                            // the chosen statement names them. The statement reads only the ones
                            // it references.
                            if (dsCustomerDetails.Tables[0].Columns.Contains("TermsID"))
                            {
                                cmdselectid.Parameters.AddWithValue("@TermsID", dsCustomerDetails.Tables[0].Rows[k]["TermsID"].ToString());
                            }
                            if (dsCustomerDetails.Tables[0].Columns.Contains("customertype"))
                            {
                                cmdselectid.Parameters.AddWithValue("@CustomerType", dsCustomerDetails.Tables[0].Rows[k]["customertype"].ToString());
                            }
                            cmdselectid.ExecuteNonQuery();
                            // Disposing after each statement lets the next row build its own
                            // command on the same connection.
                            cmdselectid.Dispose();
                        }
                    }
                }
                // Collects the severity text of every failed CustomerModRs across both requests
                // and all rows. Only whether it is empty is checked at the end.
                string errorstatus = "";


                // Second pass over the same rows. It starts only after every local update from the
                // first pass has executed.
                if (dsCustomerDetails.Tables[0].Rows.Count > 0)
                {
                    for (int i = 0; i < dsCustomerDetails.Tables[0].Rows.Count; i++)
                    {
                        // A new connection is opened for each row and used for the customer type
                        // and terms lookups, and closed at the row's end. The EditSequence writes
                        // below use dbConn1.
                        dbConn = new SqlConnection(DataBasePath);
                        dbConn.Open();

                        // Declared inside the loop, so each row starts empty. A lookup that finds
                        // nothing leaves its value empty, and that empty value gates off the
                        // matching request.
                        string termsname = string.Empty;
                        string termsid = string.Empty;
                        string customertypename = string.Empty;
                        string custqblistid = string.Empty;
                        string editsequence = string.Empty;
                        // customertype in the file holds a Name, which is resolved here to the
                        // FullName of the local customertype row. If several rows share that Name,
                        // the last one read wins.
                        if (dsCustomerDetails.Tables[0].Columns.Contains("customertype"))
                        {
                            if (dsCustomerDetails.Tables[0].Rows[i]["customertype"].ToString() != string.Empty)
                            {
                                string customwertypename = dsCustomerDetails.Tables[0].Rows[i]["customertype"].ToString();

                                SqlCommand cmdcustomertype = new SqlCommand("Select distinct(FullName) from customertype where Name=@Name and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), dbConn);
                                cmdcustomertype.Parameters.AddWithValue("@Name", customwertypename);
                                SqlDataReader drresult = cmdcustomertype.ExecuteReader();
                                while (drresult.Read())
                                {
                                    customertypename = drresult[0].ToString();
                                }
                                cmdcustomertype.Dispose();
                                drresult.Close();

                            }
                        }
                        if (dsCustomerDetails.Tables[0].Columns.Contains("customertype"))
                        {
                            if (dsCustomerDetails.Tables[0].Rows[i]["customertype"].ToString() != string.Empty)
                            {
                                string customwertypename = dsCustomerDetails.Tables[0].Rows[i]["customertype"].ToString();
                                //customertype

                                SqlCommand cmdcustomertype = new SqlCommand("Select distinct(QBListID) from customertype where Name=@Name and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), dbConn);
                                // A second query with the same filter fetches that type's QBListID
                                // for the CustomerTypeRef element.
                                cmdcustomertype.Parameters.AddWithValue("@Name", customwertypename);
                                SqlDataReader drresult = cmdcustomertype.ExecuteReader();
                                while (drresult.Read())
                                {
                                    custqblistid = drresult[0].ToString();
                                }
                                cmdcustomertype.Dispose();
                                drresult.Close();
                            }
                        }

                        // The customer's QuickBooks list ID. It is passed as read to the
                        // edit-sequence lookup, and placed trimmed, with apostrophes removed,
                        // inside the requests.
                        string listid = dsCustomerDetails.Tables[0].Rows[i]["QBListID"].ToString();

                        // The returned value becomes the EditSequence of the customer-type
                        // request. When it is empty, neither request is sent and nothing is
                        // written to the EditSequence columns, because qbfinalist also ends up
                        // empty.
                        editsequence = RefreshCustomerEditSequence(listid);

                        // Created for each row. When no customer-type request is sent it stays
                        // empty, so the CustomerRet scan further down finds nothing and falls back
                        // to editsequence.
                        XmlDocument xmldoc = new XmlDocument();
                        // The customer-type request needs both an edit sequence and a resolved
                        // FullName. A type Name missing from the local table skips the request
                        // without any log entry.
                        if (editsequence != "")
                        {
                            if (customertypename != "")
                            {
                                XmlDocument outputxmldoc = new XmlDocument();
                                outputxmldoc.AppendChild(outputxmldoc.CreateXmlDeclaration("1.0", null, null));
                                // The qbXML processing instruction carries the version from
                                // CommonUtilities.SuportedVersion, which tells QuickBooks which
                                // qbXML specification the request follows.
                                outputxmldoc.AppendChild(outputxmldoc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));

                                XmlElement qbXML = outputxmldoc.CreateElement("QBXML");
                                outputxmldoc.AppendChild(qbXML);

                                XmlElement qbXMLMsgsRq = outputxmldoc.CreateElement("QBXMLMsgsRq");
                                qbXML.AppendChild(qbXMLMsgsRq);
                                // stopOnError makes QuickBooks stop at the first failing request
                                // in the message set. With the single CustomerModRq sent here it
                                // affects only that request.
                                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

                                XmlElement customerModRq = outputxmldoc.CreateElement("CustomerModRq");
                                qbXMLMsgsRq.AppendChild(customerModRq);
                                customerModRq.SetAttribute("requestID", "1");

                                XmlElement customerMod = outputxmldoc.CreateElement("CustomerMod");
                                customerModRq.AppendChild(customerMod);

                                ///ListID               

                                customerMod.AppendChild(outputxmldoc.CreateElement("ListID")).InnerText = dsCustomerDetails.Tables[0].Rows[i]["QBListID"].ToString().Trim().Replace("'", "");
                                // EditSequence must match the value QuickBooks currently holds for
                                // this customer; otherwise the modify comes back with an error
                                // status instead of being applied.
                                customerMod.AppendChild(outputxmldoc.CreateElement("EditSequence")).InnerText = editsequence;
                                // Name and IsActive are copied from the device row as text. A file
                                // missing either column throws here and ends the method through
                                // the outer catch.
                                customerMod.AppendChild(outputxmldoc.CreateElement("Name")).InnerText = dsCustomerDetails.Tables[0].Rows[i]["Name"].ToString();
                                customerMod.AppendChild(outputxmldoc.CreateElement("IsActive")).InnerText = dsCustomerDetails.Tables[0].Rows[i]["IsActive"].ToString();
                                // CustomerTypeRef carries both the ListID and the FullName
                                // resolved from the local customertype table.
                                XmlElement customertyperef = outputxmldoc.CreateElement("CustomerTypeRef");
                                customerMod.AppendChild(customertyperef);
                                customertyperef.AppendChild(outputxmldoc.CreateElement("ListID")).InnerText = custqblistid.Trim();
                                customertyperef.AppendChild(outputxmldoc.CreateElement("FullName")).InnerText = customertypename;


                                // The whole document, declaration and processing instruction
                                // included, is sent as one string.
                                string strxml = outputxmldoc.OuterXml;
                                string xml2 = null;
                                
                                try
                                {

                                    // The request processor is shared through the CommonUtilities
                                    // singleton, along with the ticket of the session last begun.
                                    Interop.QBXMLRP2.RequestProcessor2 rp = CommonUtilities.GetInstance().QBRequestProcessor;
                                    try
                                    {
                                        // Any session left from an earlier call is ended first.
                                        // Failures here are ignored, so a missing or stale ticket
                                        // does not stop the request.
                                        rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                                    }
                                    catch
                                    {                                    
                                    }
                                    // An empty file path asks QuickBooks for the company file it
                                    // already has open, and qbFileOpenDoNotCare accepts whichever
                                    // open mode it is in. The new ticket is stored back in the
                                    // singleton so the next request can end this session.
                                    string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession("", Interop.QBXMLRP2.QBFileMode.qbFileOpenDoNotCare);

                                    // Sends the request and returns the qbXML response as a
                                    // string.
                                    xml2 = rp.ProcessRequest(ticket, strxml);

                                    // A response that is not well-formed XML throws XmlException,
                                    // which is not a COMException, so it also reaches the outer
                                    // catch.
                                    xmldoc.LoadXml(xml2);

                                    // Each CustomerModRs reports statusSeverity. Only the exact
                                    // text "Error" counts as a failure, so warnings pass as
                                    // success.
                                    foreach (XmlNode nd in xmldoc.SelectNodes("/QBXML/QBXMLMsgsRs/CustomerModRs"))
                                    {
                                        string severity = nd.Attributes["statusSeverity"].Value;


                                        if (severity == "Error")
                                        {

                                            errorstatus += severity;
                                            // The QuickBooks statusMessage goes to the error log
                                            // and the row continues. If the response has no
                                            // CustomerRet, qbfinalist falls back to editsequence
                                            // and the terms request can still be sent.
                                            CommonUtilities.GetInstance().InsertErrorLog(nd.Attributes["statusMessage"].Value);
                                        }
                                        else
                                        {

                                        }

                                    }

                                }

                                catch (COMException )
                                {
                                    // A COMException from the request processor ends the method
                                    // through the outer catch, which logs and warns. The remaining
                                    // rows and both file deletions are then skipped, so the file
                                    // stays on the device and is read again on the next run.
                                    throw;
                                }

                            }

                        }
                        // After a successful modify, QuickBooks returns a new EditSequence in
                        // CustomerRet. Picking it up here lets the terms request and the stored
                        // rows carry the current value. If several are found, the last non-empty
                        // one wins.
                        string qbfinalist = string.Empty;
                        foreach (XmlNode nd in xmldoc.SelectNodes("/QBXML/QBXMLMsgsRs/CustomerModRs/CustomerRet"))
                        {
                            if (nd.SelectSingleNode("EditSequence") != null)
                            {
                                if (nd.SelectSingleNode("EditSequence").InnerText != "")
                                {
                                    qbfinalist = nd.SelectSingleNode("EditSequence").InnerText;

                                }
                            }

                        }
                        // Falls back when no customer-type request was sent or its response held
                        // no usable CustomerRet.
                        if (qbfinalist == string.Empty)
                        {
                            qbfinalist = editsequence;
                        }
                        // The edit sequence is stored on both the Address row named by AddressID
                        // and the customer row, through dbConn1.
                        if (qbfinalist != string.Empty)
                        {
                            // The file must carry an AddressID column; without it the indexer
                            // throws and the method ends through the outer catch.
                            string addressqbid = dsCustomerDetails.Tables[0].Rows[i]["AddressID"].ToString();
                            SqlCommand cmdupdateseq = new SqlCommand("UPDATE Address SET EditSequence=@EditSequence where AddressID=@AddressID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), dbConn1);
                            cmdupdateseq.Parameters.AddWithValue("@EditSequence", qbfinalist);
                            cmdupdateseq.Parameters.AddWithValue("@AddressID", addressqbid);
                            cmdupdateseq.ExecuteNonQuery();
                            cmdupdateseq.Dispose();

                            SqlCommand cmdupdatecustomerseq = new SqlCommand("UPDATE customer SET EditSequence=@EditSequence where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), dbConn1);
                            cmdupdatecustomerseq.Parameters.AddWithValue("@EditSequence", qbfinalist);
                            cmdupdatecustomerseq.Parameters.AddWithValue("@QBListID", dsCustomerDetails.Tables[0].Rows[i]["QBListID"].ToString().Trim());
                            cmdupdatecustomerseq.ExecuteNonQuery();
                            cmdupdatecustomerseq.Dispose();
                        }

                        if (dsCustomerDetails.Tables[0].Columns.Contains("TermsID"))
                        {
                            // TermsID in the file is the key of the local TermsList row. Its Name
                            // is read here only to decide whether the terms request runs.
                            if (dsCustomerDetails.Tables[0].Rows[i]["TermsID"].ToString() != "")
                            {
                                string termsidvalue = dsCustomerDetails.Tables[0].Rows[i]["TermsID"].ToString();

                                SqlCommand cmdtermslist = new SqlCommand("Select distinct(Name) from TermsList where TermsID=@TermsID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), dbConn);
                                cmdtermslist.Parameters.AddWithValue("@TermsID", termsidvalue);
                                SqlDataReader drresult = cmdtermslist.ExecuteReader();
                                while (drresult.Read())
                                {
                                    termsname = drresult[0].ToString();
                                }
                                cmdtermslist.Dispose();
                                drresult.Close();
                            }
                        }
                        if (dsCustomerDetails.Tables[0].Columns.Contains("TermsID"))
                        {
                            if (dsCustomerDetails.Tables[0].Rows[i]["TermsID"].ToString() != "")
                            {
                                string termsidvalue = dsCustomerDetails.Tables[0].Rows[i]["TermsID"].ToString();

                                // Same filter again, this time for the QuickBooks QBListID that
                                // goes into TermsRef.
                                SqlCommand cmdtermslist = new SqlCommand("Select distinct(QBListID) from TermsList where TermsID=@TermsID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), dbConn);
                                cmdtermslist.Parameters.AddWithValue("@TermsID", termsidvalue);
                                SqlDataReader drresult = cmdtermslist.ExecuteReader();
                                while (drresult.Read())
                                {
                                    termsid = drresult[0].ToString();
                                }
                                cmdtermslist.Dispose();
                                drresult.Close();
                            }
                        }
                        // The terms request presents qbfinalist, which is the edit sequence
                        // returned by the customer-type request when one succeeded. That is why it
                        // has to be sent second.
                        if (qbfinalist != "")
                        {
                            // An empty termsname, meaning no TermsID or no matching TermsList row,
                            // skips the terms request for this row.
                            if (termsname != "")
                            {
                                ///////////Update the Column    
                                XmlDocument outputxmldoc = new XmlDocument();
                                outputxmldoc.AppendChild(outputxmldoc.CreateXmlDeclaration("1.0", null, null));
                                outputxmldoc.AppendChild(outputxmldoc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));

                                XmlElement qbXML = outputxmldoc.CreateElement("QBXML");
                                outputxmldoc.AppendChild(qbXML);

                                XmlElement qbXMLMsgsRq = outputxmldoc.CreateElement("QBXMLMsgsRq");
                                qbXML.AppendChild(qbXMLMsgsRq);
                                qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

                                XmlElement customerModRq = outputxmldoc.CreateElement("CustomerModRq");
                                qbXMLMsgsRq.AppendChild(customerModRq);
                                customerModRq.SetAttribute("requestID", "1");

                                XmlElement customerMod = outputxmldoc.CreateElement("CustomerMod");
                                customerModRq.AppendChild(customerMod);

                                ///ListID               
                                customerMod.AppendChild(outputxmldoc.CreateElement("ListID")).InnerText = dsCustomerDetails.Tables[0].Rows[i]["QBListID"].ToString().Trim().Replace("'", "");
                                // The current edit sequence for the customer, as chosen above.
                                customerMod.AppendChild(outputxmldoc.CreateElement("EditSequence")).InnerText = qbfinalist;
                                customerMod.AppendChild(outputxmldoc.CreateElement("Name")).InnerText = dsCustomerDetails.Tables[0].Rows[i]["Name"].ToString();
                                customerMod.AppendChild(outputxmldoc.CreateElement("IsActive")).InnerText = dsCustomerDetails.Tables[0].Rows[i]["IsActive"].ToString();

                                XmlElement termsref = outputxmldoc.CreateElement("TermsRef");
                                customerMod.AppendChild(termsref);
                                // TermsRef is sent with ListID only; termsname serves just as the
                                // gate above.
                                termsref.AppendChild(outputxmldoc.CreateElement("ListID")).InnerText = termsid.Trim();

                                string strxml1 = outputxmldoc.OuterXml;
                                string xml3 = null;
                                
                                try
                                {

                                    Interop.QBXMLRP2.RequestProcessor2 rp1 = CommonUtilities.GetInstance().QBRequestProcessor;
                                    try
                                    {
                                        rp1.EndSession(CommonUtilities.GetInstance().QBSessionTicket);

                                    }
                                    catch
                                    { }
                                    // A fresh session is begun for this request too, replacing the
                                    // ticket stored by the customer-type request.
                                    string ticket1 = CommonUtilities.GetInstance().QBSessionTicket = rp1.BeginSession("", Interop.QBXMLRP2.QBFileMode.qbFileOpenDoNotCare);

                                    xml3 = rp1.ProcessRequest(ticket1, strxml1);
                                    XmlDocument xmldoc1 = new XmlDocument();

                                    xmldoc1.LoadXml(xml3);

                                    foreach (XmlNode nd in xmldoc1.SelectNodes("/QBXML/QBXMLMsgsRs/CustomerModRs"))
                                    {

                                        // Failures are judged and logged the same way as for the
                                        // customer-type response.
                                        string severity = nd.Attributes["statusSeverity"].Value;

                                        if (severity == "Error")
                                        {
                                            errorstatus += severity;
                                            CommonUtilities.GetInstance().InsertErrorLog(nd.Attributes["statusMessage"].Value);

                                        }
                                        else
                                        {
                                            // Incremented once for each non-error CustomerModRs of
                                            // the terms request. The customer-type request does
                                            // not change it.
                                            m_CustomerdtlValue++;
                                        }

                                    }


                                }

                                catch (COMException )
                                {
                                    // Same as for the customer-type request. Rows already sent to
                                    // QuickBooks are not rolled back.
                                    throw;
                                }

                            }

                        }
                        // Closes this row's lookup connection, and the next row opens a new one.
                        // If an exception skips this line, the finally block closes it.
                        dbConn.Close();
                    }
                }
                // The warning is shown once after all rows, however many of them failed.
                if (errorstatus == string.Empty)
                {

                }
                else
                {
                    MessageBox.Show("customer details could not updated to QuickBooks.Please check the error logs.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                try
                {
                    // The local copy is removed, and a failure to delete it is ignored.
                    File.Delete(fullImportFilePath);
                }
                catch { }
                // Reached only when no exception occurred. The device file
                // is removed even if some rows failed in QuickBooks, so those rows are not sent
                // again automatically.
                rapi.DeleteDeviceFile(@"\RewardsPDA_CustomerDetails.xml");
            }
            catch (Exception ex)
            {
                // A device without the file has no customer details to send; any other failure is
                // logged and warned.
                if (copied)
                {
                    // Only ex.Message is logged, with no stack trace or row identifier.
                    CommonUtilities.GetInstance().InsertErrorLog(ex.Message);
                    MessageBox.Show("customer details could not updated to QuickBooks.Please check the error logs.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            finally
            {
                // SqlConnection.Close may be called on a connection that is already closed, so
                // closing dbConn again after the loop's own Close does not throw.
                if (dbConn1 != null)
                    dbConn1.Close();
                if (dbConn != null)
                    dbConn.Close();
            }
        }
        #endregion CustomerToQuickBookQuery

        #endregion Rewards
        }

}
