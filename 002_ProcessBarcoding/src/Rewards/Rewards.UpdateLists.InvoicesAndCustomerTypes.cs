/*
 * Pulls changed invoices and customer types from QuickBooks through qbXML and copies them into the
 * SQL Server tables used by the rewards form. Each public method builds a query for records
 * modified between the day in LastDate and today. It then ends any earlier QuickBooks session,
 * begins a new one whose ticket it keeps in the CommonUtilities singleton, and sends the request.
 * Response statuses marked Error go to the error log. Each returned record is then matched by its
 * QuickBooks ID to an existing row and updated, or inserted as a new row with the current company
 * ID. Invoice lines earn points only for customers inside their renewal window and for
 * point-bearing items that are not discounts, and failures set CatchError to "1" and show a
 * message box.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Net.Sockets;
using Desktop.Communication;
using System.Xml;
using Interop.QBXMLRP2;
using System.Management;
using System.Linq;
using System.Runtime.InteropServices;
namespace Rewards
{
    public partial class Rewards : Form
    {
        #region Local Variables


        #region Global Variable

        /// <summary>
        /// Grid column fields. In the two methods below, locals named Name, FullName, IsActive,
        /// DateCreated, DateModified and Type shadow these fields, so those methods never read or
        /// assign the columns.
        /// </summary>
        private DataGridViewTextBoxColumn QBListID;
        private DataGridViewTextBoxColumn IsActive;
        private DataGridViewTextBoxColumn Name;
        private DataGridViewTextBoxColumn FullName;
        private DataGridViewTextBoxColumn SalesPrice;
        private DataGridViewTextBoxColumn DateCreated;
        private DataGridViewTextBoxColumn DateModified;
        private DataGridViewTextBoxColumn Type;

        #endregion

        #endregion

       

        #region Method for CustomerType

        /// <summary>
        /// Make query for Invoice
        /// </summary>
        public void Invoice()
        {
            // LastDate is parsed with the current culture. A value that does not parse throws
            // here, before any QuickBooks call, and this method does not catch it. Only its day
            // part is sent in the query.
            var lastDate = Convert.ToDateTime(LastDate);
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
            // The qbxml processing instruction carries the qbXML version that the shared utilities
            // report as supported, and QuickBooks reads the request under that version.
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
            var qbXML = doc.CreateElement("QBXML");
            doc.AppendChild(qbXML);
            var msgsRq = doc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(msgsRq);
            // stopOnError makes QuickBooks stop at the first failing request of this message set,
            // which holds just this one query.
            msgsRq.SetAttribute("onError", "stopOnError");

            var invoiceQueryRq = doc.CreateElement("InvoiceQueryRq");
            msgsRq.AppendChild(invoiceQueryRq);
            // The requestID is not used when reading the reply; the response is found by its
            // element path below.
            invoiceQueryRq.SetAttribute("requestID", "72");
            var modifiedDateRangeFilter = doc.CreateElement("ModifiedDateRangeFilter");
            invoiceQueryRq.AppendChild(modifiedDateRangeFilter);
            var fromModifiedDate = doc.CreateElement("FromModifiedDate");
            // Both bounds are sent as days only, and the from-day is the LastDate day itself.
            // Invoices changed earlier on that day come back again, and lines already stored then
            // take the update path.
            modifiedDateRangeFilter.AppendChild(fromModifiedDate).InnerText = lastDate.ToString("yyyy-MM-dd");
            var toModifiedDate = doc.CreateElement("ToModifiedDate");
            modifiedDateRangeFilter.AppendChild(toModifiedDate).InnerText = DateTime.Now.ToString("yyyy-MM-dd");
            var includeLineItems = doc.CreateElement("IncludeLineItems");
            // Line items are needed because points are worked out for each InvoiceLineRet, not for
            // the invoice total.
            invoiceQueryRq.AppendChild(includeLineItems).InnerText = "true";
            string inputXML = doc.OuterXml;

            string response = null;
            RequestProcessor2 rp;
                string ticket;
                try
                {
                    // This method only ends and begins sessions on the shared processor; it does
                    // not open or close the processor's connection.
                    rp = CommonUtilities.GetInstance().QBRequestProcessor;
                    try
                    {
                        
                        // Ends whatever session the stored ticket names. Any exception is
                        // swallowed, so a new session can still be begun after it.
                        rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                    }
                    catch
                    {

                    }

                    // An empty file name with qbFileOpenDoNotCare uses the company file currently
                    // open in QuickBooks. The new ticket is written back to QBSessionTicket, so the
                    // next request ends this session.
                    ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(String.Empty, QBFileMode.qbFileOpenDoNotCare);

                    // Only a COMException from these calls is caught. It flags CatchError and
                    // returns before the database is touched.
                    response = rp.ProcessRequest(ticket, inputXML);

                }
                catch (COMException ex)
                {
                    CatchError = "1";
                    MessageBox.Show("COM Error Description = " + ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                var doc1 = new XmlDocument();
                // A reply that is not well-formed XML makes LoadXml throw, and that exception is
                // not caught by this method.
                doc1.LoadXml(response);
                // One connection serves every lookup and write of this run and is closed once all
                // invoices have been handled.
                var conn = new SqlConnection(DataBasePath);
                conn.Open();

                        // Logs the statusMessage of each InvoiceQueryRs marked Error. Other
                        // severities are not logged, and any returned records are still processed
                        // after an error.
                        foreach (XmlNode oNodeX in doc1.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceQueryRs"))
                        {
                            string statusSeverityAttributeValue = oNodeX.Attributes["statusSeverity"].Value;
                            if (statusSeverityAttributeValue == "Error")
                            {
                                CommonUtilities.GetInstance().InsertErrorLog(oNodeX.Attributes["statusMessage"].Value);
                            }
                        }
                        // Each InvoiceRet is handled on its own. Only invoices whose customer is
                        // inside the renewal window go on to earn points; the rest are skipped
                        // without any write.
                        foreach (XmlNode oNode in doc1.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceQueryRs/InvoiceRet"))
                        {
                            string ItemListID = "";
                            string CustomerListID = "";
                            string RenewalPlus = "";
                            if (oNode.SelectSingleNode("CustomerRef/ListID") != null)
                            {
                                if (oNode.SelectSingleNode("CustomerRef/ListID").InnerText != "")
                                {
                                    CustomerListID = oNode.SelectSingleNode("CustomerRef/ListID").InnerText;
                                    // Reads the customer's RC dates for the current company. The
                                    // company filter is joined in as SQL text, while the list ID
                                    // is bound as a parameter.
                                    var da = new SqlDataAdapter("Select RCJoiningDate,RCExpiryDate,RCRenewalDate from customer where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), conn);
                                    da.SelectCommand.Parameters.AddWithValue("@QBListID", CustomerListID);
                                    var ds = new DataSet();
                                    da.Fill(ds);
                                    // An unknown customer leaves RenewalPlus empty, so that
                                    // invoice is skipped.
                                    if (ds.Tables[0].Rows.Count != 0)
                                    {
                                        // All three dates must be non-empty, although only the
                                        // renewal and expiry dates are compared. A missing joining
                                        // date alone is enough to skip the invoice.
                                        if (ds.Tables[0].Rows[0]["RCRenewalDate"].ToString() != "" && ds.Tables[0].Rows[0]["RCExpiryDate"].ToString() != "" && ds.Tables[0].Rows[0]["RCJoiningDate"].ToString() != "")
                                        {
                                            var RCrenewalDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["RCRenewalDate"].ToString());
                                            var RCexpiryDate = Convert.ToDateTime(ds.Tables[0].Rows[0]["RCExpiryDate"].ToString());
                                            var txndate = Convert.ToDateTime(oNode.SelectSingleNode("TxnDate").InnerText);
                                            // TxnDate must lie in the closed range from renewal to
                                            // expiry. An invoice dated on the renewal day or on
                                            // the expiry day qualifies; one a day after expiry
                                            // does not. If expiry is earlier than renewal, no date
                                            // qualifies.
                                            if (txndate >= RCrenewalDate && RCexpiryDate >= RCrenewalDate && RCexpiryDate >= txndate)
                                            {
                                                RenewalPlus = "True";
                                            }
                                        }
                                    }
                                }
                            }
                            if (RenewalPlus == "True")
                            {
                                // RenewalPlus has done its job once this branch is entered;
                                // clearing it here means it is not read again for this invoice.
                                RenewalPlus = "";
                                // Each line is looked up as an item. A line with a missing or
                                // empty ItemRef/ListID earns nothing.
                                foreach (XmlNode oNode2 in oNode.SelectNodes("InvoiceLineRet"))
                                {
                                    string ItemIsPoint = "";
                                    string PointRatio = "";
                                    string ItemType = "";
                                    string ItemSalesPrice = "";
                                    if (oNode2.SelectSingleNode("ItemRef/ListID") != null)
                                    {
                                        if (oNode2.SelectSingleNode("ItemRef/ListID").InnerText != "")
                                        {
                                            ItemListID = oNode2.SelectSingleNode("ItemRef/ListID").InnerText;
                                            // Reads the point settings of the line's item for the
                                            // current company; only the first matching row is
                                            // used.
                                            var da = new SqlDataAdapter("Select IsPoint,PointRatio,[Type],SalesPrice from Item where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), conn);
                                            da.SelectCommand.Parameters.AddWithValue("@QBListID", ItemListID);
                                            var ds = new DataSet();
                                            da.Fill(ds);
                                            if (ds.Tables[0].Rows.Count != 0)
                                            {
                                                // Type and SalesPrice are taken together, and only
                                                // when Type is non-empty. An item with an empty Type
                                                // keeps an empty SalesPrice, so its line later gets
                                                // empty TxnValue and PointsValue.
                                                if (ds.Tables[0].Rows[0]["Type"].ToString() != "")
                                                {
                                                    ItemType = ds.Tables[0].Rows[0]["Type"].ToString();
                                                    ItemSalesPrice = ds.Tables[0].Rows[0]["SalesPrice"].ToString();
                                                }
                                            }
                                            // Discount items never earn points. A line whose item
                                            // has no row passes this test but stops at the IsPoint
                                            // check, because ItemIsPoint stays empty.
                                            if (ItemType != "Discount")
                                            {

                                                if (ds.Tables[0].Rows.Count != 0)
                                                {
                                                    if (ds.Tables[0].Rows[0]["IsPoint"].ToString() != "")
                                                    {
                                                        ItemIsPoint = ds.Tables[0].Rows[0]["IsPoint"].ToString();
                                                    }
                                                }
                                                // The stored IsPoint must read exactly "True" as
                                                // text.
                                                if (ItemIsPoint == "True")
                                                {
                                                    // A point item with an empty PointRatio writes
                                                    // nothing for this line.
                                                    if (ds.Tables[0].Rows[0]["PointRatio"].ToString() != "")
                                                    {
                                                        PointRatio = ds.Tables[0].Rows[0]["PointRatio"].ToString();
                                                        string TxnLineID = "";
                                                        // Every row written by this method gets the Type
                                                        // "Invoice".
                                                        string Type = "Invoice";
                                                        string RefNumber = "";
                                                        string ItemDescription = "";
                                                        string ItemQuantity = "";
                                                        string TxnValue = "";
                                                        string PointsValue = "";
                                                        string EditSequence = "";
                                                        string CustomerRefListID = "";
                                                        string ItemRefListId = "";
                                                        string BalanceRemaining = "";
                                                        string FName = "";
                                                        // These default to the current time. The invoice's
                                                        // TimeCreated, TimeModified and TxnDate replace them
                                                        // below when present.
                                                        var DateCreated = DateTime.Now;
                                                        var DateModified = DateTime.Now;
                                                        DateTime Date = DateTime.Now;
                                                        // IDKey stays empty unless PointsRegister already
                                                        // holds this TxnLineID. Empty means insert;
                                                        // otherwise the row is updated.
                                                        string IDKey = "";
                                                        if (oNode2.SelectSingleNode("TxnLineID") != null)
                                                        {
                                                            if (oNode2.SelectSingleNode("TxnLineID").InnerText != "")
                                                            {
                                                                TxnLineID = oNode2.SelectSingleNode("TxnLineID").InnerText;
                                                                // PointsRegister's QBTxnID holds the line's
                                                                // TxnLineID rather than an invoice ID, so each
                                                                // invoice line is its own points row. If several
                                                                // rows match, the last one read wins.
                                                                var cmd = new SqlCommand("Select QBTxnID from PointsRegister where QBTxnID=@QBTxnID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), conn);
                                                                cmd.Parameters.AddWithValue("@QBTxnID", TxnLineID);
                                                                SqlDataReader dr1 = cmd.ExecuteReader();
                                                                while (dr1.Read())
                                                                {
                                                                    IDKey = dr1[0].ToString();
                                                                }
                                                                cmd.Dispose();
                                                                dr1.Close();
                                                            }
                                                        }
                                                        // TxnDate, RefNumber, TimeCreated, TimeModified,
                                                        // EditSequence, CustomerRef and BalanceRemaining
                                                        // come from the invoice (oNode). Desc, Quantity,
                                                        // Amount and ItemRef come from the line (oNode2).
                                                        if (oNode.SelectSingleNode("TxnDate") != null)
                                                        {
                                                            if (oNode.SelectSingleNode("TxnDate").InnerText != "")
                                                            {
                                                                // Parsed with the current culture, as are the
                                                                // created and modified times below.
                                                                Date = System.DateTime.Parse(oNode.SelectSingleNode("TxnDate").InnerText);
                                                            }
                                                        }
                                                        if (oNode.SelectSingleNode("RefNumber") != null)
                                                        {
                                                            if (oNode.SelectSingleNode("RefNumber").InnerText != "")
                                                            {
                                                                RefNumber = oNode.SelectSingleNode("RefNumber").InnerText;
                                                            }
                                                        }
                                                        if (oNode2.SelectSingleNode("Desc") != null)
                                                        {
                                                            if (oNode2.SelectSingleNode("Desc").InnerText != "")
                                                            {

                                                                ItemDescription = oNode2.SelectSingleNode("Desc").InnerText;
                                                            }
                                                        }
                                                        if (oNode2.SelectSingleNode("Quantity") != null)
                                                        {
                                                            if (oNode2.SelectSingleNode("Quantity").InnerText != "")
                                                            {
                                                                // Quantity is kept as text and is parsed only when
                                                                // the points are worked out.
                                                                ItemQuantity = oNode2.SelectSingleNode("Quantity").InnerText;
                                                            }
                                                        }
                                                        // When the line has no Amount, or the item has no
                                                        // stored SalesPrice, PointsValue and TxnValue stay
                                                        // empty and the row is still written with empty
                                                        // strings.
                                                        if (oNode2.SelectSingleNode("Amount") != null)
                                                        {
                                                            // Amount must be present, but its value is never
                                                            // used. Points and value come from the item's stored
                                                            // SalesPrice, not from the invoice line.
                                                            if (oNode2.SelectSingleNode("Amount").InnerText != "" && ItemSalesPrice != "")
                                                            {
                                                                TxnValue = ItemSalesPrice;
                                                                // Worked example: with PointRatio 0.5, SalesPrice 20
                                                                // and Quantity 3, PointsValue is 0.5 times 20 times
                                                                // 3 = 30 and TxnValue is 60. With no Quantity the
                                                                // count is 1, giving 10 and 20. These parses use the
                                                                // current culture, and a failure here is outside the
                                                                // try around the write, so it leaves the method.
                                                                var ratio = Convert.ToDouble(PointRatio);
                                                                var sales = Convert.ToDouble(TxnValue);
                                                                var itemqty = ItemQuantity != "" ? Convert.ToDouble(ItemQuantity) : 1;
                                                                // PointsValue is stored as text formatted with the
                                                                // current culture.
                                                                PointsValue = Convert.ToString(ratio * sales * itemqty);
                                                                if (ItemQuantity != "")
                                                                {
                                                                    // TxnValue is recomputed as quantity times unit
                                                                    // price, replacing the unit price set above.
                                                                    TxnValue = Convert.ToString(Convert.ToDouble(ItemQuantity) * Convert.ToDouble(ItemSalesPrice));
                                                                }
                                                                else
                                                                {
                                                                    TxnValue = ItemSalesPrice;
                                                                }
                                                            }
                                                        }
                                                        if (oNode.SelectSingleNode("TimeCreated") != null)
                                                        {
                                                            if (oNode.SelectSingleNode("TimeCreated").InnerText != "")
                                                            {
                                                                DateCreated = Convert.ToDateTime(oNode.SelectSingleNode("TimeCreated").InnerText);

                                                            }
                                                        }
                                                        if (oNode.SelectSingleNode("TimeModified") != null)
                                                        {
                                                            if (oNode.SelectSingleNode("TimeModified").InnerText != "")
                                                            {
                                                                DateModified = Convert.ToDateTime(oNode.SelectSingleNode("TimeModified").InnerText);

                                                            }
                                                        }
                                                        if (oNode.SelectSingleNode("EditSequence") != null)
                                                        {
                                                            if (oNode.SelectSingleNode("EditSequence").InnerText != "")
                                                            {
                                                                // The invoice's EditSequence is stored as read. It
                                                                // is never compared with the stored value, so every
                                                                // run rewrites a matched row.
                                                                EditSequence = oNode.SelectSingleNode("EditSequence").InnerText;
                                                            }
                                                        }
                                                        if (oNode.SelectSingleNode("CustomerRef/ListID") != null)
                                                        {
                                                            if (oNode.SelectSingleNode("CustomerRef/ListID").InnerText != "")
                                                            {
                                                                // This is the same customer ID that passed the
                                                                // renewal test.
                                                                CustomerRefListID = oNode.SelectSingleNode("CustomerRef/ListID").InnerText;
                                                            }
                                                        }
                                                        if (oNode2.SelectSingleNode("ItemRef/ListID") != null)
                                                        {
                                                            if (oNode2.SelectSingleNode("ItemRef/ListID").InnerText != "")
                                                            {
                                                                ItemRefListId = oNode2.SelectSingleNode("ItemRef/ListID").InnerText;
                                                            }
                                                        }
                                                        if (oNode2.SelectSingleNode("ItemRef/FullName") != null)
                                                        {
                                                            if (oNode2.SelectSingleNode("ItemRef/FullName").InnerText != "")
                                                            {
                                                                FName = oNode2.SelectSingleNode("ItemRef/FullName").InnerText;
                                                            }
                                                        }
                                                        if (oNode.SelectSingleNode("BalanceRemaining") != null)
                                                        {
                                                            if (oNode.SelectSingleNode("BalanceRemaining").InnerText != "")
                                                            {
                                                                // The invoice's BalanceRemaining is copied into the
                                                                // points row of each of its qualifying lines.
                                                                BalanceRemaining = oNode.SelectSingleNode("BalanceRemaining").InnerText;
                                                            }
                                                        }
                                                        // Only a failing insert or update is caught here. It
                                                        // flags CatchError, shows one message for that line,
                                                        // and the loop goes on with the next line.
                                                        try
                                                        {
                                                            if (IDKey == "")
                                                            {
                                                                // A new row takes its CompanyID from MidiQBFileID,
                                                                // joined into the SQL text rather than bound. The
                                                                // update instead matches rows through the company
                                                                // filter.
                                                                var cmd = new SqlCommand("Insert into PointsRegister(QBTxnID,Date,Type,QBRefNumber,ItemDescription,ItemQuantity,TxnValue,PointsValue,DateCreated,DateModified,EditSequence,CustomerRefListID,Name,ItemRefListId,BalanceRemaining,CompanyID) values(@QBTxnID,@Date,@Type,@QBRefNumber,@ItemDescription,@ItemQuantity,@TxnValue,@PointsValue,@DateCreated,@DateModified,@EditSequence,@CustomerRefListID,@Name,@ItemRefListId,@BalanceRemaining," + CommonUtilities.GetInstance().MidiQBFileID + ")", conn);
                                                                // Apostrophes are stripped from the ID and text
                                                                // values, and line breaks from the description,
                                                                // before storing. A line with an empty TxnLineID
                                                                // skips the lookup, so it is inserted with an empty
                                                                // QBTxnID as a new row on every run.
                                                                cmd.Parameters.AddWithValue("@QBTxnID", TxnLineID.Trim().Replace("'", ""));
                                                                // Dates are sent as date values of the day alone,
                                                                // so DateCreated and DateModified keep only the
                                                                // day, whatever the machine's culture or the
                                                                // server's date format.
                                                                cmd.Parameters.AddWithValue("@Date", Date.Date);
                                                                cmd.Parameters.AddWithValue("@Type", Type.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                                                                cmd.Parameters.AddWithValue("@QBRefNumber", RefNumber.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@ItemDescription", ItemDescription.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                                                                cmd.Parameters.AddWithValue("@ItemQuantity", ItemQuantity.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@TxnValue", TxnValue.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@PointsValue", PointsValue.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@DateCreated", DateCreated.Date);
                                                                cmd.Parameters.AddWithValue("@DateModified", DateModified.Date);
                                                                cmd.Parameters.AddWithValue("@EditSequence", EditSequence.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@CustomerRefListID", CustomerRefListID.Trim().Replace("'", ""));
                                                                // The item's FullName is written to the Name column
                                                                // only on insert; the update leaves Name as first
                                                                // written.
                                                                cmd.Parameters.AddWithValue("@Name", FName);
                                                                cmd.Parameters.AddWithValue("@ItemRefListId", ItemRefListId.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@BalanceRemaining", BalanceRemaining.Trim().Replace("'", ""));
                                                                cmd.ExecuteNonQuery();
                                                            }
                                                            else
                                                            {
                                                                // Rewrites every stored field except Name. A line
                                                                // whose item or customer changed in QuickBooks is
                                                                // therefore updated in place.
                                                                var cmd = new SqlCommand("Update PointsRegister set Date =@Date,Type=@Type,QBRefNumber= @QBRefNumber,ItemDescription=@ItemDescription,ItemQuantity=@ItemQuantity,TxnValue=@TxnValue,PointsValue=@PointsValue,DateCreated=@DateCreated,DateModified=@DateModified,EditSequence=@EditSequence,CustomerRefListID=@CustomerRefListID,ItemRefListId=@ItemRefListId,BalanceRemaining=@BalanceRemaining where QBTxnID=@QBTxnID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), conn);
                                                                cmd.Parameters.AddWithValue("@Date", Date.Date);
                                                                cmd.Parameters.AddWithValue("@Type", Type.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@QBRefNumber", RefNumber.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@ItemDescription", ItemDescription.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                                                                cmd.Parameters.AddWithValue("@ItemQuantity", ItemQuantity.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@TxnValue", TxnValue.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@PointsValue", PointsValue.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@DateCreated", DateCreated.Date);
                                                                cmd.Parameters.AddWithValue("@DateModified", DateModified.Date);
                                                                cmd.Parameters.AddWithValue("@EditSequence", EditSequence.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@CustomerRefListID", CustomerRefListID.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@ItemRefListId", ItemRefListId.Trim().Replace("'", ""));
                                                                cmd.Parameters.AddWithValue("@BalanceRemaining", BalanceRemaining.Trim().Replace("'", ""));
                                                                // IDKey was read from this same QBTxnID column, so
                                                                // this selects the row the lookup found.
                                                                cmd.Parameters.AddWithValue("@QBTxnID", IDKey.ToString());
                                                                cmd.ExecuteNonQuery();
                                                            }

                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            CatchError = "1";
                                                            MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                                                        }
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    
                    // Closes the connection opened for this run, after both loops have finished.
                    conn.Close();
        }

        /// <summary>
        /// Runs the same steps as Invoice for customer types: the same session handling, then one
        /// insert or update for each CustomerTypeRet, keyed on its ListID.
        /// </summary>
        public void CustomerTypeQuery()
        {
            // Parsed as in Invoice. A LastDate that does not parse throws before either try block.
            var lastDate = Convert.ToDateTime(LastDate);
                       
            var doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
            var qbXML = doc.CreateElement("QBXML");
            doc.AppendChild(qbXML);
            var qbXMLMsgsRq = doc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
            var customerTypeQueryRq = doc.CreateElement("CustomerTypeQueryRq");
            qbXMLMsgsRq.AppendChild(customerTypeQueryRq);
            customerTypeQueryRq.SetAttribute("requestID", "72");
            var activeStatus = doc.CreateElement("ActiveStatus");
            // ActiveStatus All returns inactive types too, so a deactivated type is written to
            // IsActive.
            customerTypeQueryRq.AppendChild(activeStatus).InnerText = "All";
            var fromModifiedDate1 = doc.CreateElement("FromModifiedDate");
            // Unlike the invoice query, the modified-date bounds sit directly in the request, with
            // no filter element around them.
            customerTypeQueryRq.AppendChild(fromModifiedDate1).InnerText = lastDate.ToString("yyyy-MM-dd");
            var toModifiedDate1 = doc.CreateElement("ToModifiedDate");
            customerTypeQueryRq.AppendChild(toModifiedDate1).InnerText = DateTime.Now.ToString("yyyy-MM-dd");
            
            string inputXML = doc.OuterXml;
            string response = null;
            RequestProcessor2 rp;
            string ticket;
                try
                {
                    rp = CommonUtilities.GetInstance().QBRequestProcessor;
                    try
                    {
                        // Uses the same end-then-begin order as Invoice. The ticket is shared, so
                        // whichever of the two methods ran last holds the open session.
                        rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                    }
                    catch
                    {

                    }

                    ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(String.Empty, QBFileMode.qbFileOpenDoNotCare);

                    response = rp.ProcessRequest(ticket, inputXML);
                }
                catch (COMException ex)
                {
                    CatchError = "1";
                    MessageBox.Show("COM Error Description = " + ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                var doc1 = new XmlDocument();
                // Parsing happens before the try below, so a reply that is not well-formed XML is
                // not caught by it.
                doc1.LoadXml(response);
            // Everything from here on, including each write, shares one catch. The first failure
            // stops the remaining customer types, unlike Invoice, which goes on after a failed
            // line write.
            try
            {
                var conn = new SqlConnection(DataBasePath);
                conn.Open();
                // Logs the statusMessage of each CustomerTypeQueryRs marked Error; returned types
                // are still written after it.
                foreach (XmlNode oNodeX in doc1.SelectNodes("/QBXML/QBXMLMsgsRs/CustomerTypeQueryRs"))
                {
                    string statusSeverityAttributeValue = oNodeX.Attributes["statusSeverity"].Value;
                    if (statusSeverityAttributeValue == "Error")
                        CommonUtilities.GetInstance().InsertErrorLog(oNodeX.Attributes["statusMessage"].Value);

                }
                foreach (XmlNode oNode in doc1.SelectNodes("/QBXML/QBXMLMsgsRs/CustomerTypeQueryRs/CustomerTypeRet"))
                {
                    string ListID = "";
                    string Name = "";
                    string FullName = "";
                    string IsActive = "";
                    string IDKey = "";
                    if (oNode.SelectSingleNode("ListID") != null)
                    {
                        if (oNode.SelectSingleNode("ListID").InnerText != "")
                        {
                            ListID = oNode.SelectSingleNode("ListID").InnerText;
                            // IDKey becomes non-empty exactly when this ListID already exists for
                            // the current company.
                            var cmd = new SqlCommand("Select distinct(QBListID) from customertype where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), conn);
                            cmd.Parameters.AddWithValue("@QBListID", ListID);
                            SqlDataReader dr1 = cmd.ExecuteReader();
                            while (dr1.Read())
                            {
                                IDKey = dr1[0].ToString();
                            }
                            dr1.Close();
                            cmd.Dispose();
                        }
                    }
                    if (oNode.SelectSingleNode("Name") != null)
                    {
                        if (oNode.SelectSingleNode("Name").InnerText != "")
                        {
                            Name = oNode.SelectSingleNode("Name").InnerText;
                        }
                    }
                    if (oNode.SelectSingleNode("FullName") != null)
                    {
                        if (oNode.SelectSingleNode("FullName").InnerText != "")
                        {
                            FullName = oNode.SelectSingleNode("FullName").InnerText;
                        }
                    }
                    if (oNode.SelectSingleNode("IsActive") != null)
                    {
                        if (oNode.SelectSingleNode("IsActive").InnerText != "")
                        {
                            IsActive = oNode.SelectSingleNode("IsActive").InnerText;
                            // The value "true" is stored as "True"; any other value, such as
                            // "false", is stored trimmed but otherwise as received.
                            if (IsActive.Trim() == "true")
                            {
                                IsActive = "True";
                            }
                        }
                    }
                    
                    // IDKey picks the statement: an update by QBListID under the company filter,
                    // or an insert with CompanyID from MidiQBFileID. The using block disposes the
                    // command after each record.
                    using (var cmd = IDKey != "" ? new SqlCommand("update customertype set Name=@Name,FullName=@FullName,IsActive=@IsActive where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), conn) : new SqlCommand("Insert into customertype(QBListID,Name,FullName,IsActive,CompanyID)values(@QBListID,@Name,@FullName,@IsActive," + CommonUtilities.GetInstance().MidiQBFileID + ")", conn))
                    {
                        // For an update, IDKey equals the looked-up ListID, so both branches bind
                        // the same ID; only the insert path strips apostrophes from it.
                        cmd.Parameters.AddWithValue("@QBListID", IDKey != "" ? IDKey.ToString() : ListID.Trim().Replace("'", ""));
                        cmd.Parameters.AddWithValue("@Name", Name.Trim().Replace("'", ""));
                        cmd.Parameters.AddWithValue("@FullName", FullName.Trim().Replace("'", ""));
                        // When the reply has no IsActive element, an empty string is written.
                        cmd.Parameters.AddWithValue("@IsActive", IsActive.Trim());
                        cmd.ExecuteNonQuery();
                    }
                }
                // Reached only when every customer type was written without an exception.
                conn.Close();
            }
            catch (Exception ex)
            {
                // Sets the CatchError flag that is shared across the class; nothing in these
                // methods clears it.
                CatchError = "1";
                MessageBox.Show(ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);


            }

        }

        #endregion
}
}
