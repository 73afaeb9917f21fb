/*
 * Copies the sales-receipt table that a handheld device wrote into a local XML file through the
 * rapi connection, loads it into a DataSet, and turns its rows into qbXML SalesReceiptAdd requests
 * for QuickBooks. When the table has more than one row, adjacent rows that share a SalesRecieptID
 * become one receipt with one line per row; otherwise each row is its own receipt. Each request
 * goes out on a newly begun session, using the request processor and session ticket held by the
 * CommonUtilities singleton. Each accepted receipt updates the form's strEdited and
 * m_SalesReceiptValue fields. Errors are logged and shown in a single warning, and then the local
 * and device files are deleted.
 */
using System;
using System.Windows.Forms;
using System.Data;
using Desktop.Communication;
using System.IO;
using Microsoft.Win32;
using Interop.QBXMLRP2;
using System.Xml;

namespace Rewards
{
    public partial class Rewards : Form
    {
        #region SalesReceipt

        /// <summary>
        ///Creates SalesReceipt Request and Add the SalesReceipt in QB in the form of XML
        /// </summary>
        
        private void SalesAddQuery()
        {                     
            // The local copy goes next to the executable under the same name as the device file,
            // and the same two paths are used again at the end to delete both copies.
            string strfilepath = Application.StartupPath + "\\RewardsPDA_SRTable.xml";
            // Any exception, a COM failure during a send included, lands in the catch at the end.
            // If the file was copied from the device, the error is logged and the warning shown;
            // neither file is deleted.
            bool copied = false;
            try
            {
               
                // The third argument asks for an existing local file to be overwritten, so a copy
                // left behind by an earlier run that failed is replaced instead of read.
                rapi.CopyFileFromDevice(strfilepath, "\\RewardsPDA_SRTable.xml", true);              
                copied = true;
                // ReadXml infers the schema from the file, so a column exists only if some row
                // carries that element, and every value arrives as text. That is why ClassRef and
                // SalesRepRef are tested with Columns.Contains, and why ids and dates are
                // converted from strings below.
                DataSet ds = new DataSet();
                // A file that yields no table has no receipt to send; the method ends and both
                // files stay in place.
                ds.ReadXml(strfilepath);
                if (ds.Tables.Count == 0)
                    return;
                // nSalesreceiptId holds the id of the row that starts the current request; the
                // grouping branch compares the following rows against it.
                int nSalesreceiptId = 0;
                string response = null;
                // logStatus collects the severity text of every error response across all requests
                // in this call; if it is non-empty at the end, one warning is shown for the whole
                // run.
                string logStatus = string.Empty;
                // Two or more rows take the grouping path, which looks ahead to row j + 1. With
                // one row or none, the else branch sends each row alone and never looks ahead, so
                // it cannot index past the table.
                if (ds.Tables[0].Rows.Count > 1)
                {
                    // j is also moved forward inside the loop when a group of rows is used up, so
                    // each pass starts at the first row of a new receipt.
                    for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                    {              
                        // A new document per receipt means each request string holds exactly one
                        // SalesReceiptAddRq.
                        XmlDocument reqXML = new XmlDocument();
                        reqXML.AppendChild(reqXML.CreateXmlDeclaration("1.0", null, null));
                        // The version in the qbxml processing instruction comes from
                        // CommonUtilities.SuportedVersion, so every request in the run declares
                        // the same version.
                        reqXML.AppendChild(reqXML.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
                        XmlElement qbXML = reqXML.CreateElement("QBXML");
                        reqXML.AppendChild(qbXML);
                        XmlElement qbXMLMsgsRq = reqXML.CreateElement("QBXMLMsgsRq");
                        qbXML.AppendChild(qbXMLMsgsRq);
                        qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                        XmlElement salesReceiptAddRq = reqXML.CreateElement("SalesReceiptAddRq");
                        qbXMLMsgsRq.AppendChild(salesReceiptAddRq);
                        // Every request carries the same fixed requestID; the response is read by
                        // element path below, not matched by this id.
                        salesReceiptAddRq.SetAttribute("requestID", "72");
                        XmlElement salesReceiptAdd = reqXML.CreateElement("SalesReceiptAdd");
                        salesReceiptAddRq.AppendChild(salesReceiptAdd);
                        XmlElement customerRef = reqXML.CreateElement("CustomerRef");
                        // CustomerRef is appended first and stays empty until the branch below
                        // adds its ListID and FullName, once per document.
                        salesReceiptAdd.AppendChild(customerRef);                        
                        // These first line and item elements are only used as created by the
                        // single-row branch; the grouping branches replace them with new elements
                        // for each line.
                        XmlElement salesReceiptLineAdd = reqXML.CreateElement("SalesReceiptLineAdd");
                        XmlElement itemRef = reqXML.CreateElement("ItemRef");
                        XmlElement classRef = null;
                        // ClassRef is created only when the inferred table has at least one class
                        // column. Otherwise classRef stays null, and the class code below is
                        // skipped because it tests the same columns.
                        if (ds.Tables[0].Columns.Contains("QbClassRefListID") || ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                        {
                            classRef = reqXML.CreateElement("ClassRef");
                        }
                        // TxnDate is created empty and gets its text only after the row's date has
                        // been parsed.
                        XmlElement TxnDate = reqXML.CreateElement("TxnDate");                       
                        XmlElement salesRepRef = null;
                        if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                        {
                            salesRepRef = reqXML.CreateElement("SalesRepRef");
                        }
                        XmlElement paymentMethodRef = reqXML.CreateElement("PaymentMethodRef");
                        // The header elements are appended in a fixed order before any line:
                        // CustomerRef, ClassRef, TxnDate, PaymentMethodRef, SalesRepRef,
                        // IsTaxIncluded. Every SalesReceiptLineAdd therefore follows them. An
                        // empty ClassRef or SalesRepRef is later removed, not moved.
                        if (ds.Tables[0].Columns.Contains("QbClassRefListID") || ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                        {
                            salesReceiptAdd.AppendChild(classRef);
                        }
                        salesReceiptAdd.AppendChild(TxnDate);                        
                        salesReceiptAdd.AppendChild(paymentMethodRef);
                        if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                        {
                            salesReceiptAdd.AppendChild(salesRepRef);
                        }
                        // For the CA country version every receipt is marked as tax-inclusive;
                        // other versions send no IsTaxIncluded element at all.
                        if (CommonUtilities.GetInstance().CountryVersion == "CA")
                        {
                            XmlElement IsTaxIncluded = reqXML.CreateElement("IsTaxIncluded");
                            salesReceiptAdd.AppendChild(IsTaxIncluded).InnerText = "true";
                        }
                       
                        // SalesRecieptID is parsed as an integer. A missing or non-numeric value
                        // throws into the outer catch, which stops the run before any later
                        // receipt is sent and leaves both files in place.
                        nSalesreceiptId = Convert.ToInt32(ds.Tables[0].Rows[j]["SalesRecieptID"].ToString());                       
                        string ItemListID = string.Empty;
                        //used to store the last recordleaving cond like salesreceiptid[3[ doesnt satisfy..
                        if (j < ds.Tables[0].Rows.Count)
                        {
                            // The last row has nothing to look ahead to, so here it becomes its
                            // own single-line receipt. If it shares an id with the rows before it,
                            // the group loop has already used it, and the for loop never reaches
                            // this point for it.
                            if (j + 1 == ds.Tables[0].Rows.Count)
                            {
                                salesReceiptLineAdd = reqXML.CreateElement("SalesReceiptLineAdd");
                                itemRef = reqXML.CreateElement("ItemRef");
                                salesReceiptAdd.AppendChild(salesReceiptLineAdd);
                                salesReceiptLineAdd.AppendChild(itemRef);
                                // Each line sends the item's ListID and FullName from QbItemRef
                                // and ItemFullName, plus the Quantity text exactly as read.
                                itemRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["QbItemRef"].ToString();
                                itemRef.AppendChild(reqXML.CreateElement("FullName")).InnerText = ds.Tables[0].Rows[j]["ItemFullName"].ToString();
                                salesReceiptLineAdd.AppendChild(reqXML.CreateElement("Quantity")).InnerText = ds.Tables[0].Rows[j]["Quantity"].ToString();
                                customerRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["QbCustRefListID"].ToString();
                                customerRef.AppendChild(reqXML.CreateElement("FullName")).InnerText = ds.Tables[0].Rows[j]["QbCustRefFullName"].ToString();
                                // isClassNull ends up holding the result of whichever check ran
                                // last: the FullName check when that column exists, otherwise the
                                // ListID check.
                                int isClassNull = 0;
                               
                                if (ds.Tables[0].Columns.Contains("QbClassRefListID"))
                                {
                                    if (ds.Tables[0].Rows[j]["QbClassRefListID"] != null)
                                    {
                                        // A DBNull cell turns into an empty string through
                                        // ToString, so it goes to the else branch just like a
                                        // blank value.
                                        if (ds.Tables[0].Rows[j]["QbClassRefListID"].ToString() != string.Empty)
                                        {
                                            isClassNull = 0;
                                            classRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["QbClassRefListID"].ToString();
                                        }
                                        else
                                        {
                                            isClassNull = 1;
                                        }
                                    }
                                }
                                if (ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                                {
                                    if (ds.Tables[0].Rows[j]["QbClassRefFullName"] != null)
                                    {
                                        if (ds.Tables[0].Rows[j]["QbClassRefFullName"].ToString() != string.Empty)
                                        {
                                            isClassNull = 0;
                                            classRef.AppendChild(reqXML.CreateElement("FullName")).InnerText = ds.Tables[0].Rows[j]["QbClassRefFullName"].ToString();
                                        }
                                        else
                                        {
                                            isClassNull = 1;
                                        }
                                    }
                                }
                                // When the flag is 1, the whole ClassRef element is removed,
                                // together with any child already added to it above.
                                if (isClassNull == 1)
                                {
                                    try
                                    {
                                        // SelectSingleNode finds the ClassRef child by name; if
                                        // none is found, RemoveChild fails and the empty catch
                                        // ignores it.
                                        XmlNode xeMainClassRefXMLElement = salesReceiptAdd.SelectSingleNode("ClassRef");
                                        salesReceiptAdd.RemoveChild(xeMainClassRefXMLElement);
                                    }
                                    catch { }
                                }
                                // Convert.ToDateTime parses the text with the current culture, and
                                // only the date part is sent, as yyyy-MM-dd. Text that cannot be
                                // parsed throws into the outer catch.
                                DateTime TxnDt = Convert.ToDateTime(ds.Tables[0].Rows[j]["TxnDate"].ToString());
                                TxnDate.InnerText = TxnDt.ToString("yyyy-MM-dd");    
                                // PaymentMethodRef always gets a ListID child, even when the cell
                                // is empty, because no emptiness check is made here.
                                paymentMethodRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["PaymentMethodRef"].ToString();
                                if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                                {
                                    // SalesRepRef gets a ListID only when the cell has text; a
                                    // blank or DBNull cell removes the element appended earlier.
                                    if (ds.Tables[0].Rows[j]["SalesRepRef"] != null)
                                    {
                                        if (ds.Tables[0].Rows[j]["SalesRepRef"].ToString() != string.Empty)
                                            salesRepRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["SalesRepRef"].ToString();
                                        else
                                        {
                                            try
                                            {
                                                XmlNode xeMainSalesRepRefXMLElement = salesReceiptAdd.SelectSingleNode("SalesRepRef");
                                                salesReceiptAdd.RemoveChild(xeMainSalesRepRefXMLElement);
                                            }
                                            catch { }
                                        }
                                    }
                                }
                                // OuterXml turns the declaration, the processing instruction and
                                // the element tree into the single string that ProcessRequest
                                // sends.
                                string XMLParameters = reqXML.OuterXml;
                                try
                                {
                                    // The request processor and the session ticket are shared
                                    // through the CommonUtilities singleton, so whatever session
                                    // the stored ticket names is ended before this request begins
                                    // a new one.
                                    RequestProcessor2 _requestProcessor = CommonUtilities.GetInstance().QBRequestProcessor;
                                    try
                                    {
                                        // Ending the stored session is attempted without any
                                        // check; an error is swallowed so that a new session can
                                        // still begin.
                                        _requestProcessor.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                                    }
                                    catch { }
                                    // An empty file name with qbFileOpenDoNotCare begins a session
                                    // on the company file already open in QuickBooks. The new
                                    // ticket is written back to the singleton, and this session
                                    // stays open after the method returns, until the next
                                    // EndSession on that ticket.
                                    string _sessionTicket = CommonUtilities.GetInstance().QBSessionTicket = _requestProcessor.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);
                                    // ProcessRequest returns the whole response document as a
                                    // string.
                                    response = _requestProcessor.ProcessRequest(_sessionTicket, XMLParameters);
                                    XmlDocument _responseXmlDoc = new XmlDocument();
                                    // LoadXml throws on a malformed response. That is not a
                                    // COMException, so it passes the inner catch and reaches the
                                    // outer catch, which stops the run in the same way.
                                    _responseXmlDoc.LoadXml(response);
                                    foreach (XmlNode _oNode in _responseXmlDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptAddRs"))
                                    {
                                        // A SalesReceiptAddRs without a statusSeverity attribute
                                        // makes the indexer return null, and reading Value throws
                                        // into the outer catch.
                                        string statusSeverity = _oNode.Attributes["statusSeverity"].Value;
                                        // Only the exact value Error counts as a failure; any
                                        // other severity, such as Warn, is handled as success and
                                        // counted.
                                        if (statusSeverity == "Error")
                                        {
                                            logStatus += statusSeverity;                                          
                                            CommonUtilities.GetInstance().InsertErrorLog(_oNode.Attributes["statusMessage"].Value);
                                        }
                                        else
                                        {                                           
                                            // strEdited takes the text of the first child of the
                                            // last SalesReceiptRet in the response, and
                                            // m_SalesReceiptValue goes up by one for each accepted
                                            // receipt. Both are form fields, so their values
                                            // outlive this call.
                                            strEdited = _responseXmlDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptAddRs/SalesReceiptRet")[_responseXmlDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptAddRs/SalesReceiptRet").Count - 1].FirstChild.InnerText;
                                           
                                            m_SalesReceiptValue++;                                           
                                        }
                                    }
                                }
                                catch (System.Runtime.InteropServices.COMException)
                                {
                                    // A COM failure stops the whole run through the outer catch.
                                    // Later receipts are not sent, the failure is logged and
                                    // warned, and neither the local copy nor the device file is
                                    // deleted.
                                    throw;
                                }                               
                            }
                            else
                            {
                                // A different id on the next row means row j is a single-line
                                // receipt. Only adjacent rows are grouped: ids 5, 7, 5 give three
                                // separate receipts.
                                if (nSalesreceiptId != Convert.ToInt32(ds.Tables[0].Rows[j + 1]["SalesRecieptID"].ToString()))
                                {
                                    salesReceiptLineAdd = reqXML.CreateElement("SalesReceiptLineAdd");
                                    itemRef = reqXML.CreateElement("ItemRef");
                                    salesReceiptAdd.AppendChild(salesReceiptLineAdd);
                                    salesReceiptLineAdd.AppendChild(itemRef);
                                    // Item, quantity, customer and the other header values all
                                    // come from row j, the only row in this receipt.
                                    itemRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["QbItemRef"].ToString();
                                    itemRef.AppendChild(reqXML.CreateElement("FullName")).InnerText = ds.Tables[0].Rows[j]["ItemFullName"].ToString();
                                    salesReceiptLineAdd.AppendChild(reqXML.CreateElement("Quantity")).InnerText = ds.Tables[0].Rows[j]["Quantity"].ToString();
                                    customerRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["QbCustRefListID"].ToString();
                                    customerRef.AppendChild(reqXML.CreateElement("FullName")).InnerText = ds.Tables[0].Rows[j]["QbCustRefFullName"].ToString();                                    
                                    int isClassNull = 0;
                                    if (ds.Tables[0].Columns.Contains("QbClassRefListID"))
                                    {
                                        if (ds.Tables[0].Rows[j]["QbClassRefListID"] != null)
                                        {
                                            if (ds.Tables[0].Rows[j]["QbClassRefListID"].ToString() != string.Empty)
                                            {
                                                isClassNull = 0;
                                                classRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["QbClassRefListID"].ToString();
                                            }
                                            else
                                            {
                                                isClassNull = 1;
                                            }
                                        }
                                    }
                                    if (ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                                    {
                                        if (ds.Tables[0].Rows[j]["QbClassRefFullName"] != null)
                                        {
                                            if (ds.Tables[0].Rows[j]["QbClassRefFullName"].ToString() != string.Empty)
                                            {
                                                isClassNull = 0;
                                                classRef.AppendChild(reqXML.CreateElement("FullName")).InnerText = ds.Tables[0].Rows[j]["QbClassRefFullName"].ToString();
                                            }
                                            else
                                            {
                                                isClassNull = 1;
                                            }
                                        }
                                    }
                                    if (isClassNull == 1)
                                    {
                                        try
                                        {
                                            XmlNode xeMainClassRefXMLElement = salesReceiptAdd.SelectSingleNode("ClassRef");
                                            salesReceiptAdd.RemoveChild(xeMainClassRefXMLElement);
                                        }
                                        catch { }
                                    }
                                    DateTime TxnDt = Convert.ToDateTime(ds.Tables[0].Rows[j]["TxnDate"].ToString());
                                    TxnDate.InnerText = TxnDt.ToString("yyyy-MM-dd");                                    
                                    paymentMethodRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["PaymentMethodRef"].ToString();
                                    if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                                    {
                                        if (ds.Tables[0].Rows[j]["SalesRepRef"] != null)
                                        {
                                            if (ds.Tables[0].Rows[j]["SalesRepRef"].ToString() != string.Empty)
                                                salesRepRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["SalesRepRef"].ToString();
                                            else
                                            {
                                                try
                                                {
                                                    XmlNode xeMainSalesRepRefXMLElement = salesReceiptAdd.SelectSingleNode("SalesRepRef");
                                                    salesReceiptAdd.RemoveChild(xeMainSalesRepRefXMLElement);
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                    string XMLParameters = reqXML.OuterXml;
                                    try
                                    {
                                        RequestProcessor2 _requestProcessor = CommonUtilities.GetInstance().QBRequestProcessor;
                                        try
                                        {
                                            _requestProcessor.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                                        }
                                        catch { }
                                        // The new ticket replaces the stored one before the
                                        // request is sent, so even if ProcessRequest fails, the
                                        // next EndSession targets this session.
                                        string _sessionTicket = CommonUtilities.GetInstance().QBSessionTicket = _requestProcessor.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);
                                        response = _requestProcessor.ProcessRequest(_sessionTicket, XMLParameters);
                                        XmlDocument _responseXmlDoc = new XmlDocument();
                                        _responseXmlDoc.LoadXml(response);
                                        foreach (XmlNode _oNode in _responseXmlDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptAddRs"))
                                        {
                                            string statusSeverity = _oNode.Attributes["statusSeverity"].Value;
                                            if (statusSeverity == "Error")
                                            {                                                
                                                logStatus += statusSeverity;
                                                CommonUtilities.GetInstance().InsertErrorLog(_oNode.Attributes["statusMessage"].Value);
                                            }
                                            else
                                            {                                               
                                                // strEdited is overwritten on every accepted
                                                // receipt, so after the run it holds the value from
                                                // the last accepted one.
                                                strEdited = _responseXmlDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptAddRs/SalesReceiptRet")[_responseXmlDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptAddRs/SalesReceiptRet").Count - 1].FirstChild.InnerText;                                              
                                                m_SalesReceiptValue++;                                              
                                            }
                                        }
                                    }
                                    catch (System.Runtime.InteropServices.COMException)
                                    {
                                     
                                        throw;
                                    }
                                }
                                else
                                {
                                    // k moves forward from j over every adjacent row with the same
                                    // id, and each of those rows becomes one SalesReceiptLineAdd
                                    // in this receipt. For ids 5, 5, 7, the pass at j = 0 adds
                                    // rows 0 and 1, stops at row 2, and then sets j to 1 so the
                                    // for loop resumes at row 2.
                                    int k = j;
                                    // The comparison uses parsed integers, so ids written as 5 and
                                    // 05 fall into the same group; a non-numeric id throws into
                                    // the outer catch.
                                    while (nSalesreceiptId == Convert.ToInt32(ds.Tables[0].Rows[k]["SalesRecieptID"].ToString()))
                                    {                                        
                                        salesReceiptLineAdd = reqXML.CreateElement("SalesReceiptLineAdd");
                                        itemRef = reqXML.CreateElement("ItemRef");
                                        // Each pass creates a new SalesReceiptLineAdd and ItemRef.
                                        // Appending an element that is already in the tree would
                                        // move it instead of adding another line.
                                        salesReceiptAdd.AppendChild(salesReceiptLineAdd);
                                        salesReceiptLineAdd.AppendChild(itemRef);
                                        itemRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[k]["QbItemRef"].ToString();
                                        itemRef.AppendChild(reqXML.CreateElement("FullName")).InnerText = ds.Tables[0].Rows[k]["ItemFullName"].ToString();
                                        salesReceiptLineAdd.AppendChild(reqXML.CreateElement("Quantity")).InnerText = ds.Tables[0].Rows[k]["Quantity"].ToString();                                       
                                        if (k < ds.Tables[0].Rows.Count)
                                            k++;                                        
                                        // Breaking once k reaches the row count stops the loop
                                        // condition from reading Rows[k] past the last row when
                                        // the group runs to the end of the table.
                                        if (k == ds.Tables[0].Rows.Count)
                                            break;
                                    }
                                    // Customer, class, date, payment method and sales rep for the
                                    // whole receipt come from row j, the group's first row; these
                                    // values on later rows of the group are not read.
                                    customerRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["QbCustRefListID"].ToString();
                                    customerRef.AppendChild(reqXML.CreateElement("FullName")).InnerText = ds.Tables[0].Rows[j]["QbCustRefFullName"].ToString();                                    
                                    int isClassNull = 0;
                                    if (ds.Tables[0].Columns.Contains("QbClassRefListID"))
                                    {
                                        if (ds.Tables[0].Rows[j]["QbClassRefListID"] != null)
                                        {
                                            if (ds.Tables[0].Rows[j]["QbClassRefListID"].ToString() != string.Empty)
                                            {
                                                isClassNull = 0;
                                                classRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["QbClassRefListID"].ToString();
                                            }
                                            else
                                            {
                                                isClassNull = 1;
                                            }
                                        }
                                    }
                                    if (ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                                    {
                                        if (ds.Tables[0].Rows[j]["QbClassRefFullName"] != null)
                                        {
                                            if (ds.Tables[0].Rows[j]["QbClassRefFullName"].ToString() != string.Empty)
                                            {
                                                isClassNull = 0;
                                                classRef.AppendChild(reqXML.CreateElement("FullName")).InnerText = ds.Tables[0].Rows[j]["QbClassRefFullName"].ToString();
                                            }
                                            else
                                            {
                                                isClassNull = 1;
                                            }
                                        }
                                    }
                                    if (isClassNull == 1)
                                    {
                                        try
                                        {
                                            XmlNode xeMainClassRefXMLElement = salesReceiptAdd.SelectSingleNode("ClassRef");
                                            salesReceiptAdd.RemoveChild(xeMainClassRefXMLElement);
                                        }
                                        catch { }
                                    }
                                    DateTime TxnDt = Convert.ToDateTime(ds.Tables[0].Rows[j]["TxnDate"].ToString());
                                    TxnDate.InnerText = TxnDt.ToString("yyyy-MM-dd");
                                    paymentMethodRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["PaymentMethodRef"].ToString();
                                    if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                                    {
                                        if (ds.Tables[0].Rows[j]["SalesRepRef"] != null)
                                        {
                                            if (ds.Tables[0].Rows[j]["SalesRepRef"].ToString() != string.Empty)
                                                salesRepRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["SalesRepRef"].ToString();
                                            else
                                            {
                                                try
                                                {
                                                    XmlNode xeMainSalesRepRefXMLElement = salesReceiptAdd.SelectSingleNode("SalesRepRef");
                                                    salesReceiptAdd.RemoveChild(xeMainSalesRepRefXMLElement);
                                                }
                                                catch { }
                                            }
                                        }
                                    }
                                    // Setting j to k - 1 lets the for loop's j++ land on k, which
                                    // is the first row of the next receipt, or end the loop when k
                                    // equals the row count.
                                    j = k - 1;                                    
                                    string XMLParameters = reqXML.OuterXml;
                                    try
                                    {
                                        RequestProcessor2 _requestProcessor = CommonUtilities.GetInstance().QBRequestProcessor;
                                        try
                                        {
                                            _requestProcessor.EndSession(CommonUtilities.GetInstance().QBSessionTicket);

                                        }
                                        catch { }
                                        // Each grouped receipt uses one session, so a group of
                                        // three rows costs one end-and-begin pair, not three.
                                        string _sessionTicket = CommonUtilities.GetInstance().QBSessionTicket = _requestProcessor.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);
                                        response = _requestProcessor.ProcessRequest(_sessionTicket, XMLParameters);
                                        XmlDocument _responseXmlDoc = new XmlDocument();
                                        _responseXmlDoc.LoadXml(response);
                                        foreach (XmlNode _oNode in _responseXmlDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptAddRs"))
                                        {
                                            string statusSeverity = _oNode.Attributes["statusSeverity"].Value;
                                            if (statusSeverity == "Error")
                                            {
                                               
                                                logStatus += statusSeverity;
                                                CommonUtilities.GetInstance().InsertErrorLog(_oNode.Attributes["statusMessage"].Value);
                                            }
                                            else
                                            {                                              
                                                strEdited = _responseXmlDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptAddRs/SalesReceiptRet")[_responseXmlDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptAddRs/SalesReceiptRet").Count - 1].FirstChild.InnerText;
                                                // This method only adds to m_SalesReceiptValue and
                                                // never resets it, so the count builds up over
                                                // repeated calls on the same form.
                                                m_SalesReceiptValue++;                                               
                                            }
                                        }
                                    }
                                    catch (System.Runtime.InteropServices.COMException)
                                    {
                                        throw;
                                    }                                    
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Here the table has at most one row. With zero rows nothing is sent, and
                    // control goes straight to the file deletion below.
                    for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                    {
                        XmlDocument reqXML = new XmlDocument();
                        reqXML.AppendChild(reqXML.CreateXmlDeclaration("1.0", null, null));
                        reqXML.AppendChild(reqXML.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
                        XmlElement qbXML = reqXML.CreateElement("QBXML");
                        reqXML.AppendChild(qbXML);
                        XmlElement qbXMLMsgsRq = reqXML.CreateElement("QBXMLMsgsRq");
                        qbXML.AppendChild(qbXMLMsgsRq);
                        qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
                        XmlElement salesReceiptAddRq = reqXML.CreateElement("SalesReceiptAddRq");
                        qbXMLMsgsRq.AppendChild(salesReceiptAddRq);
                        salesReceiptAddRq.SetAttribute("requestID", "72");
                        XmlElement salesReceiptAdd = reqXML.CreateElement("SalesReceiptAdd");
                        salesReceiptAddRq.AppendChild(salesReceiptAdd);
                        XmlElement customerRef = reqXML.CreateElement("CustomerRef");
                        salesReceiptAdd.AppendChild(customerRef);
                        XmlElement salesReceiptLineAdd = reqXML.CreateElement("SalesReceiptLineAdd");
                        XmlElement itemRef = reqXML.CreateElement("ItemRef");
                        XmlElement classRef = null;
                        if (ds.Tables[0].Columns.Contains("QbClassRefListID") || ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                        {
                            classRef = reqXML.CreateElement("ClassRef");
                        }
                        XmlElement TxnDate = reqXML.CreateElement("TxnDate");
                
                        XmlElement salesRepRef = null;
                        if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                        {
                            salesRepRef = reqXML.CreateElement("SalesRepRef");
                        }
                        XmlElement paymentMethodRef = reqXML.CreateElement("PaymentMethodRef");
                        if (ds.Tables[0].Columns.Contains("QbClassRefListID") || ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                        {
                            salesReceiptAdd.AppendChild(classRef);
                        }
                        salesReceiptAdd.AppendChild(TxnDate);
                        
                        salesReceiptAdd.AppendChild(paymentMethodRef);
                        if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                        {
                            salesReceiptAdd.AppendChild(salesRepRef);
                        }

                        if (CommonUtilities.GetInstance().CountryVersion == "CA")
                        {
                            XmlElement IsTaxIncluded = reqXML.CreateElement("IsTaxIncluded");
                            salesReceiptAdd.AppendChild(IsTaxIncluded).InnerText = "true";
                        }
                        
                        // The id is parsed here as well, so a non-numeric value still throws into
                        // the outer catch even though no grouping is done on this path.
                        nSalesreceiptId = Convert.ToInt32(ds.Tables[0].Rows[j]["SalesRecieptID"].ToString());
                        string ItemListID = string.Empty;
                        // The line and item created above are appended only now, after the header
                        // elements, so the single line follows them in the request.
                        salesReceiptAdd.AppendChild(salesReceiptLineAdd);
                        salesReceiptLineAdd.AppendChild(itemRef);
                        itemRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["QbItemRef"].ToString();
                        itemRef.AppendChild(reqXML.CreateElement("FullName")).InnerText = ds.Tables[0].Rows[j]["ItemFullName"].ToString();
                        salesReceiptLineAdd.AppendChild(reqXML.CreateElement("Quantity")).InnerText = ds.Tables[0].Rows[j]["Quantity"].ToString();
                        customerRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["QbCustRefListID"].ToString();
                        customerRef.AppendChild(reqXML.CreateElement("FullName")).InnerText = ds.Tables[0].Rows[j]["QbCustRefFullName"].ToString();
                        int isClassNull = 0;

                        if (ds.Tables[0].Columns.Contains("QbClassRefListID"))
                        {
                            if (ds.Tables[0].Rows[j]["QbClassRefListID"] != null)
                            {
                                if (ds.Tables[0].Rows[j]["QbClassRefListID"].ToString() != string.Empty)
                                {
                                    isClassNull = 0;
                                    classRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["QbClassRefListID"].ToString();
                                }
                                else
                                {
                                    isClassNull = 1;
                                }
                            }
                        }
                        if (ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                        {
                            if (ds.Tables[0].Rows[j]["QbClassRefFullName"] != null)
                            {
                                if (ds.Tables[0].Rows[j]["QbClassRefFullName"].ToString() != string.Empty)
                                {
                                    isClassNull = 0;
                                    classRef.AppendChild(reqXML.CreateElement("FullName")).InnerText = ds.Tables[0].Rows[j]["QbClassRefFullName"].ToString();
                                }
                                else
                                {
                                    isClassNull = 1;
                                }
                            }
                        }
                        if (isClassNull == 1)
                        {
                            try
                            {
                                XmlNode xeMainClassRefXMLElement = salesReceiptAdd.SelectSingleNode("ClassRef");
                                salesReceiptAdd.RemoveChild(xeMainClassRefXMLElement);
                            }
                            catch { }
                        }
                        DateTime TxnDt = Convert.ToDateTime(ds.Tables[0].Rows[j]["TxnDate"].ToString());
                        TxnDate.InnerText = TxnDt.ToString("yyyy-MM-dd");                        
                        paymentMethodRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["PaymentMethodRef"].ToString();
                        if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                        {
                            if (ds.Tables[0].Rows[j]["SalesRepRef"] != null)
                            {
                                if (ds.Tables[0].Rows[j]["SalesRepRef"].ToString() != string.Empty)
                                    salesRepRef.AppendChild(reqXML.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[j]["SalesRepRef"].ToString();
                                else
                                {
                                    try
                                    {
                                        XmlNode xeMainSalesRepRefXMLElement = salesReceiptAdd.SelectSingleNode("SalesRepRef");
                                        salesReceiptAdd.RemoveChild(xeMainSalesRepRefXMLElement);
                                    }
                                    catch { }
                                }
                            }
                        }                        
                        string XMLParameters = reqXML.OuterXml;
                        try
                        {
                            RequestProcessor2 _requestProcessor = CommonUtilities.GetInstance().QBRequestProcessor;
                            try
                            {
                                _requestProcessor.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                            }
                            catch { }
                            // As in the grouped path, each row ends the session stored in the
                            // singleton and begins its own before the request is sent.
                            string _sessionTicket = CommonUtilities.GetInstance().QBSessionTicket = _requestProcessor.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);
                            response = _requestProcessor.ProcessRequest(_sessionTicket, XMLParameters);
                            XmlDocument _responseXmlDoc = new XmlDocument();
                            _responseXmlDoc.LoadXml(response);
                            foreach (XmlNode _oNode in _responseXmlDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptAddRs"))
                            {
                                string statusSeverity = _oNode.Attributes["statusSeverity"].Value;
                                if (statusSeverity == "Error")
                                {
                                    logStatus += statusSeverity;
                                    CommonUtilities.GetInstance().InsertErrorLog(_oNode.Attributes["statusMessage"].Value);
                                }
                                else
                                {
                                    // A single-row request gets one SalesReceiptAddRs, so the last
                                    // SalesReceiptRet is also the only one.
                                    strEdited = _responseXmlDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptAddRs/SalesReceiptRet")[_responseXmlDoc.SelectNodes("/QBXML/QBXMLMsgsRs/SalesReceiptAddRs/SalesReceiptRet").Count - 1].FirstChild.InnerText;
                                    m_SalesReceiptValue++;
                                }
                            }                       
                        }
                        catch (System.Runtime.InteropServices.COMException)
                        {
                            throw;
                        }
                    }
                }

                // One warning covers every error response in the run; each status message has
                // already been written to the error log.
                if (logStatus != string.Empty)
                {
                    MessageBox.Show("Sales Receipt could not added to QuickBooks.Please try again.Please check the error logs.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                // The local copy is deleted even when some receipts were rejected, and a failed
                // delete is ignored so that the device file is still deleted.
                try
                {
                    System.IO.File.Delete(strfilepath);
                }
                catch { }

                // After this the device no longer holds the table, including rows whose receipts
                // were rejected. A failure here reaches the outer catch and, since copied is true,
                // is logged and warned.
                rapi.DeleteDeviceFile("\\RewardsPDA_SRTable.xml");             
            }
            catch (Exception ex)
            {
                // A device without the file has nothing to send; any other failure is logged and
                // warned.
                if (copied)
                {
                    // Only the exception message is stored, in the same error log that receives
                    // QuickBooks status messages.
                    CommonUtilities.GetInstance().InsertErrorLog(ex.Message);
                    MessageBox.Show("Sales Receipt could not added to QuickBooks.Please try again.Please check the error logs.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }

        }

        #endregion


    }
}
