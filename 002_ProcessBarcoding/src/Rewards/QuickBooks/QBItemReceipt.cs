/*
 * Reads rows from an XML data file, turns them into QuickBooks item receipts, and sends each
 * receipt to QuickBooks as a qbXML ItemReceiptAdd request. ProcessData loads the file into a
 * DataSet and groups rows by vendor ListID and linked transaction ID. It builds one QBItemReceipt
 * per distinct pair, with one ItemLineAdd per usable row. ExportToQuickBook serializes a single
 * receipt to a temporary file, strips the wrapper tags, places the rest inside a qbXML envelope
 * and submits it through the shared request processor. It replaces the session ticket stored on
 * the CommonUtilities instance and appends any QuickBooks errors to the caller's status message.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace Rewards.QuickBooks
{
  
    /// <summary>
    /// A receipt is identified by its vendor ListID together with its linked transaction ID, and
    /// its lines are serialized under the ItemLineAddREM wrapper.
    /// </summary>
    public class QBItemReceipt
    {
        private VendorRef m_VendorRef = new VendorRef();
        private string m_LinkToTxnID;
        private Collection<ItemLineAdd> m_ItemLineAdd = new Collection<ItemLineAdd>();
        public VendorRef VendorRef
        {
            get { return m_VendorRef; }
            set { m_VendorRef = value; }
        }
        public string LinkToTxnID
        {
            get { return m_LinkToTxnID; }
            set { m_LinkToTxnID = value; }
        }
        /// <summary>
        /// The wrapper name is a marker: ExportToQuickBook deletes its opening, closing and empty
        /// forms so that the ItemLineAdd elements sit directly inside ItemReceiptAdd.
        /// </summary>
        [XmlArray("ItemLineAddREM")]
        public Collection<ItemLineAdd> ItemLineAdd
        {
            get { return m_ItemLineAdd; }
            set { m_ItemLineAdd = value; }
        }
        /// <summary>
        /// Only the first table of the file is read, and rows with an empty QBListID are skipped.
        /// The first row seen for a ListID/QBTxnID pair triggers a filtered pass that collects
        /// every row of that pair, and later rows of the same pair are skipped by IsExist. Example:
        /// rows (V1,T1), (V1,T1), (V1,T2) give two receipts, the first with two lines.
        /// </summary>
        public static QBItemReceiptCollection ProcessData(string fileName)
        {
            QBItemReceiptCollection oCollection = new QBItemReceiptCollection();

            DataSet ds = new DataSet();
            ds.ReadXml(fileName);

            // One view serves every pair and is re-filtered for each new pair; the outer loop
            // walks the table rows directly, so the filter does not change it.
            DataView dView = new DataView(ds.Tables[0]);
            if (ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow Row in ds.Tables[0].Rows)
                {
                    string qbVendorID = Row["QBListID"].ToString();
                    string qbTxnID = Row["QBTxnID"].ToString();
                    if (!string.IsNullOrEmpty(qbVendorID))
                    {
                        QBItemReceipt itemReceipt = new QBItemReceipt();
                        itemReceipt.VendorRef.ListID = qbVendorID;
                        itemReceipt.LinkToTxnID = qbTxnID;
                        if (!oCollection.IsExist(itemReceipt.VendorRef.ListID, itemReceipt.LinkToTxnID))
                        {
                            // Single quotes are doubled because the filter is a DataView
                            // expression with quoted string literals, so an ID O'B is written as
                            // 'O''B'.
                            dView.RowFilter = "QBListID= '" + itemReceipt.VendorRef.ListID.Replace("'", "''") + "'" + " AND QBTxnID ='" + itemReceipt.LinkToTxnID.Replace("'", "''") + "'";
                            if (dView.Count > 0)
                            {
                                foreach (DataRowView rView in dView)
                                {
                                    ItemLineAdd oAdd = new ItemLineAdd();
                                    if (!string.IsNullOrEmpty(rView["ItemID"].ToString()))
                                        oAdd.ItemRef.FullName = rView["ItemID"].ToString();
                                    // Every line links back to the source transaction line by
                                    // QBTxnLineID and carries the shared transaction ID, even when
                                    // item, quantity and description are blank.
                                    oAdd.LinkToTxn.TxnLineID = rView["QBTxnLineID"].ToString();
                                    oAdd.LinkToTxn.TxnID = qbTxnID;
                                    if (!string.IsNullOrEmpty(rView["ReceivedQty"].ToString()))
                                        oAdd.Quantity = rView["ReceivedQty"].ToString();
                                    if (!string.IsNullOrEmpty(rView["Desc"].ToString()))
                                        oAdd.Desc = rView["Desc"].ToString();

                                    // A row with no item, quantity or description is dropped, even
                                    // though its link fields were already set.
                                    if (string.IsNullOrEmpty(oAdd.ItemRef.FullName) && string.IsNullOrEmpty(oAdd.Quantity) && string.IsNullOrEmpty(oAdd.Desc))
                                    {
                                        continue;
                                    }
                                    itemReceipt.ItemLineAdd.Add(oAdd);
                                }
                                // The receipt is added after its lines are collected, so a pair
                                // whose rows were all dropped still yields a receipt with an empty
                                // line list.
                                oCollection.Add(itemReceipt);
                            }
                        }
                    }
                }
            }
            return oCollection;
        }

        /// <summary>
        /// Returns true only when QuickBooks gave a non-empty response with no Error severity in
        /// it; statusMessage is only appended to, never cleared.
        /// </summary>
        public bool ExportToQuickBook(ref string statusMessage)
        {
            // The tick count in the temporary file name keeps successive exports from sharing a
            // file, and the file is deleted once its contents are read.
            string fileName = Application.StartupPath + Path.DirectorySeparatorChar + DateTime.Now.Ticks.ToString() + ".xml";
            try
            {
                CommonUtilities.SerializeToXml<QBItemReceipt>(this, fileName);
            }
            catch
            {
                // When serialization throws, nothing is sent and the stored session is left
                // untouched.
                statusMessage += "\n ";
                statusMessage += "Mapping contains invalid data.Application can not send data to QuickBooks.";
                return false;
            }
            XmlDocument itemXmlDoc = new XmlDocument();
            itemXmlDoc.Load(fileName);

            // Keeping only the inner XML discards the serialized QBItemReceipt root element, so
            // its children become the body of ItemReceiptAdd.
            string itemLineAdd = itemXmlDoc.DocumentElement.InnerXml;

            itemXmlDoc = new XmlDocument();
            File.Delete(fileName);
            itemXmlDoc.AppendChild(itemXmlDoc.CreateXmlDeclaration("1.0", null, null));
            itemXmlDoc.AppendChild(itemXmlDoc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));

            XmlElement qbxmlElement = itemXmlDoc.CreateElement("QBXML");
            itemXmlDoc.AppendChild(qbxmlElement);
            XmlElement qbxmlMsgsRqElement = itemXmlDoc.CreateElement("QBXMLMsgsRq");
            qbxmlElement.AppendChild(qbxmlMsgsRqElement);
            qbxmlMsgsRqElement.SetAttribute("onError", "stopOnError");

            XmlElement itemReceiptAddRqElement = itemXmlDoc.CreateElement("ItemReceiptAddRq");
            qbxmlMsgsRqElement.AppendChild(itemReceiptAddRqElement);

            XmlElement itemReceiptAddElement = itemXmlDoc.CreateElement("ItemReceiptAdd");
            itemReceiptAddRqElement.AppendChild(itemReceiptAddElement);


            // The empty form covers a receipt with no lines; removing the wrapper tags leaves the
            // ItemLineAdd children in place.
            itemLineAdd = itemLineAdd.Replace("<ItemLineAddREM />", string.Empty);

            itemLineAdd = itemLineAdd.Replace("<ItemLineAddREM>", string.Empty);
            itemLineAdd = itemLineAdd.Replace("</ItemLineAddREM>", string.Empty);
            itemReceiptAddElement.InnerXml = itemLineAdd;
            string connectionResponse = string.Empty;

            // Every export writes a copy of the request next to the executable, overwriting the
            // previous copy.
            itemXmlDoc.Save(Application.StartupPath + "\\QBItemReceiptRequest.xml");
            // Any failure while starting the session or processing the request is swallowed and
            // leaves connectionResponse empty, which both the finally block and the final check
            // treat as failure.
            try
            {
                Interop.QBXMLRP2.RequestProcessor2 rp = CommonUtilities.GetInstance().QBRequestProcessor;
                try
                {
                    rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                }
                catch
                { 
                }
                // The new ticket is stored on the shared instance so the next request, here or in
                // the sales order query, ends this session before it opens its own.
                string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(string.Empty, Interop.QBXMLRP2.QBFileMode.qbFileOpenDoNotCare);
                connectionResponse = rp.ProcessRequest(ticket, itemXmlDoc.OuterXml);
            }
            catch (Exception)
            {
            }
            finally
            {
                // The response is read in finally, and a node lacking the statusSeverity or
                // statusMessage attribute is passed over by the inner catch.
                if (connectionResponse != string.Empty)
                {
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.LoadXml(connectionResponse);
                    XmlNodeList nodeList = xdoc.SelectNodes("/QBXML/QBXMLMsgsRs/ItemReceiptAddRs");
                    foreach (XmlNode node in nodeList)
                    {
                        string statusSeverity = string.Empty;
                        try
                        {
                            statusSeverity = node.Attributes["statusSeverity"].Value;

                            if (statusSeverity == "Error")
                            {
                                statusMessage += "\n ";
                                statusMessage += node.Attributes["statusMessage"].Value;
                                statusMessage += "\n ";
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    // An empty response adds only blank lines to the status message.
                    statusMessage += "\n";
                    statusMessage += " ";
                    statusMessage += "\n";
                }
            }

            // This text check finds an Error severity anywhere in the response, not only on the
            // ItemReceiptAddRs nodes scanned above.
            if (connectionResponse.Contains("statusSeverity=\"Error\"") || string.IsNullOrEmpty(connectionResponse))
            {
                return false;
            }
            return true;
        }
        
    }
    
    public class VendorRef
    {
        private string m_LisrID;
        private string m_FullName;
        public string ListID
        {
            get { return m_LisrID; }
            set { m_LisrID = value; }
        }
        public string FullName
        {
            get { return m_FullName; }
            set { m_FullName = value; }
        }
    }
    /// <summary>
    /// Both lookups are linear scans that compare IDs with ordinal string equality.
    /// </summary>
    public class QBItemReceiptCollection : Collection<QBItemReceipt>
    {
        /// <summary>
        /// Matches on vendor alone; ProcessData uses the two-argument form, which also requires the
        /// same linked transaction ID.
        /// </summary>
        public bool IsExist(string qbVendorID)
        {
            foreach (QBItemReceipt receipt in Items)
            {
                if (receipt.VendorRef.ListID == qbVendorID)
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsExist(string qbVendorID, string qbTxnID)
        {
            foreach (QBItemReceipt receipt in Items)
            {
                if (receipt.VendorRef.ListID == qbVendorID
                    && receipt.LinkToTxnID == qbTxnID)
                {
                    return true;
                }
            }
            return false;
        }
    }
    
}
