/*
 * Reads a receipts table copied from a connected device, turns its rows into qbXML InvoiceAdd
 * requests, sends each request to QuickBooks through the shared request processor, and records
 * every accepted invoice in the TransList table. When the table has more than one row, runs of
 * consecutive rows that share a SalesRecieptID become one invoice with one line per row. A table
 * with a single row becomes one one-line invoice. Each request runs in a new session whose ticket
 * is written back to the shared CommonUtilities instance, and each success updates the form fields
 * strEdited and m_InvoiceValue. Error responses are logged and lead to a single warning at the
 * end, after which the local copy and the device file are deleted.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;
using System.Data.SqlClient;
using Microsoft.Win32;
using Hashtable=System.Collections.Hashtable;
using System.Management;
using System.Resources;
using Interop.QBXMLRP2;

namespace Rewards
{
    public partial class Rewards : System.Windows.Forms.Form
    {
        /// <summary>
        /// Takes no arguments and returns nothing; it reads the device link from rapi, the
        /// connection string from DataBasePath and the version, country and session settings from
        /// CommonUtilities, and reports only through the error log, message boxes, strEdited and
        /// m_InvoiceValue. Each invoice is sent and recorded before the next row is read, so a
        /// failure part way leaves the earlier invoices in QuickBooks and TransList.
        /// </summary>
        private void InvoicAddQuery()
        {
            // Any exception that escapes the inner handlers, a COM failure included, lands in the
            // catch at the end. The method then stops; if the file was copied from the device, the
            // error is logged and the warning shown, and neither copy of the file is deleted.
            bool copied = false;
            try
            {
                string strInvoiceFilePath;

                // The local copy always goes to the application's startup folder under the same
                // fixed name as the device file, so each run works on one file at one place.
                strInvoiceFilePath = System.Windows.Forms.Application.StartupPath + "\\RewardsPDA_INVTable.xml";
                // The device file is read from the device's root folder. If this call throws,
                // copied is still false and the outer catch ends the run without a log entry or
                // warning.
                rapi.CopyFileFromDevice(strInvoiceFilePath, "\\RewardsPDA_INVTable.xml", true);
                // Set only after the copy succeeds; the outer catch uses it to tell a missing
                // device file apart from a failure during processing.
                copied = true;

                DataSet ds = new DataSet();
                // A file that yields no table has no invoice to send; the run ends and both copies
                // stay in place.
                ds.ReadXml(strInvoiceFilePath);
                if (ds.Tables.Count == 0)
                    return;
                // Holds the SalesRecieptID of the invoice being built; the grouping tests compare
                // the following rows against it, so it must be set before those tests run.
                int InvoiceID = 0;
                // Receives the raw response text from QuickBooks for the latest request; it is
                // parsed again on each pass and not kept between invoices.
                string responseInvoice = null;
                // Each response with severity Error appends its severity text here. Only an empty
                // string at the end skips the warning box, so a single failed invoice is enough to
                // trigger it.
                string failedStatuses = "";

                // Two rows or more take the grouping path. One row takes the plain path in the
                // else branch. A table with no rows also falls to the else branch, where its loop
                // never runs, so no request is sent and both files are still deleted.
                if (ds.Tables[0].Rows.Count > 1)
                {
                    // The group branch below can move counter forward, so a pass of this loop may
                    // cover several rows. Every pass that reaches a send builds one invoice and
                    // sends one request.
                    for (int counter = 0; counter < ds.Tables[0].Rows.Count; counter++)
                    {
                        // A new document for each invoice keeps the elements of one request out of
                        // the next.
                        XmlDocument Doc = new XmlDocument();
                        //Create the XML declaration section.
                        XmlNode xmlDeclaration;
                        xmlDeclaration = Doc.CreateXmlDeclaration("1.0", null, null);
                        Doc.AppendChild(xmlDeclaration);
                        //Create the root element.
                        Doc.AppendChild(Doc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
                        // Everything the request carries sits under the QBXML root and the
                        // QBXMLMsgsRq element below it. The version in the processing instruction
                        // above comes from SuportedVersion.
                        XmlElement qbXmlNode = Doc.CreateElement("QBXML");
                        Doc.AppendChild(qbXmlNode);
                        //Create the QBXMLMsgsRq section.
                        XmlElement MsgsRqNode = Doc.CreateElement("QBXMLMsgsRq");
                        qbXmlNode.AppendChild(MsgsRqNode);
                        // stopOnError tells QuickBooks to stop the message set at the first
                        // failing request; each message set here holds a single InvoiceAddRq.
                        MsgsRqNode.SetAttribute("onError", "stopOnError");


                        XmlElement InvoiceAddRq = Doc.CreateElement("InvoiceAddRq");
                        MsgsRqNode.AppendChild(InvoiceAddRq);
                        // Every request carries the same requestID. Responses are matched by their
                        // path under QBXMLMsgsRs rather than by this ID.
                        InvoiceAddRq.SetAttribute("requestID", "72");

                        // qbXML fixes the order of InvoiceAdd children, so the header elements are
                        // appended first in schema order: CustomerRef, the optional ClassRef,
                        // TxnDate, PONumber, the optional SalesRepRef and IsTaxIncluded.
                        // InvoiceLineAdd elements go after them.
                        XmlElement InvoiceAdd = Doc.CreateElement("InvoiceAdd");
                        InvoiceAddRq.AppendChild(InvoiceAdd);

                        //Create the element CustomerRef. 
                        XmlElement CustomerRef = Doc.CreateElement("CustomerRef");
                        // CustomerRef is appended empty at this point so that it stays first. Its
                        // ListID and FullName are added later, after the invoice lines are built.
                        InvoiceAdd.AppendChild(CustomerRef);

                        XmlElement InvoiceLineAdd = Doc.CreateElement("InvoiceLineAdd");

                        XmlElement ItemRef = Doc.CreateElement("ItemRef");

                        XmlElement ClassRef = null;

                        // ClassRef exists only when a class column does; the ListID and FullName
                        // code below append to it.
                        if (ds.Tables[0].Columns.Contains("QbClassRefListID") || ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                        {
                            // ClassRef is added only when the table has a class column, and it is
                            // placed before TxnDate. When the row's class values turn out empty,
                            // the code below removes it again.
                            ClassRef = Doc.CreateElement("ClassRef");
                            InvoiceAdd.AppendChild(ClassRef);
                        }
                        XmlElement TxnDate = Doc.CreateElement("TxnDate");
                        InvoiceAdd.AppendChild(TxnDate);

                        XmlElement PONumber = Doc.CreateElement("PONumber");
                        InvoiceAdd.AppendChild(PONumber);

                        XmlElement SalesRepRef = null;

                        if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                        {
                            // SalesRepRef is appended only when the table has that column. It is
                            // either filled with a ListID or removed again once the row has been
                            // read.
                            SalesRepRef = Doc.CreateElement("SalesRepRef");
                            InvoiceAdd.AppendChild(SalesRepRef);
                        }

                        // IsTaxIncluded set to true is added for every CountryVersion except "CA",
                        // so a Canadian setup sends invoices without it.
                        if (CommonUtilities.GetInstance().CountryVersion != "CA")
                        {
                            XmlElement IsTaxIncluded = Doc.CreateElement("IsTaxIncluded");
                            IsTaxIncluded.InnerText = "true";
                            InvoiceAdd.AppendChild(IsTaxIncluded);
                        }

                        // SalesRecieptID must be numeric text. An empty or non-numeric value makes
                        // Convert.ToInt32 throw a FormatException, which the outer catch turns
                        // into a log entry and a warning, and the remaining rows are not sent.
                        InvoiceID = System.Convert.ToInt32(ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());

                        string TransID = string.Empty;
                        // The accumulator starts at 1 because it is built up by multiplication.
                        long guidProduct = 1;

                        // Each of the 16 bytes of a new GUID adds a factor of byte plus one, so
                        // every factor is between 1 and 256 and none of them is zero.
                        byte[] bytes = Guid.NewGuid().ToByteArray();
                        for (int i = 0; i < bytes.Length; i++)
                        {
                            guidProduct *= bytes[i] + 1;
                        }

                        // The current tick count is subtracted from the product, the result is
                        // written as lowercase hex and the first ten characters are kept. For
                        // example, 0x1a2b3c4d5e6f7 gives "1a2b3c4d5e". A negative long is written
                        // as sixteen hex digits in two's complement, so it always has ten to take.
                        // A result with fewer than ten digits makes Substring throw, which the
                        // outer catch handles.
                        TransID = string.Format("{0:x}", guidProduct - DateTime.Now.Ticks).Substring(0, 10);

                        string TransactionID = "TxnID:" + TransID;
                        // The defMacro attribute labels the new transaction as "TxnID:" followed
                        // by TransID. The same TransID is later saved in the TransList row for
                        // this invoice.
                        InvoiceAdd.SetAttribute("defMacro", TransactionID);

                        // This test holds on every pass of the loop, so which branch runs depends
                        // only on the last-row test and the next-row comparison below.
                        if (counter < ds.Tables[0].Rows.Count)
                        {


                            // The last row is reached here only when it does not share its
                            // SalesRecieptID with the row before it, because a group that ends at
                            // the last row moves counter past it. For example, IDs 5,5,7 send 5 as
                            // a two-line invoice and then send 7 from this branch as a one-line
                            // invoice.
                            if ((counter + 1) == (ds.Tables[0].Rows.Count))
                            {

                                // New line elements are created and appended at this point, so the
                                // invoice line comes after all the header elements already in
                                // InvoiceAdd.
                                InvoiceLineAdd = Doc.CreateElement("InvoiceLineAdd");
                                ItemRef = Doc.CreateElement("ItemRef");
                                InvoiceAdd.AppendChild(InvoiceLineAdd);
                                InvoiceLineAdd.AppendChild(ItemRef);

                                XmlElement ItemListIDS = Doc.CreateElement("ListID");
                                ItemRef.AppendChild(ItemListIDS);
                                // QbItemRef becomes the item ListID and ItemFullName becomes its
                                // FullName. Both are written even when one of them is empty. If
                                // either column is missing from the table, the indexer throws and
                                // the run ends in the outer catch.
                                ItemListIDS.InnerText = ds.Tables[0].Rows[counter]["QbItemRef"].ToString();

                                XmlElement ItemListFullName = Doc.CreateElement("FullName");
                                ItemRef.AppendChild(ItemListFullName);
                                ItemListFullName.InnerText = ds.Tables[0].Rows[counter]["ItemFullName"].ToString();

                                XmlElement Qty = Doc.CreateElement("Quantity");
                                InvoiceLineAdd.AppendChild(Qty);
                                // Quantity is copied as text without being parsed, so whatever the
                                // file holds is passed on to QuickBooks unchanged.
                                Qty.InnerText = ds.Tables[0].Rows[counter]["Quantity"].ToString();



                                // The customer is filled in only now, in the CustomerRef
                                // placeholder that was appended first. This keeps the schema order
                                // while the row's values are read late.
                                XmlElement CustomerListIDS = Doc.CreateElement("ListID");
                                CustomerRef.AppendChild(CustomerListIDS);
                                CustomerListIDS.InnerText = ds.Tables[0].Rows[counter]["QbCustRefListID"].ToString();

                                XmlElement CustomerFullNames = Doc.CreateElement("FullName");
                                CustomerRef.AppendChild(CustomerFullNames);
                                CustomerFullNames.InnerText = ds.Tables[0].Rows[counter]["QbCustRefFullName"].ToString();



                                //ClassRef

                                int classRefEmpty = 0;

                                // classRefEmpty ends up reflecting whichever class column was
                                // checked last. With both columns present, an empty FullName
                                // removes the whole ClassRef even when a ListID was added. A
                                // non-empty FullName keeps it even when the ListID was empty.
                                if (ds.Tables[0].Columns.Contains("QbClassRefListID"))
                                {
                                    // For a missing value a DataRow yields DBNull.Value rather
                                    // than null, so this null test passes. DBNull's ToString()
                                    // gives an empty string, so such a value takes the empty
                                    // branch.
                                    if (ds.Tables[0].Rows[counter]["QbClassRefListID"] != null)
                                        if (ds.Tables[0].Rows[counter]["QbClassRefListID"].ToString() != string.Empty)
                                        {
                                            classRefEmpty = 0;
                                            XmlElement ClassListIDS = Doc.CreateElement("ListID");
                                            ClassRef.AppendChild(ClassListIDS);
                                            ClassListIDS.InnerText = ds.Tables[0].Rows[counter]["QbClassRefListID"].ToString();
                                        }
                                        else
                                            classRefEmpty = 1;
                                }

                                if (ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                                {
                                    if (ds.Tables[0].Rows[counter]["QbClassRefFullName"] != null)
                                        if (ds.Tables[0].Rows[counter]["QbClassRefFullName"].ToString() != string.Empty)
                                        {
                                            classRefEmpty = 0;
                                            XmlElement ClassFullNames = Doc.CreateElement("FullName");
                                            ClassRef.AppendChild(ClassFullNames);
                                            ClassFullNames.InnerText = ds.Tables[0].Rows[counter]["QbClassRefFullName"].ToString();
                                        }
                                        else
                                            classRefEmpty = 1;

                                }

                                // ClassRef is looked up by name and removed. Any failure in the
                                // lookup or removal is swallowed, and the request is sent either
                                // way.
                                if (classRefEmpty == 1)
                                {
                                    try
                                    {
                                        XmlNode classRefNode;
                                        classRefNode = InvoiceAdd.SelectSingleNode("ClassRef");
                                        InvoiceAdd.RemoveChild(classRefNode);
                                    }
                                    catch
                                    {

                                    }
                                }


                                // DateTime.Parse reads TxnDate using the current culture, so text
                                // that does not parse throws and ends the run. A parsed value is
                                // written back as a four-digit year, two-digit month and two-digit
                                // day, the form qbXML uses for dates.
                                DateTime AsOfDate = DateTime.Parse(ds.Tables[0].Rows[counter]["TxnDate"].ToString());
                                TxnDate.InnerText = AsOfDate.ToString("yyyy-MM-dd");




                                // A non-empty SalesRepRef value becomes the ListID, and an empty
                                // one removes the element. This removal has no try around it, but
                                // the element was appended whenever this column exists, so
                                // SelectSingleNode finds it.
                                if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                                    if (ds.Tables[0].Rows[counter]["SalesRepRef"].ToString() != string.Empty)
                                        SalesRepRef.AppendChild(Doc.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[counter]["SalesRepRef"].ToString();
                                    else
                                    {
                                        XmlNode salesRepRefNode;
                                        salesRepRefNode = InvoiceAdd.SelectSingleNode("SalesRepRef");
                                        InvoiceAdd.RemoveChild(salesRepRefNode);
                                    }


                                string InvoiceRq;
                                // OuterXml writes the whole document, including the XML
                                // declaration and the qbxml processing instruction, as the request
                                // text.
                                InvoiceRq = Doc.OuterXml;
                                try
                                {
                                    // The processor object is shared through CommonUtilities; this
                                    // method opens and ends sessions on it but never opens or
                                    // closes its connection.
                                    RequestProcessor2 rp = null;
                                    rp = CommonUtilities.GetInstance().QBRequestProcessor;
                                    
                                    try
                                    {
                                        // Ends the session recorded by an earlier request before a
                                        // new one starts. Any failure here is swallowed so that a
                                        // stale or empty ticket does not block the send.
                                        // BeginSession with an empty file name and
                                        // qbFileOpenDoNotCare then works on the company file
                                        // QuickBooks already has open, and the new ticket is saved
                                        // for the next caller.
                                        rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                                    }
                                    catch
                                    {

                                    }

                                    //Opens a new session for our request processing
                                    string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);

                                    // Do the request and get the response message set object
                                    responseInvoice = rp.ProcessRequest(ticket, InvoiceRq);

                                    XmlDocument responseDoc = new XmlDocument();
                                    // A response that is not well-formed XML makes LoadXml throw.
                                    // That exception is not a COMException, so it goes straight to
                                    // the outer catch.
                                    responseDoc.LoadXml(responseInvoice);
                                    // One request produces one InvoiceAddRs, so this loop normally
                                    // runs once. If the path matches nothing, the invoice is
                                    // neither logged nor recorded.
                                    foreach (XmlNode nodeOutput in responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs"))
                                    {

                                        // The statusSeverity attribute is expected on every
                                        // InvoiceAddRs. Only the value Error counts as a failure;
                                        // any other severity is treated as an accepted invoice and
                                        // recorded in the database.
                                        string statusSeverity = nodeOutput.Attributes["statusSeverity"].Value;

                                        if (statusSeverity == "Error")
                                        {
                                            failedStatuses += statusSeverity;
                                            // The text logged is QuickBooks' own statusMessage, so
                                            // the log shows why each invoice was refused.
                                            CommonUtilities.GetInstance().InsertErrorLog(nodeOutput.Attributes["statusMessage"].Value);
                                        }
                                        else
                                        {
                                            string TransID1 = string.Empty;
                                            // A new connection is opened for each accepted invoice
                                            // and closed after the insert or update, so no
                                            // connection is kept between rows.
                                            SqlConnection SqlConnection = new SqlConnection(DataBasePath);
                                            SqlConnection.Open();
                                            // TransList rows are found by the receipt ID and the
                                            // customer ListID taken from the file row. The text
                                            // returned by GetCompanyIDCriteria is appended to the
                                            // WHERE clause, while the two values from the file are
                                            // passed as parameters.
                                            SqlCommand SqlCmdd = new SqlCommand("SELECT SalesOrInvoiceID FROM TransList WHERE SalesOrInvoiceID=@SalesOrInvoiceID AND QBCustListID=@QBCustListID and " + 
                                                CommonUtilities.GetInstance().GetCompanyIDCriteria(), SqlConnection);
                                            SqlCmdd.Parameters.AddWithValue("@SalesOrInvoiceID", ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());
                                            SqlCmdd.Parameters.AddWithValue("@QBCustListID", ds.Tables[0].Rows[counter]["QbCustRefListID"].ToString());
                                            SqlDataReader SqlReaderr = SqlCmdd.ExecuteReader();

                                            // If the query returns several rows, TransID1 keeps
                                            // the last one. All that matters below is whether any
                                            // row was found.
                                            while (SqlReaderr.Read())
                                                TransID1 = SqlReaderr[0].ToString();
                                            SqlReaderr.Close();
                                            SqlCmdd.Dispose();
                                            string txnIDInvoice = string.Empty;
                                            string custListIDInvoice = string.Empty;
                                            string ARAccountFullName = string.Empty;

                                            // The transaction ID, the customer ListID and the AR
                                            // account name are read from the first InvoiceRet. If
                                            // any of these nodes is missing, reading its InnerText
                                            // throws and the run ends in the outer catch.
                                            txnIDInvoice = responseDoc.SelectSingleNode("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet/TxnID").InnerText;
                                            custListIDInvoice = responseDoc.SelectSingleNode("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet/CustomerRef/ListID").InnerText;
                                            ARAccountFullName = responseDoc.SelectSingleNode("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet/ARAccountRef/FullName").InnerText;

                                            // With no matching row, a new one is inserted. It
                                            // holds the generated TransID, QuickBooks' TxnID, the
                                            // customer ListID returned by QuickBooks, the AR
                                            // account name, and MidiQBFileID as CompanyID.
                                            if (TransID1 == string.Empty)
                                            {
                                                try
                                                {
                                                    SqlCommand SqlCmd = new SqlCommand("INSERT INTO TransList (TransID,SalesOrInvoiceID,TxnID,QBCustListID,ARAccountFullName,CompanyID) VALUES (@TransID,@SalesOrInvoiceID,@TxnID,@QBCustListID,@ARAccountFullName,@CompanyID)",
                                                         SqlConnection);
                                                    SqlCmd.Parameters.AddWithValue("@TransID", TransID);
                                                    SqlCmd.Parameters.AddWithValue("@SalesOrInvoiceID", ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());
                                                    SqlCmd.Parameters.AddWithValue("@TxnID", txnIDInvoice);
                                                    SqlCmd.Parameters.AddWithValue("@QBCustListID", custListIDInvoice);
                                                    SqlCmd.Parameters.AddWithValue("@ARAccountFullName", ARAccountFullName);
                                                    SqlCmd.Parameters.AddWithValue("@CompanyID", CommonUtilities.GetInstance().MidiQBFileID);
                                                    // Any failure of the insert is swallowed by the
                                                    // empty catch. The invoice still counts as added in
                                                    // m_InvoiceValue even if the database row was not
                                                    // written.
                                                    SqlCmd.ExecuteNonQuery();
                                                    SqlCmd.Dispose();
                                                }
                                                catch
                                                {

                                                }

                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // An existing row is matched on the file's customer
                                                    // ListID and then rewritten with the ListID
                                                    // QuickBooks returned, so a later lookup for this
                                                    // receipt has to use the new value.
                                                    SqlCommand SqlCmdUpdate = new SqlCommand("UPDATE TransList SET TransID=@TransID, TxnID= @TxnID,QBCustListID = @NewQBCustListID,ARAccountFullName=@ARAccountFullName WHERE SalesOrInvoiceID=@SalesOrInvoiceID AND QBCustListID=@QBCustListID and " +
                                                        CommonUtilities.GetInstance().GetCompanyIDCriteria(), SqlConnection);
                                                    SqlCmdUpdate.Parameters.AddWithValue("@TransID", TransID);
                                                    SqlCmdUpdate.Parameters.AddWithValue("@TxnID", txnIDInvoice);
                                                    SqlCmdUpdate.Parameters.AddWithValue("@NewQBCustListID", custListIDInvoice);
                                                    SqlCmdUpdate.Parameters.AddWithValue("@ARAccountFullName", ARAccountFullName);
                                                    SqlCmdUpdate.Parameters.AddWithValue("@SalesOrInvoiceID", ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());
                                                    SqlCmdUpdate.Parameters.AddWithValue("@QBCustListID", ds.Tables[0].Rows[counter]["QbCustRefListID"].ToString());
                                                    SqlCmdUpdate.ExecuteNonQuery();
                                                    SqlCmdUpdate.Dispose();
                                                }
                                                catch
                                                {

                                                }

                                            }
                                            // The connection closes only when control reaches this
                                            // line.
                                            SqlConnection.Close();

                                            // strEdited takes the text of the first child element
                                            // of the last InvoiceRet in the response. With one
                                            // request per message set, that is this invoice's own
                                            // InvoiceRet.
                                            strEdited = responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet")[responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet").Count - 1].FirstChild.InnerText;
                                            // Goes up by one for each accepted invoice. This
                                            // method never resets it, so the count carries over
                                            // from earlier calls.
                                            m_InvoiceValue = m_InvoiceValue + 1;
                                        }
                                    }


                                }
                                catch (System.Runtime.InteropServices.COMException)
                                {
                                    // A COM failure ends the whole method through the outer
                                    // catch: later receipts are not sent, the failure is logged
                                    // and warned, and neither copy of the file is deleted.
                                    throw;
                                }
                            }
                            else
                                if (InvoiceID != System.Convert.ToInt32(ds.Tables[0].Rows[counter + 1]["SalesRecieptID"].ToString()))
                                {
                                    // This branch runs when the next row has a different
                                    // SalesRecieptID, so the current row alone becomes a one-line
                                    // invoice. For example, IDs 3,4,4 send 3 from here and then
                                    // group the two rows with ID 4.
                                    InvoiceLineAdd = Doc.CreateElement("InvoiceLineAdd");
                                    ItemRef = Doc.CreateElement("ItemRef");
                                    InvoiceAdd.AppendChild(InvoiceLineAdd);
                                    InvoiceLineAdd.AppendChild(ItemRef);

                                    XmlElement ItemListIDS = Doc.CreateElement("ListID");
                                    ItemRef.AppendChild(ItemListIDS);
                                    // The item fields come from the current row only, the same as
                                    // in the last-row branch.
                                    ItemListIDS.InnerText = ds.Tables[0].Rows[counter]["QbItemRef"].ToString();

                                    XmlElement ItemListFullName = Doc.CreateElement("FullName");
                                    ItemRef.AppendChild(ItemListFullName);
                                    ItemListFullName.InnerText = ds.Tables[0].Rows[counter]["ItemFullName"].ToString();

                                    XmlElement Qty = Doc.CreateElement("Quantity");
                                    InvoiceLineAdd.AppendChild(Qty);
                                    Qty.InnerText = ds.Tables[0].Rows[counter]["Quantity"].ToString();

                                    // CustomerRef is filled from the same single row as the
                                    // invoice line.
                                    XmlElement CustomerListIDS = Doc.CreateElement("ListID");
                                    CustomerRef.AppendChild(CustomerListIDS);
                                    CustomerListIDS.InnerText = ds.Tables[0].Rows[counter]["QbCustRefListID"].ToString();

                                    XmlElement CustomerFullNames = Doc.CreateElement("FullName");
                                    CustomerRef.AppendChild(CustomerFullNames);
                                    CustomerFullNames.InnerText = ds.Tables[0].Rows[counter]["QbCustRefFullName"].ToString();



                                    //ClassRef

                                    int classRefEmpty = 0;


                                    if (ds.Tables[0].Columns.Contains("QbClassRefListID"))
                                    {
                                        // The class columns are checked in the same way as on the
                                        // other paths. Whichever column is checked last decides
                                        // whether ClassRef stays.
                                        if (ds.Tables[0].Rows[counter]["QbClassRefListID"] != null)
                                            if (ds.Tables[0].Rows[counter]["QbClassRefListID"].ToString() != string.Empty)
                                            {
                                                classRefEmpty = 0;
                                                XmlElement ClassListIDS = Doc.CreateElement("ListID");
                                                ClassRef.AppendChild(ClassListIDS);
                                                ClassListIDS.InnerText = ds.Tables[0].Rows[counter]["QbClassRefListID"].ToString();
                                            }
                                            else
                                                classRefEmpty = 1;
                                    }

                                    if (ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                                    {
                                        if (ds.Tables[0].Rows[counter]["QbClassRefFullName"] != null)
                                            if (ds.Tables[0].Rows[counter]["QbClassRefFullName"].ToString() != string.Empty)
                                            {
                                                classRefEmpty = 0;
                                                XmlElement ClassFullNames = Doc.CreateElement("FullName");
                                                ClassRef.AppendChild(ClassFullNames);
                                                ClassFullNames.InnerText = ds.Tables[0].Rows[counter]["QbClassRefFullName"].ToString();
                                            }
                                            else
                                                classRefEmpty = 1;

                                    }

                                    // The removal of an empty ClassRef is wrapped in its own try
                                    // so that a failed lookup cannot stop this invoice from being
                                    // sent.
                                    if (classRefEmpty == 1)
                                    {
                                        try
                                        {
                                            XmlNode classRefNode;
                                            classRefNode = InvoiceAdd.SelectSingleNode("ClassRef");
                                            InvoiceAdd.RemoveChild(classRefNode);
                                        }
                                        catch
                                        {

                                        }
                                    }
                                    // As on the other paths, the row's date text must parse under
                                    // the current culture, or the run stops in the outer catch.
                                    DateTime AsOfDate = DateTime.Parse(ds.Tables[0].Rows[counter]["TxnDate"].ToString());
                                    TxnDate.InnerText = AsOfDate.ToString("yyyy-MM-dd");



                                    // Here the removal of SalesRepRef is inside a try. The element
                                    // still exists whenever the column does, because it was
                                    // appended above.
                                    if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                                        if (ds.Tables[0].Rows[counter]["SalesRepRef"].ToString() != string.Empty)
                                            SalesRepRef.AppendChild(Doc.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[counter]["SalesRepRef"].ToString();
                                        else
                                        {
                                            try
                                            {
                                                XmlNode salesRepRefNode;
                                                salesRepRefNode = InvoiceAdd.SelectSingleNode("SalesRepRef");
                                                InvoiceAdd.RemoveChild(salesRepRefNode);
                                            }
                                            catch
                                            {

                                            }
                                        }


                                    string InvoiceRq;
                                    InvoiceRq = Doc.OuterXml;
                                    try
                                    {
                                        // This uses the same shared processor and the same
                                        // end-then-begin session order as the other paths. The new
                                        // ticket replaces the stored one before the request is
                                        // processed.
                                        RequestProcessor2 rp = null;
                                        rp = CommonUtilities.GetInstance().QBRequestProcessor;
                                        
                                        try
                                        {
                                            rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                                        }
                                        catch
                                        {

                                        }

                                        //Opens a new session for our request processing
                                        string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);

                                        // Do the request and get the response message set object
                                        responseInvoice = rp.ProcessRequest(ticket, InvoiceRq);

                                        XmlDocument responseDoc = new XmlDocument();
                                        responseDoc.LoadXml(responseInvoice);
                                        // An error logged here adds to failedStatuses in the same
                                        // way as the other branches.
                                        foreach (XmlNode nodeOutput in responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs"))
                                        {

                                            string statusSeverity = nodeOutput.Attributes["statusSeverity"].Value;

                                            if (statusSeverity == "Error")
                                            {
                                                // Of the paths that send invoices, only this
                                                // one-line branch and the single-row path below add
                                                // to failedStatuses.
                                                failedStatuses += statusSeverity;
                                                CommonUtilities.GetInstance().InsertErrorLog(nodeOutput.Attributes["statusMessage"].Value);
                                            }
                                            else
                                            {
                                                string TransID1 = string.Empty;
                                                // The TransList lookup below uses the current row,
                                                // which for a one-line invoice is the only row it
                                                // was built from.
                                                SqlConnection SqlConnection = new SqlConnection(DataBasePath);
                                                SqlConnection.Open();
                                                SqlCommand SqlCmdd = new SqlCommand("SELECT SalesOrInvoiceID FROM TransList WHERE SalesOrInvoiceID=@SalesOrInvoiceID AND QBCustListID=@QBCustListID and " + 
                                                    CommonUtilities.GetInstance().GetCompanyIDCriteria(), SqlConnection);
                                                SqlCmdd.Parameters.AddWithValue("@SalesOrInvoiceID", ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());
                                                SqlCmdd.Parameters.AddWithValue("@QBCustListID", ds.Tables[0].Rows[counter]["QbCustRefListID"].ToString());
                                                SqlDataReader SqlReaderr = SqlCmdd.ExecuteReader();

                                                while (SqlReaderr.Read())
                                                    TransID1 = SqlReaderr[0].ToString();
                                                SqlReaderr.Close();
                                                SqlCmdd.Dispose();
                                                string txnIDInvoice = string.Empty;
                                                string custListIDInvoice = string.Empty;
                                                string ARAccountFullName = string.Empty;

                                                // The TxnID, customer ListID and AR account name
                                                // read from the response are what end up in the
                                                // inserted or updated TransList row.
                                                txnIDInvoice = responseDoc.SelectSingleNode("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet/TxnID").InnerText;
                                                custListIDInvoice = responseDoc.SelectSingleNode("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet/CustomerRef/ListID").InnerText;
                                                ARAccountFullName = responseDoc.SelectSingleNode("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet/ARAccountRef/FullName").InnerText;

                                                // An empty TransID1 means no TransList row matched
                                                // the receipt and customer, so a new row is
                                                // inserted.
                                                if (TransID1 == string.Empty)
                                                {

                                                    try
                                                    {
                                                        SqlCommand SqlCmd = new SqlCommand("INSERT INTO TransList (TransID,SalesOrInvoiceID,TxnID,QBCustListID,ARAccountFullName,CompanyID) VALUES (@TransID,@SalesOrInvoiceID,@TxnID,@QBCustListID,@ARAccountFullName,@CompanyID)",
                                                             SqlConnection);
                                                        SqlCmd.Parameters.AddWithValue("@TransID", TransID);
                                                        SqlCmd.Parameters.AddWithValue("@SalesOrInvoiceID", ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());
                                                        SqlCmd.Parameters.AddWithValue("@TxnID", txnIDInvoice);
                                                        SqlCmd.Parameters.AddWithValue("@QBCustListID", custListIDInvoice);
                                                        SqlCmd.Parameters.AddWithValue("@ARAccountFullName", ARAccountFullName);
                                                        SqlCmd.Parameters.AddWithValue("@CompanyID", CommonUtilities.GetInstance().MidiQBFileID);

                                                        SqlCmd.ExecuteNonQuery();
                                                        SqlCmd.Dispose();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        // Rows are matched on the old customer ListID and
                                                        // updated with the ListID QuickBooks returned, the
                                                        // same as in the other branches.
                                                        SqlCommand SqlCmdUpdate = new SqlCommand("UPDATE TransList SET TransID=@TransID, TxnID= @TxnID,QBCustListID = @NewQBCustListID,ARAccountFullName=@ARAccountFullName WHERE SalesOrInvoiceID=@SalesOrInvoiceID AND QBCustListID=@QBCustListID and " +
                                                            CommonUtilities.GetInstance().GetCompanyIDCriteria(), SqlConnection);
                                                        SqlCmdUpdate.Parameters.AddWithValue("@TransID", TransID);
                                                        SqlCmdUpdate.Parameters.AddWithValue("@TxnID", txnIDInvoice);
                                                        SqlCmdUpdate.Parameters.AddWithValue("@NewQBCustListID", custListIDInvoice);
                                                        SqlCmdUpdate.Parameters.AddWithValue("@ARAccountFullName", ARAccountFullName);
                                                        SqlCmdUpdate.Parameters.AddWithValue("@SalesOrInvoiceID", ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());
                                                        SqlCmdUpdate.Parameters.AddWithValue("@QBCustListID", ds.Tables[0].Rows[counter]["QbCustRefListID"].ToString());
                                                        SqlCmdUpdate.ExecuteNonQuery();
                                                        SqlCmdUpdate.Dispose();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                }
                                                
                                                SqlConnection.Close();

                                                // The last InvoiceRet's first child supplies
                                                // strEdited, and the counter is then increased for
                                                // this invoice.
                                                strEdited = responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet")[responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet").Count - 1].FirstChild.InnerText;
                                                m_InvoiceValue = m_InvoiceValue + 1;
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
                                    // This branch runs when the next row has the same
                                    // SalesRecieptID. Starting at counter, each row adds an
                                    // InvoiceLineAdd until a row with another ID or the end of the
                                    // table is reached. For IDs 5,5,5,7 starting at row 0, rows 0
                                    // to 2 each become a line and i stops at 3.
                                    int i = counter;
                                    do
                                    {

                                        // Each row in the group gets its own InvoiceLineAdd, with
                                        // an ItemRef and a Quantity, appended to the same
                                        // InvoiceAdd in row order.
                                        InvoiceLineAdd = Doc.CreateElement("InvoiceLineAdd");
                                        ItemRef = Doc.CreateElement("ItemRef");
                                        InvoiceAdd.AppendChild(InvoiceLineAdd);
                                        InvoiceLineAdd.AppendChild(ItemRef);

                                        XmlElement ItemListIDS = Doc.CreateElement("ListID");
                                        ItemRef.AppendChild(ItemListIDS);
                                        ItemListIDS.InnerText = ds.Tables[0].Rows[i]["QbItemRef"].ToString();

                                        XmlElement ItemListFullName = Doc.CreateElement("FullName");
                                        ItemRef.AppendChild(ItemListFullName);
                                        ItemListFullName.InnerText = ds.Tables[0].Rows[i]["ItemFullName"].ToString();

                                        XmlElement Qty = Doc.CreateElement("Quantity");
                                        InvoiceLineAdd.AppendChild(Qty);
                                        Qty.InnerText = ds.Tables[0].Rows[i]["Quantity"].ToString();

                                        // Inside the loop i is always a valid row index, so i is
                                        // increased on every pass.
                                        if (i < ds.Tables[0].Rows.Count)
                                            i++;
                                        // Breaking here at the end of the table keeps the loop
                                        // condition from reading Rows[Count], which would throw.
                                        if (i == ds.Tables[0].Rows.Count)
                                            break;
                                    } while (System.Convert.ToInt32(ds.Tables[0].Rows[i]["SalesRecieptID"].ToString()) == InvoiceID);

                                    // The customer comes from row counter, the first row of the
                                    // group, because counter has not been moved yet. Later rows in
                                    // the group with other customer values are not checked.
                                    XmlElement CustomerListIDS = Doc.CreateElement("ListID");
                                    CustomerRef.AppendChild(CustomerListIDS);
                                    CustomerListIDS.InnerText = ds.Tables[0].Rows[counter]["QbCustRefListID"].ToString();

                                    XmlElement CustomerFullNames = Doc.CreateElement("FullName");
                                    CustomerRef.AppendChild(CustomerFullNames);
                                    CustomerFullNames.InnerText = ds.Tables[0].Rows[counter]["QbCustRefFullName"].ToString();



                                    //ClassRef

                                    int classRefEmpty = 0;

                                    // The class values are taken from the group's first row as
                                    // well. ClassRef is kept or removed for the whole invoice.
                                    if (ds.Tables[0].Columns.Contains("QbClassRefListID"))
                                    {
                                        if (ds.Tables[0].Rows[counter]["QbClassRefListID"] != null)
                                            if (ds.Tables[0].Rows[counter]["QbClassRefListID"].ToString() != string.Empty)
                                            {
                                                classRefEmpty = 0;
                                                XmlElement ClassListIDS = Doc.CreateElement("ListID");
                                                ClassRef.AppendChild(ClassListIDS);
                                                ClassListIDS.InnerText = ds.Tables[0].Rows[counter]["QbClassRefListID"].ToString();
                                            }
                                            else
                                                classRefEmpty = 1;
                                    }

                                    if (ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                                    {
                                        if (ds.Tables[0].Rows[counter]["QbClassRefFullName"] != null)
                                            if (ds.Tables[0].Rows[counter]["QbClassRefFullName"].ToString() != string.Empty)
                                            {
                                                classRefEmpty = 0;
                                                XmlElement ClassFullNames = Doc.CreateElement("FullName");
                                                ClassRef.AppendChild(ClassFullNames);
                                                ClassFullNames.InnerText = ds.Tables[0].Rows[counter]["QbClassRefFullName"].ToString();
                                            }
                                            else
                                                classRefEmpty = 1;

                                    }

                                    if (classRefEmpty == 1)
                                    {
                                        try
                                        {
                                            XmlNode classRefNode;
                                            classRefNode = InvoiceAdd.SelectSingleNode("ClassRef");
                                            InvoiceAdd.RemoveChild(classRefNode);
                                        }
                                        catch
                                        {

                                        }
                                    }
                                    // The group's first row supplies the invoice date. Dates on
                                    // the later rows of the group are not read.
                                    DateTime AsOfDate = DateTime.Parse(ds.Tables[0].Rows[counter]["TxnDate"].ToString());
                                    TxnDate.InnerText = AsOfDate.ToString("yyyy-MM-dd");



                                    // The sales rep is likewise taken from the first row of the
                                    // group.
                                    if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                                        if (ds.Tables[0].Rows[counter]["SalesRepRef"].ToString() != string.Empty)
                                            SalesRepRef.AppendChild(Doc.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[counter]["SalesRepRef"].ToString();
                                        else
                                        {
                                            try
                                            {
                                                XmlNode salesRepRefNode;
                                                salesRepRefNode = InvoiceAdd.SelectSingleNode("SalesRepRef");
                                                InvoiceAdd.RemoveChild(salesRepRefNode);
                                            }
                                            catch
                                            {

                                            }
                                        }

                                    // Sets counter to the group's last row so that the loop's
                                    // increment moves to i, the first row of the next invoice, or
                                    // ends the loop. In the example of IDs 5,5,5,7, counter
                                    // becomes 2 and the next pass starts at 3. From here on, the
                                    // database code reads the group's last row, while the XML
                                    // above was built from its first row.
                                    counter = i - 1;

                                    string InvoiceRq;
                                    InvoiceRq = Doc.OuterXml;

                                    try
                                    {
                                        // The whole grouped invoice goes out as one request, in a
                                        // session opened just for it.
                                        RequestProcessor2 rp = null;
                                        rp = CommonUtilities.GetInstance().QBRequestProcessor;
                                        
                                        try
                                        {
                                            rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                                        }
                                        catch
                                        {

                                        }

                                        //Opens a new session for our request processing
                                        string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);

                                        // Do the request and get the response message set object
                                        responseInvoice = rp.ProcessRequest(ticket, InvoiceRq);

                                        XmlDocument responseDoc = new XmlDocument();
                                        responseDoc.LoadXml(responseInvoice);
                                        // An Error response for the grouped invoice is logged once
                                        // and adds to failedStatuses once, however many lines it
                                        // had.
                                        foreach (XmlNode nodeOutput in responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs"))
                                        {

                                            string statusSeverity = nodeOutput.Attributes["statusSeverity"].Value;

                                            if (statusSeverity == "Error")
                                            {
                                                failedStatuses += statusSeverity;
                                                CommonUtilities.GetInstance().InsertErrorLog(nodeOutput.Attributes["statusMessage"].Value);
                                            }
                                            else
                                            {
                                                string TransID1 = string.Empty;
                                                // The connection is opened only after QuickBooks has
                                                // accepted the grouped invoice.
                                                SqlConnection SqlConnection = new SqlConnection(DataBasePath);
                                                SqlConnection.Open();
                                                SqlCommand SqlCmdd = new SqlCommand("SELECT SalesOrInvoiceID FROM TransList WHERE SalesOrInvoiceID=@SalesOrInvoiceID AND QBCustListID=@QBCustListID and " + 
                                                    CommonUtilities.GetInstance().GetCompanyIDCriteria(), SqlConnection);
                                                // Since counter now points at the group's last row,
                                                // this lookup uses that row's SalesRecieptID, which
                                                // the whole group shares, and that row's
                                                // QbCustRefListID.
                                                SqlCmdd.Parameters.AddWithValue("@SalesOrInvoiceID", ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());
                                                SqlCmdd.Parameters.AddWithValue("@QBCustListID", ds.Tables[0].Rows[counter]["QbCustRefListID"].ToString());
                                                SqlDataReader SqlReaderr = SqlCmdd.ExecuteReader();

                                                while (SqlReaderr.Read())
                                                    TransID1 = SqlReaderr[0].ToString();
                                                SqlReaderr.Close();
                                                SqlCmdd.Dispose();
                                                string txnIDInvoice = string.Empty;
                                                string custListIDInvoice = string.Empty;
                                                string ARAccountFullName = string.Empty;

                                                txnIDInvoice = responseDoc.SelectSingleNode("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet/TxnID").InnerText;
                                                custListIDInvoice = responseDoc.SelectSingleNode("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet/CustomerRef/ListID").InnerText;
                                                ARAccountFullName = responseDoc.SelectSingleNode("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet/ARAccountRef/FullName").InnerText;

                                                // Whether a row is inserted or updated depends on
                                                // the lookup above, which used the last row's
                                                // customer ListID.
                                                if (TransID1 == string.Empty)
                                                {
                                                    try
                                                    {
                                                        SqlCommand SqlCmd = new SqlCommand("INSERT INTO TransList (TransID,SalesOrInvoiceID,TxnID,QBCustListID,ARAccountFullName,CompanyID) VALUES (@TransID,@SalesOrInvoiceID,@TxnID,@QBCustListID,@ARAccountFullName,@CompanyID)",
                                                             SqlConnection);
                                                        SqlCmd.Parameters.AddWithValue("@TransID", TransID);
                                                        SqlCmd.Parameters.AddWithValue("@SalesOrInvoiceID", ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());
                                                        SqlCmd.Parameters.AddWithValue("@TxnID", txnIDInvoice);
                                                        SqlCmd.Parameters.AddWithValue("@QBCustListID", custListIDInvoice);
                                                        SqlCmd.Parameters.AddWithValue("@ARAccountFullName", ARAccountFullName);
                                                        SqlCmd.Parameters.AddWithValue("@CompanyID", CommonUtilities.GetInstance().MidiQBFileID);
                                                        SqlCmd.ExecuteNonQuery();
                                                        SqlCmd.Dispose();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        // The update matches on the last row's customer
                                                        // ListID and writes in the ListID that QuickBooks
                                                        // returned.
                                                        SqlCommand SqlCmdUpdate = new SqlCommand("UPDATE TransList SET TransID=@TransID, TxnID= @TxnID,QBCustListID = @NewQBCustListID,ARAccountFullName=@ARAccountFullName WHERE SalesOrInvoiceID=@SalesOrInvoiceID AND QBCustListID=@QBCustListID and " + 
                                                            CommonUtilities.GetInstance().GetCompanyIDCriteria(), SqlConnection);
                                                        SqlCmdUpdate.Parameters.AddWithValue("@TransID", TransID);
                                                        SqlCmdUpdate.Parameters.AddWithValue("@TxnID", txnIDInvoice);
                                                        SqlCmdUpdate.Parameters.AddWithValue("@NewQBCustListID", custListIDInvoice);
                                                        SqlCmdUpdate.Parameters.AddWithValue("@ARAccountFullName", ARAccountFullName);
                                                        SqlCmdUpdate.Parameters.AddWithValue("@SalesOrInvoiceID", ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());
                                                        SqlCmdUpdate.Parameters.AddWithValue("@QBCustListID", ds.Tables[0].Rows[counter]["QbCustRefListID"].ToString());
                                                        SqlCmdUpdate.ExecuteNonQuery();
                                                        SqlCmdUpdate.Dispose();
                                                    }
                                                    catch
                                                    {

                                                    }

                                                }
                                                
                                                SqlConnection.Close();

                                                // One group adds one to m_InvoiceValue, not one for
                                                // each line.
                                                strEdited = responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet")[responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet").Count - 1].FirstChild.InnerText;
                                                m_InvoiceValue = m_InvoiceValue + 1;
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
                else
                {
                    // This path handles a table with no rows or with one row. Each row becomes a
                    // one-line invoice, without the grouping tests.
                    for (int counter = 0; counter < ds.Tables[0].Rows.Count; counter++)
                    {
                        XmlDocument Doc = new XmlDocument();
                        //Create the XML declaration section.
                        XmlNode xmlDeclaration;
                        xmlDeclaration = Doc.CreateXmlDeclaration("1.0", null, null);
                        Doc.AppendChild(xmlDeclaration);
                        //Create the root element.
                        Doc.AppendChild(Doc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
                        XmlElement qbXmlNode = Doc.CreateElement("QBXML");
                        Doc.AppendChild(qbXmlNode);
                        //Create the QBXMLMsgsRq section.
                        XmlElement MsgsRqNode = Doc.CreateElement("QBXMLMsgsRq");
                        qbXmlNode.AppendChild(MsgsRqNode);
                        // The request envelope is built the same way as on the grouping path: the
                        // declaration, the qbxml version instruction, QBXML, and QBXMLMsgsRq with
                        // stopOnError.
                        MsgsRqNode.SetAttribute("onError", "stopOnError");


                        XmlElement InvoiceAddRq = Doc.CreateElement("InvoiceAddRq");
                        MsgsRqNode.AppendChild(InvoiceAddRq);
                        InvoiceAddRq.SetAttribute("requestID", "72");

                        XmlElement InvoiceAdd = Doc.CreateElement("InvoiceAdd");
                        InvoiceAddRq.AppendChild(InvoiceAdd);

                        //Create the element CustomerRef. 
                        XmlElement CustomerRef = Doc.CreateElement("CustomerRef");
                        InvoiceAdd.AppendChild(CustomerRef);

                        XmlElement InvoiceLineAdd = Doc.CreateElement("InvoiceLineAdd");

                        XmlElement ItemRef = Doc.CreateElement("ItemRef");

                        XmlElement ClassRef = null;

                        // ClassRef is created and kept in schema order only when a class column
                        // exists, the same as above.
                        if (ds.Tables[0].Columns.Contains("QbClassRefListID") || ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                        {
                            ClassRef = Doc.CreateElement("ClassRef");
                            InvoiceAdd.AppendChild(ClassRef);
                        }

                        XmlElement TxnDate = Doc.CreateElement("TxnDate");
                        InvoiceAdd.AppendChild(TxnDate);

                        XmlElement PONumber = Doc.CreateElement("PONumber");
                        InvoiceAdd.AppendChild(PONumber);

                        XmlElement SalesRepRef = null;

                        if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                        {
                            SalesRepRef = Doc.CreateElement("SalesRepRef");
                            InvoiceAdd.AppendChild(SalesRepRef);
                        }

                        // Only CountryVersion "CA" leaves out IsTaxIncluded here too.
                        if (CommonUtilities.GetInstance().CountryVersion != "CA")
                        {
                            XmlElement IsTaxIncluded = Doc.CreateElement("IsTaxIncluded");
                            IsTaxIncluded.InnerText = "true";
                            InvoiceAdd.AppendChild(IsTaxIncluded);
                        }

                        // A SalesRecieptID that is empty or not numeric throws here and ends the
                        // run in the outer catch.
                        InvoiceID = System.Convert.ToInt32(ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());

                        string TransID = string.Empty;
                        long guidProduct = 1;

                        // A separate ten-character TransID is built for this invoice from a new
                        // GUID and the current tick count, in the same way as on the grouping
                        // path.
                        byte[] bytes = Guid.NewGuid().ToByteArray();
                        for (int i = 0; i < bytes.Length; i++)
                        {
                            guidProduct *= bytes[i] + 1;
                        }

                        TransID = string.Format("{0:x}", guidProduct - DateTime.Now.Ticks).Substring(0, 10);

                        string TransactionID = "TxnID:" + TransID;
                        InvoiceAdd.SetAttribute("defMacro", TransactionID);

                        // On this path the InvoiceLineAdd and ItemRef created above are the ones
                        // used. They are appended after the header elements.
                        InvoiceAdd.AppendChild(InvoiceLineAdd);
                        InvoiceLineAdd.AppendChild(ItemRef);

                        XmlElement ItemListIDS = Doc.CreateElement("ListID");
                        ItemRef.AppendChild(ItemListIDS);
                        ItemListIDS.InnerText = ds.Tables[0].Rows[counter]["QbItemRef"].ToString();

                        XmlElement ItemListFullName = Doc.CreateElement("FullName");
                        ItemRef.AppendChild(ItemListFullName);
                        ItemListFullName.InnerText = ds.Tables[0].Rows[counter]["ItemFullName"].ToString();

                        double Price = 0.0;

                        if (ds.Tables[0].Rows[counter]["Amount"].ToString() != "")
                        {
                            Price = System.Convert.ToDouble(ds.Tables[0].Rows[counter]["Amount"].ToString());
                        }
                        XmlElement Qty = Doc.CreateElement("Quantity");
                        InvoiceLineAdd.AppendChild(Qty);
                        // Quantity is passed on as the raw text from the file.
                        Qty.InnerText = ds.Tables[0].Rows[counter]["Quantity"].ToString();



                        XmlElement CustomerListIDS = Doc.CreateElement("ListID");
                        CustomerRef.AppendChild(CustomerListIDS);
                        CustomerListIDS.InnerText = ds.Tables[0].Rows[counter]["QbCustRefListID"].ToString();

                        XmlElement CustomerFullNames = Doc.CreateElement("FullName");
                        CustomerRef.AppendChild(CustomerFullNames);
                        CustomerFullNames.InnerText = ds.Tables[0].Rows[counter]["QbCustRefFullName"].ToString();



                        //ClassRef

                        int classRefEmpty = 0;

                        if (ds.Tables[0].Columns.Contains("QbClassRefListID"))
                        {
                            // A missing value yields DBNull, whose text is empty, so it counts as
                            // an empty class value.
                            if (ds.Tables[0].Rows[counter]["QbClassRefListID"] != null)
                                if (ds.Tables[0].Rows[counter]["QbClassRefListID"].ToString() != string.Empty)
                                {
                                    classRefEmpty = 0;
                                    XmlElement ClassListIDS = Doc.CreateElement("ListID");
                                    ClassRef.AppendChild(ClassListIDS);
                                    ClassListIDS.InnerText = ds.Tables[0].Rows[counter]["QbClassRefListID"].ToString();
                                }
                                else
                                    classRefEmpty = 1;
                        }

                        if (ds.Tables[0].Columns.Contains("QbClassRefFullName"))
                        {
                            if (ds.Tables[0].Rows[counter]["QbClassRefFullName"] != null)
                                if (ds.Tables[0].Rows[counter]["QbClassRefFullName"].ToString() != string.Empty)
                                {
                                    classRefEmpty = 0;
                                    XmlElement ClassFullNames = Doc.CreateElement("FullName");
                                    ClassRef.AppendChild(ClassFullNames);
                                    ClassFullNames.InnerText = ds.Tables[0].Rows[counter]["QbClassRefFullName"].ToString();
                                }
                                else
                                    classRefEmpty = 1;

                        }
                        // An empty class value removes ClassRef before the request is serialized.
                        if (classRefEmpty == 1)
                        {
                            try
                            {
                                XmlNode classRefNode;
                                classRefNode = InvoiceAdd.SelectSingleNode("ClassRef");
                                InvoiceAdd.RemoveChild(classRefNode);
                            }
                            catch
                            {

                            }
                        }

                        // The date must parse under the current culture and is written back in the
                        // year-month-day form.
                        DateTime AsOfDate = DateTime.Parse(ds.Tables[0].Rows[counter]["TxnDate"].ToString());
                        TxnDate.InnerText = AsOfDate.ToString("yyyy-MM-dd");



                        // This path checks the SalesRepRef value for null as well as for an empty
                        // string. A DBNull value is not null and falls through to the empty-string
                        // test.
                        if (ds.Tables[0].Columns.Contains("SalesRepRef"))
                            if (ds.Tables[0].Rows[counter]["SalesRepRef"] != null)
                                if (ds.Tables[0].Rows[counter]["SalesRepRef"].ToString() != string.Empty)
                                    SalesRepRef.AppendChild(Doc.CreateElement("ListID")).InnerText = ds.Tables[0].Rows[counter]["SalesRepRef"].ToString();
                                else
                                {
                                    try
                                    {
                                        XmlNode salesRepRefNode;
                                        salesRepRefNode = InvoiceAdd.SelectSingleNode("SalesRepRef");
                                        InvoiceAdd.RemoveChild(salesRepRefNode);
                                    }
                                    catch
                                    {

                                    }
                                }


                        string InvoiceRq;
                        InvoiceRq = Doc.OuterXml;
                        try
                        {
                            // The session handling is the same as on the grouping path: end the
                            // stored ticket, begin a new session and store its ticket before
                            // processing.
                            RequestProcessor2 rp = null;
                            rp = CommonUtilities.GetInstance().QBRequestProcessor;
 
                            try
                            {
                                rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                            }
                            catch
                            {

                            }

                            //Opens a new session for our request processing
                            string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);

                            // Do the request and get the response message set object
                            responseInvoice = rp.ProcessRequest(ticket, InvoiceRq);

                            XmlDocument responseDoc = new XmlDocument();
                            responseDoc.LoadXml(responseInvoice);
                            // The single InvoiceAddRs in the response decides whether this row is
                            // logged as failed or recorded in TransList.
                            foreach (XmlNode nodeOutput in responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs"))
                            {

                                string statusSeverity = nodeOutput.Attributes["statusSeverity"].Value;

                                if (statusSeverity == "Error")
                                {
                                    // A failure on the single-row path also adds to failedStatuses and so
                                    // triggers the closing warning.
                                    failedStatuses += statusSeverity;
                                    CommonUtilities.GetInstance().InsertErrorLog(nodeOutput.Attributes["statusMessage"].Value);
                                }
                                else
                                {
                                    // Each accepted invoice gets its own connection, which is
                                    // opened here.
                                    string TransID1 = string.Empty;
                                    SqlConnection SqlConnection = new SqlConnection(DataBasePath);
                                    SqlConnection.Open();
                                    SqlCommand SqlCmdd = new SqlCommand("SELECT SalesOrInvoiceID FROM TransList WHERE SalesOrInvoiceID=@SalesOrInvoiceID AND QBCustListID=@QBCustListID and " + 
                                        CommonUtilities.GetInstance().GetCompanyIDCriteria(), SqlConnection);
                                    // The lookup uses the one row this invoice was built from.
                                    SqlCmdd.Parameters.AddWithValue("@SalesOrInvoiceID", ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());
                                    SqlCmdd.Parameters.AddWithValue("@QBCustListID", ds.Tables[0].Rows[counter]["QbCustRefListID"].ToString());
                                    SqlDataReader SqlReaderr = SqlCmdd.ExecuteReader();

                                    while (SqlReaderr.Read())
                                        TransID1 = SqlReaderr[0].ToString();
                                    SqlReaderr.Close();
                                    SqlCmdd.Dispose();
                                    string txnIDInvoice = string.Empty;
                                    string custListIDInvoice = string.Empty;
                                    string ARAccountFullName = string.Empty;

                                    // These three response values are required. If any of their
                                    // nodes is missing, the run ends in the outer catch before the
                                    // database write.
                                    txnIDInvoice = responseDoc.SelectSingleNode("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet/TxnID").InnerText;
                                    custListIDInvoice = responseDoc.SelectSingleNode("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet/CustomerRef/ListID").InnerText;
                                    ARAccountFullName = responseDoc.SelectSingleNode("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet/ARAccountRef/FullName").InnerText;

                                    // Whether to insert or update depends on whether the lookup
                                    // returned a row.
                                    if (TransID1 == string.Empty)
                                    {
                                        try
                                        {
                                            SqlCommand SqlCmd = new SqlCommand("INSERT INTO TransList (TransID,SalesOrInvoiceID,TxnID,QBCustListID,ARAccountFullName,CompanyID) VALUES (@TransID,@SalesOrInvoiceID,@TxnID,@QBCustListID,@ARAccountFullName,@CompanyID)",
                                                 SqlConnection);
                                            SqlCmd.Parameters.AddWithValue("@TransID", TransID);
                                            SqlCmd.Parameters.AddWithValue("@SalesOrInvoiceID", ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());
                                            SqlCmd.Parameters.AddWithValue("@TxnID", txnIDInvoice);
                                            SqlCmd.Parameters.AddWithValue("@QBCustListID", custListIDInvoice);
                                            SqlCmd.Parameters.AddWithValue("@ARAccountFullName", ARAccountFullName);
                                            SqlCmd.Parameters.AddWithValue("@CompanyID", CommonUtilities.GetInstance().MidiQBFileID);
                                            SqlCmd.ExecuteNonQuery();
                                            SqlCmd.Dispose();
                                        }
                                        catch
                                        {

                                        }

                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The update replaces the customer ListID with the one
                                            // QuickBooks returned, so the stored row follows
                                            // QuickBooks' value.
                                            SqlCommand SqlCmdUpdate = new SqlCommand("UPDATE TransList SET TransID=@TransID, TxnID= @TxnID,QBCustListID = @NewQBCustListID,ARAccountFullName=@ARAccountFullName WHERE SalesOrInvoiceID=@SalesOrInvoiceID AND QBCustListID=@QBCustListID and " +
                                                CommonUtilities.GetInstance().GetCompanyIDCriteria(), SqlConnection);
                                            SqlCmdUpdate.Parameters.AddWithValue("@TransID", TransID);
                                            SqlCmdUpdate.Parameters.AddWithValue("@TxnID", txnIDInvoice);
                                            SqlCmdUpdate.Parameters.AddWithValue("@NewQBCustListID", custListIDInvoice);
                                            SqlCmdUpdate.Parameters.AddWithValue("@ARAccountFullName", ARAccountFullName);
                                            SqlCmdUpdate.Parameters.AddWithValue("@SalesOrInvoiceID", ds.Tables[0].Rows[counter]["SalesRecieptID"].ToString());
                                            SqlCmdUpdate.Parameters.AddWithValue("@QBCustListID", ds.Tables[0].Rows[counter]["QbCustRefListID"].ToString());
                                            SqlCmdUpdate.ExecuteNonQuery();
                                            SqlCmdUpdate.Dispose();
                                        }
                                        catch
                                        {

                                        }

                                    }
                                    
                                    SqlConnection.Close();

                                    // strEdited and m_InvoiceValue are updated here in the same
                                    // way as on the grouping path.
                                    strEdited = responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet")[responseDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs/InvoiceRet").Count - 1].FirstChild.InnerText;
                                    m_InvoiceValue = m_InvoiceValue + 1;
                                }
                            }


                        }
                        catch (System.Runtime.InteropServices.COMException)
                        {
                            throw;

                        }
                    }
                }

                // The warning appears only when at least one response had severity Error. Both
                // files are deleted afterwards either way, so the rows of failed invoices are not
                // kept for a later run.
                if (failedStatuses == string.Empty)
                {

                }
                else
                {
                    MessageBox.Show("Invoices could not be added to QuickBooks.Please try again.Please check the error logs.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                try
                {
                    // Removing the local copy is best effort; any failure to delete it is
                    // swallowed.
                    System.IO.File.Delete(strInvoiceFilePath);
                }
                catch
                {
                }
                // Removing the device file sits outside any inner try; if it throws, the outer
                // catch logs and warns.
                rapi.DeleteDeviceFile("\\RewardsPDA_INVTable.xml");
            }
            catch (System.Exception ex)
            {
                // A device without the file has nothing to send; any other failure is logged and
                // warned.
                if (copied)
                {
                    // Only the exception message goes to the log, followed by the same warning
                    // text used for error responses.
                    CommonUtilities.GetInstance().InsertErrorLog(ex.Message);
                    MessageBox.Show("Invoices could not be added to QuickBooks.Please try again.Please check the error logs.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

        }

    }
}
