/*
 * Pulls changed sales receipts and sales reps from QuickBooks through the qbXML request processor
 * and copies them into SQL Server tables. SalesReceipt and SalesRep follow the same path. Each
 * builds a qbXML query covering the days from LastDate to today. Each ends any session held in the
 * shared CommonUtilities ticket, opens a new one and sends the request. Each then logs any "Error"
 * status to ConnectionErroLog and inserts or updates one table row per returned record.
 * ReadingDate reads the stored last-update text from a file and shows it in the form's label.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Windows.Forms;
using System.Xml;
using System.Net.Sockets;
using System.Security.Principal;
using System.Management;
using System.Data;
using System.Data.SqlClient;

namespace Rewards
{
    public partial class Rewards : System.Windows.Forms.Form
    {
        #region Function to Record SalesReceipt From QuickBooks
        /// <summary>
        /// Only receipt lines that pass every gate reach PointsRegister: the customer must be
        /// flagged by the renewal-date check, the item must not be of type "Discount", IsPoint must
        /// read "True" and PointRatio must be set. Each line that passes is written as one row,
        /// keyed by its TxnLineID.
        /// </summary>
        public void SalesReceipt()
        {
            // LastDate is parsed with Convert.ToDateTime, so its text must be a date the current
            // culture can read; otherwise this throws before any request is built.
            DateTime iniDate = Convert.ToDateTime(LastDate);
            System.Xml.XmlDocument inputXMLDoc = new System.Xml.XmlDocument();
            inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));
            // The version in this processing instruction comes from CommonUtilities, so the
            // request's element layout has to be one that version accepts.
            inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));

            System.Xml.XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
            inputXMLDoc.AppendChild(qbXML);
            System.Xml.XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            // With stopOnError, QuickBooks stops at the first failing request; there is only one
            // request here, so a failure shows up as the "Error" status read below.
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

            //Query SalesReceipt
            System.Xml.XmlElement SRQ = inputXMLDoc.CreateElement("SalesReceiptQueryRq");
            qbXMLMsgsRq.AppendChild(SRQ);
            SRQ.SetAttribute("requestID", "1");

            //DateRange
            System.Xml.XmlElement ModifiedDateRangeFilter = inputXMLDoc.CreateElement("ModifiedDateRangeFilter");
            SRQ.AppendChild(ModifiedDateRangeFilter);
            System.Xml.XmlElement FromModifiedDate = inputXMLDoc.CreateElement("FromModifiedDate");
            // Both ends of the range are whole days in yyyy-MM-dd form, so every receipt modified
            // at any time on LastDate's day, up to today, is returned again on each run.
            ModifiedDateRangeFilter.AppendChild(FromModifiedDate).InnerText = iniDate.ToString("yyyy-MM-dd");
            System.Xml.XmlElement ToModifiedDate = inputXMLDoc.CreateElement("ToModifiedDate");
            ModifiedDateRangeFilter.AppendChild(ToModifiedDate).InnerText = System.DateTime.Now.ToString("yyyy-MM-dd");

            //Include Line Items
            System.Xml.XmlElement IncludeLineItems= inputXMLDoc.CreateElement("IncludeLineItems");
            // Without IncludeLineItems the response carries no SalesReceiptLineRet nodes, and the
            // per-line loop below would find nothing to record.
            SRQ.AppendChild(IncludeLineItems).InnerText = "true";

            string inputXMLDocIn = inputXMLDoc.OuterXml;
            string responseStr = null;
            try
            {
                Interop.QBXMLRP2.RequestProcessor2 QBRequestProcessor = CommonUtilities.GetInstance().QBRequestProcessor;

                try
                {
                    // Any session left open under the stored ticket is ended first; errors are
                    // swallowed because the ticket may be empty or already closed.
                    QBRequestProcessor.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                }
                catch
                {
                }
                string CompanyTitle = string.Empty;
                // The new ticket is written back into CommonUtilities, so the next call to this
                // method or to SalesRep ends this session before it opens its own. The company
                // file name passed here is an empty string.
                string QBSessionticket = CommonUtilities.GetInstance().QBSessionTicket = QBRequestProcessor.BeginSession(CompanyTitle, Interop.QBXMLRP2.QBFileMode.qbFileOpenDoNotCare);
                responseStr = QBRequestProcessor.ProcessRequest(QBSessionticket, inputXMLDocIn);
            }

            catch (System.Runtime.InteropServices.COMException ex)
            {
                // Only COM errors from the request processor are caught here; the method returns
                // before touching the database, so nothing is written for this run.
                MessageBox.Show("COM Error Description = " + ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            System.Xml.XmlDocument outputXMLDoc = new System.Xml.XmlDocument();
            // The whole response is parsed in memory; the two XPath loops below both read from
            // this one document.
            outputXMLDoc.LoadXml(responseStr);
            // One connection serves every lookup, insert and update in the method and is closed
            // only at the end. Each SqlDataReader is closed before the next command runs on it.
            SqlConnection objSQlcon = new SqlConnection(DataBasePath);
            objSQlcon.Open();

            // Each query response whose statusSeverity is "Error" adds one row to
            // ConnectionErroLog, tagged with the Windows account and the company file ID. Other
            // severities are ignored, and the record loop below runs in every case.
            foreach (System.Xml.XmlNode PointsRec in outputXMLDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptQueryRs"))
            {
                string statusCode = PointsRec.Attributes["statusSeverity"].Value;
                if (statusCode == ("Error"))
                {
                    try
                    {
                        string statusMessage = PointsRec.Attributes["statusMessage"].Value;
                        string lmaClientID = WindowsIdentity.GetCurrent().Name;

                        string ErrorSql = "Insert into ConnectionErroLog(ClientID,ErrorMessage,TimeOfError,CompanyID) values (@ClientID,@ErrorMessage,@TimeOfError,@CompanyID)";
                        SqlCommand sqlErrCommand = new SqlCommand(ErrorSql, objSQlcon);
                        sqlErrCommand.Parameters.AddWithValue("@ClientID", lmaClientID);
                        sqlErrCommand.Parameters.AddWithValue("@ErrorMessage", statusMessage);
                        // TimeOfError is the day only, so errors from the same day can't be
                        // ordered by this column.
                        sqlErrCommand.Parameters.AddWithValue("@TimeOfError", System.DateTime.Now.Date);
                        sqlErrCommand.Parameters.AddWithValue("@CompanyID", CommonUtilities.GetInstance().MidiQBFileID);
                        sqlErrCommand.ExecuteNonQuery();
                        sqlErrCommand.Dispose();
                    }

                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, CommonUtilities.ApplicationName);
                    }
                }
            }

            // Each SalesReceiptRet is handled on its own. The customer check decides whether any
            // of its lines are looked at.
            foreach (System.Xml.XmlNode PointsRec in outputXMLDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptQueryRs/SalesReceiptRet"))
            {
                string itemListID = "";
                string custListID = "";
                string custExpired = "";
                //--[Customer Renewed or Not]----
                if (PointsRec.SelectSingleNode("CustomerRef/ListID") != null)
                {
                    if (PointsRec.SelectSingleNode("CustomerRef/ListID").InnerText != "")
                    {
                        custListID = PointsRec.SelectSingleNode("CustomerRef/ListID").InnerText;
                        // GetCompanyIDCriteria is appended so the customer is matched only within
                        // the current company file. Only the first matching row is used.
                        SqlDataAdapter renGetAdapt = new SqlDataAdapter("Select RCJoiningDate,RCExpiryDate,RCRenewalDate from customer where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), objSQlcon);
                        renGetAdapt.SelectCommand.Parameters.AddWithValue("@QBListID", custListID);
                        DataSet renGetDS = new DataSet();
                        renGetAdapt.Fill(renGetDS);
                        if (renGetDS.Tables[0].Rows.Count != 0)
                        {
                            // All three dates must be present, although only RCRenewalDate and
                            // RCExpiryDate take part in the comparison; a customer with any of
                            // them blank is never flagged.
                            if (((renGetDS.Tables[0].Rows[0]["RCRenewalDate"].ToString() != "") && (renGetDS.Tables[0].Rows[0]["RCExpiryDate"].ToString() != "")) && (renGetDS.Tables[0].Rows[0]["RCJoiningDate"].ToString() != ""))
                            {
                                DateTime RCRenewDate = Convert.ToDateTime(renGetDS.Tables[0].Rows[0]["RCRenewalDate"].ToString());
                                DateTime RCExpDate = Convert.ToDateTime(renGetDS.Tables[0].Rows[0]["RCExpiryDate"].ToString());
                                DateTime SaleTxnDate = Convert.ToDateTime(PointsRec.SelectSingleNode("TxnDate").InnerText);
                                //-----------------[check condition]---
                                if ((SaleTxnDate >= RCRenewDate) && (RCExpDate >= RCRenewDate) && (RCExpDate >= SaleTxnDate))
                                {
                                    custExpired = "True";
                                }
                            }
                        }
                    }
                }

                // The flag is cleared at once, so it cannot carry into the next receipt; it is
                // also re-declared per receipt.
                if (custExpired == "True")
                {
                    custExpired = "";
                    // Each line's item is looked up in the local Item table; lines with no ItemRef
                    // ListID are skipped.
                    foreach (System.Xml.XmlNode itemNode in PointsRec.SelectNodes("SalesReceiptLineRet"))
                    {
                        string PointItem = "";
                        string PointRatio = "";
                        string itemType = "";
                        string itemAmt = "";
                        if (itemNode.SelectSingleNode("ItemRef/ListID") != null)
                        {
                            if (itemNode.SelectSingleNode("ItemRef/ListID").InnerText != "")
                            {
                                itemListID = itemNode.SelectSingleNode("ItemRef/ListID").InnerText;
                                // Type and SalesPrice are taken only when Type is non-empty. An
                                // item with no row, or with a blank Type, leaves itemType empty
                                // and so passes the Discount check.
                                SqlDataAdapter daAmtAdapt = new SqlDataAdapter("Select IsPoint,PointRatio,[Type],SalesPrice from Item where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), objSQlcon);
                                daAmtAdapt.SelectCommand.Parameters.AddWithValue("@QBListID", itemListID);
                                DataSet daAmtDS = new DataSet();
                                daAmtAdapt.Fill(daAmtDS);
                                if (daAmtDS.Tables[0].Rows.Count != 0)
                                {
                                    if (daAmtDS.Tables[0].Rows[0]["Type"].ToString() != "")
                                    {
                                        itemType = daAmtDS.Tables[0].Rows[0]["Type"].ToString();
                                        itemAmt = daAmtDS.Tables[0].Rows[0]["SalesPrice"].ToString();
                                    }
                                }
                                // Discount lines never earn points. Non-discount items still need
                                // IsPoint to read "True", which a bit column gives through
                                // ToString.
                                if (itemType != "Discount")
                                {
                                    if (daAmtDS.Tables[0].Rows.Count != 0)
                                    {
                                        if (daAmtDS.Tables[0].Rows[0]["IsPoint"].ToString() != "")
                                        {
                                            PointItem = daAmtDS.Tables[0].Rows[0]["IsPoint"].ToString();
                                        }
                                    }
                                    // PointItem can only be "True" when the item row exists, so
                                    // the Rows[0] reads below always have a row.
                                    if (PointItem == "True")
                                    {
                                        if (daAmtDS.Tables[0].Rows[0]["PointRatio"].ToString() != "")
                                        {
                                            PointRatio = daAmtDS.Tables[0].Rows[0]["PointRatio"].ToString();

                                            // The three dates default to now and stay so when the
                                            // receipt has no TxnDate, TimeCreated or TimeModified;
                                            // every other field defaults to an empty string.
                                            string qbtxnID = ""; string qbtxnType = "SalesReceipt"; string qbtxnRefNumber = ""; string itemDesc = "";
                                            string itemQty = ""; string TxnValue = ""; string pointsValue = ""; DateTime txndate = DateTime.Now;
                                            DateTime dateCreated = DateTime.Now; DateTime dateModified = DateTime.Now; string editSequence = "";
                                            string qbCustomerID = ""; string qbitemID = ""; string qbfullName = ""; string qbBalanceRemaining = "";
                                            string qbtxnIDChk = "";

                                            if (itemNode.SelectSingleNode("TxnLineID") != null)
                                            {
                                                if (itemNode.SelectSingleNode("TxnLineID").InnerText != "")
                                                {
                                                    // The line's TxnLineID is the PointsRegister key, so
                                                    // repeated runs over the same date range update a
                                                    // line's row instead of adding a second one. A line
                                                    // without a TxnLineID leaves qbtxnIDChk empty and is
                                                    // always inserted.
                                                    qbtxnID = itemNode.SelectSingleNode("TxnLineID").InnerText;
                                                    SqlCommand qbtxnidCheck = new SqlCommand("Select QBTxnID from PointsRegister where QBTxnID=@QBTxnID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), objSQlcon);
                                                    qbtxnidCheck.Parameters.AddWithValue("@QBTxnID", qbtxnID);
                                                    // If several rows share the ID within the company,
                                                    // the last one read wins; only whether one exists
                                                    // matters.
                                                    SqlDataReader qbtxnChkReader = qbtxnidCheck.ExecuteReader();
                                                    while (qbtxnChkReader.Read())
                                                    {
                                                        qbtxnIDChk = qbtxnChkReader[0].ToString();
                                                    }
                                                    qbtxnidCheck.Dispose();
                                                    qbtxnChkReader.Close();
                                                }
                                            }
                                            if (PointsRec.SelectSingleNode("TxnDate") != null)
                                            {
                                                if (PointsRec.SelectSingleNode("TxnDate").InnerText != "")
                                                {
                                                    txndate = DateTime.Parse(PointsRec.SelectSingleNode("TxnDate").InnerText);
                                                }
                                            }
                                            if (PointsRec.SelectSingleNode("RefNumber") != null)
                                            {
                                                if (PointsRec.SelectSingleNode("RefNumber").InnerText != "")
                                                {
                                                    qbtxnRefNumber = PointsRec.SelectSingleNode("RefNumber").InnerText;
                                                }
                                            }
                                            if (itemNode.SelectSingleNode("Desc") != null)
                                            {
                                                if (itemNode.SelectSingleNode("Desc").InnerText != "")
                                                {
                                                    itemDesc = itemNode.SelectSingleNode("Desc").InnerText;
                                                }
                                            }
                                            if (itemNode.SelectSingleNode("Quantity") != null)
                                            {
                                                if (itemNode.SelectSingleNode("Quantity").InnerText != "")
                                                {
                                                    itemQty = itemNode.SelectSingleNode("Quantity").InnerText;
                                                }
                                            }
                                            // Without an Amount, or without a stored SalesPrice of
                                            // the item, the line is still written, with empty
                                            // TxnValue and PointsValue.
                                            if (itemNode.SelectSingleNode("Amount") != null)
                                            {
                                                // Points use the item's stored SalesPrice, not the
                                                // line's Amount; Amount only has to be present and
                                                // non-empty. Example: PointRatio 0.5, SalesPrice 20,
                                                // Quantity 3 gives PointsValue 0.5 × 20 × 3 = 30.
                                                // With no quantity, qty counts as 1. Numbers are
                                                // parsed and printed with the current culture.
                                                if (itemNode.SelectSingleNode("Amount").InnerText != "" && itemAmt != "")
                                                {
                                                    TxnValue = itemAmt;

                                                    double buyingPointRatio = Convert.ToDouble(PointRatio);
                                                    double buyAmt = Convert.ToDouble(TxnValue);
                                                    double qty = itemQty != "" ? Convert.ToDouble(itemQty) : 1;
                                                    pointsValue = Convert.ToString(buyingPointRatio * buyAmt * qty);

                                                    // TxnValue becomes price times quantity: in the
                                                    // example above, 20 × 3 = 60. Without a quantity it
                                                    // stays the unit price.
                                                    if (itemQty != "")
                                                    {
                                                        TxnValue = Convert.ToString(Convert.ToDouble(itemQty) * Convert.ToDouble(itemAmt));
                                                    }
                                                    else
                                                    {
                                                        TxnValue = itemAmt;
                                                    }

                                                    itemAmt = "";
                                                }
                                            }
                                            if (PointsRec.SelectSingleNode("TimeCreated") != null)
                                            {
                                                if (PointsRec.SelectSingleNode("TimeCreated").InnerText != "")
                                                {
                                                    dateCreated = Convert.ToDateTime(PointsRec.SelectSingleNode("TimeCreated").InnerText);
                                                }
                                            }
                                            if (PointsRec.SelectSingleNode("TimeModified") != null)
                                            {
                                                if (PointsRec.SelectSingleNode("TimeModified").InnerText != "")
                                                {
                                                    dateModified = Convert.ToDateTime(PointsRec.SelectSingleNode("TimeModified").InnerText);
                                                }
                                            }
                                            if (PointsRec.SelectSingleNode("EditSequence") != null)
                                            {
                                                if (PointsRec.SelectSingleNode("EditSequence").InnerText != "")
                                                {
                                                    editSequence = PointsRec.SelectSingleNode("EditSequence").InnerText;
                                                }
                                            }

                                            if (PointsRec.SelectSingleNode("CustomerRef/ListID") != null)
                                            {
                                                if (PointsRec.SelectSingleNode("CustomerRef/ListID").InnerText != "")
                                                {
                                                    qbCustomerID = PointsRec.SelectSingleNode("CustomerRef/ListID").InnerText;
                                                }
                                            }
                                            if (itemNode.SelectSingleNode("ItemRef/ListID") != null)
                                            {
                                                if (itemNode.SelectSingleNode("ItemRef/ListID").InnerText != "")
                                                {
                                                    qbitemID = itemNode.SelectSingleNode("ItemRef/ListID").InnerText;
                                                }
                                            }

                                            if (itemNode.SelectSingleNode("ItemRef/FullName") != null)
                                            {
                                                if (itemNode.SelectSingleNode("ItemRef/FullName").InnerText != "")
                                                {
                                                    qbfullName = itemNode.SelectSingleNode("ItemRef/FullName").InnerText;
                                                }
                                            }
                                            if (PointsRec.SelectSingleNode("BalanceRemaining") != null)
                                            {
                                                if (PointsRec.SelectSingleNode("BalanceRemaining").InnerText != "")
                                                {
                                                    qbBalanceRemaining = PointsRec.SelectSingleNode("BalanceRemaining").InnerText;
                                                }
                                            }

                                            try
                                            {
                                                // An empty qbtxnIDChk means no row has this line ID
                                                // yet, so a new row is inserted with CompanyID;
                                                // otherwise the existing row is overwritten.
                                                if (qbtxnIDChk == "")
                                                {
                                                    string myPointsSql = "Insert into PointsRegister(QBTxnID,Date,Type,QBRefNumber,ItemDescription,ItemQuantity,TxnValue,PointsValue,DateCreated,DateModified,EditSequence,CustomerRefListID,Name,ItemRefListId,BalanceRemaining,CompanyID) values(@QBTxnID," +
                                                                                                        "@Date,@Type,@QBRefNumber,@ItemDescription,@ItemQuantity," +
                                                                                                     "@TxnValue,@PointsValue,@DateCreated,@DateModified," +
                                                                                                     "@EditSequence,@CustomerRefListID,@Name,@ItemRefListId,@BalanceRemaining,@CompanyID)";


                                                    SqlCommand myPointsCMD = new SqlCommand(myPointsSql, objSQlcon);
                                                    // String values are trimmed and stripped of single
                                                    // quotes before they are stored, so stored IDs and
                                                    // texts never contain a quote character.
                                                    myPointsCMD.Parameters.AddWithValue("@QBTxnID", qbtxnID.Trim().Replace("'", ""));
                                                    // Dates go in as date values of the day alone,
                                                    // whatever the machine's culture or the server's
                                                    // date format.
                                                    myPointsCMD.Parameters.AddWithValue("@Date", txndate.Date);
                                                    myPointsCMD.Parameters.AddWithValue("@Type", qbtxnType.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@QBRefNumber", qbtxnRefNumber.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@ItemDescription", itemDesc.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@ItemQuantity", itemQty.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@TxnValue", TxnValue.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@PointsValue", pointsValue.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@DateCreated", dateCreated.Date);
                                                    myPointsCMD.Parameters.AddWithValue("@DateModified", dateModified.Date);
                                                    myPointsCMD.Parameters.AddWithValue("@EditSequence", editSequence.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@CustomerRefListID", qbCustomerID.Trim().Replace("'", ""));
                                                    // Name is stored as the item's full name exactly as
                                                    // QuickBooks sent it, without the trimming the other
                                                    // fields get.
                                                    myPointsCMD.Parameters.AddWithValue("@Name", qbfullName);
                                                    myPointsCMD.Parameters.AddWithValue("@ItemRefListId", qbitemID.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@BalanceRemaining", qbBalanceRemaining.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@CompanyID", CommonUtilities.GetInstance().MidiQBFileID);
                                                    myPointsCMD.ExecuteNonQuery();
                                                }
                                                else
                                                {
                                                    // The update rewrites every column except Name and
                                                    // CompanyID; those keep the values from the first
                                                    // insert.
                                                    string myPointsSql = "Update PointsRegister set Date =@Date,Type=@Type," +
                                                                            "QBRefNumber= @QBRefNumber,ItemDescription=@ItemDescription,ItemQuantity=@ItemQuantity,TxnValue=@TxnValue," +
                                                                            "PointsValue=@PointsValue,DateCreated=@DateCreated,DateModified=@DateModified," +
                                                                            "EditSequence=@EditSequence,CustomerRefListID=@CustomerRefListID,ItemRefListId=@ItemRefListId,BalanceRemaining=@BalanceRemaining" +
                                                                            " where QBTxnID=@QBTxnIDChk and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();

                                                    SqlCommand myPointsCMD = new SqlCommand(myPointsSql, objSQlcon);
                                                    myPointsCMD.Parameters.AddWithValue("@Date", txndate.Date);
                                                    myPointsCMD.Parameters.AddWithValue("@Type", qbtxnType.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@QBRefNumber", qbtxnRefNumber.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@ItemDescription", itemDesc.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@ItemQuantity", itemQty.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@TxnValue", TxnValue.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@PointsValue", pointsValue.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@DateCreated", dateCreated.Date);
                                                    myPointsCMD.Parameters.AddWithValue("@DateModified", dateModified.Date);
                                                    myPointsCMD.Parameters.AddWithValue("@EditSequence", editSequence.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@CustomerRefListID", qbCustomerID.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@ItemRefListId", qbitemID.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@BalanceRemaining", qbBalanceRemaining.Trim().Replace("'", ""));
                                                    myPointsCMD.Parameters.AddWithValue("@QBTxnIDChk", qbtxnIDChk);
                                                    myPointsCMD.ExecuteNonQuery();
                                                }
                                            }
                                            catch (Exception myError)
                                            {
                                                // A failed insert or update only shows a message;
                                                // the loop goes on with the next line, so one bad
                                                // line does not stop the rest.
                                                MessageBox.Show(myError.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The connection is closed only when the loops finish; it is not in a try block.
            objSQlcon.Close();
        }
        #endregion

        #region Function to Record SalesRepresentative From QuickBooks
        /// <summary>
        /// Copies sales reps changed since LastDate into the SalesRep table, keyed by QuickBooks
        /// ListID within the current company file. Session handling and error logging match
        /// SalesReceipt.
        /// </summary>
        public void SalesRep()
        {
            DateTime iniDate = Convert.ToDateTime(LastDate);
            System.Xml.XmlDocument inputXMLDoc = new System.Xml.XmlDocument();
            inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));
            inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));

            System.Xml.XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
            inputXMLDoc.AppendChild(qbXML);
            System.Xml.XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

            //Query SalesRep .
            System.Xml.XmlElement SRQ = inputXMLDoc.CreateElement("SalesRepQueryRq");
            qbXMLMsgsRq.AppendChild(SRQ);
            SRQ.SetAttribute("requestID", "1");

            //DateRange
            System.Xml.XmlElement FromModifiedDate = inputXMLDoc.CreateElement("FromModifiedDate");
            // Here FromModifiedDate and ToModifiedDate sit directly under SalesRepQueryRq, with no
            // ModifiedDateRangeFilter wrapper as in the receipt query.
            SRQ.AppendChild(FromModifiedDate).InnerText = iniDate.ToString("yyyy-MM-dd");
            System.Xml.XmlElement ToModifiedDate = inputXMLDoc.CreateElement("ToModifiedDate");
            SRQ.AppendChild(ToModifiedDate).InnerText = System.DateTime.Now.ToString("yyyy-MM-dd");

            string inputXMLDocIn = inputXMLDoc.OuterXml;
            string responseStr = null;
            try
            {
                Interop.QBXMLRP2.RequestProcessor2 QBRequestProcessor = CommonUtilities.GetInstance().QBRequestProcessor;

                try
                {
                    QBRequestProcessor.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                }
                catch
                {
                }
                string CompanyTitle = string.Empty;
                // As in SalesReceipt, the ticket is stored back so the next query can end this
                // session first.
                string QBSessionticket = CommonUtilities.GetInstance().QBSessionTicket = QBRequestProcessor.BeginSession(CompanyTitle, Interop.QBXMLRP2.QBFileMode.qbFileOpenDoNotCare);
                responseStr = QBRequestProcessor.ProcessRequest(QBSessionticket, inputXMLDocIn);
            }

            catch (System.Runtime.InteropServices.COMException ex)
            {
                MessageBox.Show("COM Error Description = " + ex.Message,CommonUtilities.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                return;
            }


            System.Xml.XmlDocument outputXMLDoc = new System.Xml.XmlDocument();
            outputXMLDoc.LoadXml(responseStr);

            // Unlike SalesReceipt, all database work is inside this try. An exception on any rep
            // stops the remaining reps and shows one message.
            try
            {
                SqlConnection objSQlcon = new SqlConnection(DataBasePath);
                objSQlcon.Open();
                foreach (System.Xml.XmlNode instanceCheck in outputXMLDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesRepQueryRs"))
                {
                    string statusCode = instanceCheck.Attributes["statusSeverity"].Value;
                    if (statusCode == ("Error"))
                    {
                        try
                        {
                            string statusMessage = instanceCheck.Attributes["statusMessage"].Value;
                            string lmaClientID = WindowsIdentity.GetCurrent().Name;

                            string ErrorSql = "Insert into ConnectionErroLog(ClientID,ErrorMessage,TimeOfError,CompanyID) values (@ClientID,@ErrorMessage,@TimeOfError,@CompanyID)";
                            SqlCommand sqlErrCommand = new SqlCommand(ErrorSql, objSQlcon);
                            sqlErrCommand.Parameters.AddWithValue("@ClientID", lmaClientID);
                            sqlErrCommand.Parameters.AddWithValue("@ErrorMessage", statusMessage);
                            sqlErrCommand.Parameters.AddWithValue("@TimeOfError", System.DateTime.Now.Date);
                            sqlErrCommand.Parameters.AddWithValue("@CompanyID", CommonUtilities.GetInstance().MidiQBFileID);
                            sqlErrCommand.ExecuteNonQuery();
                            sqlErrCommand.Dispose();
                        }

                        catch (Exception e)
                        {
                            MessageBox.Show(e.Message,CommonUtilities.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Warning);
                        }
                    }
                }

                // One SalesRep row per SalesRepRet: CheckListId says whether it is already stored
                // for this company.
                foreach (System.Xml.XmlNode instanceRec in outputXMLDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesRepQueryRs/SalesRepRet"))
                {
                    string ListId = ""; string Initial = ""; string IsActive = ""; string EntityRefListId = ""; string CheckListId = "";
                    if (instanceRec.SelectSingleNode("ListID") != null)
                    {
                        if (instanceRec.SelectSingleNode("ListID").InnerText != "")
                        {
                            ListId = instanceRec.SelectSingleNode("ListID").InnerText;
                            // A rep with no ListID gets no lookup, so CheckListId stays empty and
                            // a row with an empty QBListID is inserted.
                            SqlCommand getListID = new SqlCommand("Select distinct(QBListID) from SalesRep where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), objSQlcon);
                            getListID.Parameters.AddWithValue("@QBListID", ListId);
                            SqlDataReader mySqlIReader = getListID.ExecuteReader();
                            while (mySqlIReader.Read())
                            {
                                CheckListId = mySqlIReader[0].ToString();
                            }
                            getListID.Dispose();
                            mySqlIReader.Close();
                        }
                    }
                    if (instanceRec.SelectSingleNode("Initial") != null)
                    {
                        if (instanceRec.SelectSingleNode("Initial").InnerText != "")
                        {
                            Initial = instanceRec.SelectSingleNode("Initial").InnerText;
                        }
                    }
                    if (instanceRec.SelectSingleNode("IsActive") != null)
                    {
                        if (instanceRec.SelectSingleNode("IsActive").InnerText != "")
                        {
                            IsActive = instanceRec.SelectSingleNode("IsActive").InnerText;
                        }
                    }
                    if (instanceRec.SelectSingleNode("SalesRepEntityRef/ListID") != null)
                    {
                        if (instanceRec.SelectSingleNode("SalesRepEntityRef/ListID").InnerText != "")
                        {
                            EntityRefListId = instanceRec.SelectSingleNode("SalesRepEntityRef/ListID").InnerText;
                        }
                    }
                    // Inserts carry CompanyID; updates match on QBListID plus the company criteria
                    // and leave CompanyID unchanged.
                    if (CheckListId == "")
                    {
                        string mysql = "Insert into SalesRep(QBListID,Initial,IsActive,SalesRepEntityRef,CompanyID) values(@QBListID,@Initial,@IsActive," +
                                       "@SalesRepEntityRef,@CompanyID)";

                        SqlCommand myComand = new SqlCommand(mysql, objSQlcon);  //create mySql Command to insert the values
                        myComand.Parameters.AddWithValue("@QBListID", ListId.Trim().Replace("'", ""));
                        // Carriage returns and line feeds are also removed from Initial, so it is
                        // stored as a single line.
                        myComand.Parameters.AddWithValue("@Initial", Initial.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        myComand.Parameters.AddWithValue("@IsActive", IsActive.Trim().Replace("'", ""));
                        myComand.Parameters.AddWithValue("@SalesRepEntityRef", EntityRefListId.Trim().Replace("'", ""));
                        myComand.Parameters.AddWithValue("@CompanyID", CommonUtilities.GetInstance().MidiQBFileID);
                        myComand.ExecuteNonQuery();
                    }
                    else
                    {

                        string mysql = "Update SalesRep set Initial=@Initial,IsActive=@IsActive,SalesRepEntityRef=" +
                                       "@SalesRepEntityRef where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                        SqlCommand myComand = new SqlCommand(mysql, objSQlcon);
                        myComand.Parameters.AddWithValue("@Initial", Initial.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
                        myComand.Parameters.AddWithValue("@IsActive", IsActive.Trim().Replace("'", ""));
                        myComand.Parameters.AddWithValue("@SalesRepEntityRef", EntityRefListId.Trim().Replace("'", ""));
                        // The WHERE value is the raw ListId, without the trimming or quote
                        // stripping used on insert, the same raw value the lookup above matched
                        // on.
                        myComand.Parameters.AddWithValue("@QBListID", ListId);
                        myComand.ExecuteNonQuery();
                        myComand.Dispose();
                        // CheckListId is re-declared for each rep, so this reset has no effect
                        // outside the current pass.
                        CheckListId = "";
                    }
                }
                objSQlcon.Close();
            }
            catch (Exception myException)
            {
                // Connection failures also end up here, since the connection is opened inside the
                // try.
                MessageBox.Show(myException.Message,CommonUtilities.ApplicationName,MessageBoxButtons.OK,MessageBoxIcon.Warning);
            }
        }
        #endregion

        #region Function to Return the Last DateTime Stored in File
        /// <summary>
        /// Reads the first 60 characters of the last-update file, shows them in lbllastsync and
        /// returns them. The file must exist; it is opened read-only.
        /// </summary>
        public string ReadingDate()
        {
            string filePath = GetLastUpdateFilePath();
 
                char[] buffer = new char[60];
                System.IO.FileStream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.IO.StreamReader reader = new System.IO.StreamReader(stream);

                // ReadBlock reads until 60 characters are filled or the file ends, so a shorter
                // file fills only the front of the buffer.
                int bytes = reader.ReadBlock(buffer, 0, 60);
                // The string is built from the whole buffer, so it is always 60 characters long.
                // When the file is shorter, the unread slots are '\0' characters, and these are
                // included both in the label and in the returned text.
                string b = new string(buffer);
                // The label shows the raw file text, including any line breaks it contains.
                lbllastsync.Text = "Last Updated : " + b; 
                reader.Close();
           return b;
        }
        #endregion

      



    }
}
