/*
 * Defines XML-serializable holders for invoice, inventory-adjustment and purchase-order data, and
 * the code that exchanges them with QuickBooks as qbXML through the QBXMLRP2 request processor.
 * Static ProcessData methods read an XML file into a DataSet and build adjustments or invoices
 * from its first table. Each export then serializes the object to a temporary file named from the
 * current tick count, reads back the root's inner XML, deletes the file, and wraps that XML in a
 * QBXML / QBXMLMsgsRq / ...AddRq / ...Add envelope after removing the array wrapper tags. It saves
 * a copy of the request in the startup folder and sends it. Every send ends the session ticket
 * held by the CommonUtilities singleton, begins a new session and stores the new ticket back
 * there, so calls share that state and must not overlap. Purchase orders flow the other way: a
 * query is sent and the returned PurchaseOrderRet elements are parsed into order and line objects.
 */
#region using directives

using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using Interop.QBXMLRP2;
using BarcodeInvoices;

#endregion

namespace BarcodeInvoices
{
    //A container class which is used to store invoice line add information
    [XmlRoot("InvoiceLineAdd", Namespace = "", IsNullable = false)]
    public class InvoiceLineAdd
    {
        /// <summary>
        /// All values are kept as strings and written to the XML as they are, with no numeric
        /// parsing or formatting.
        /// </summary>
        private ItemRef m_ItemRef;
        private string m_Desc;
        private string m_Quantity;
        private string m_Rate;
        private string m_Amount;

        public ItemRef ItemRef
        {
            get
            {
                return m_ItemRef;
            }
            set
            {
                m_ItemRef = value;
            }
        }

        public string Desc
        {
            get
            {
                return m_Desc;
            }
            set
            {
                m_Desc = value;
            }
        }

        public string Quantity
        {
            get
            {
                return m_Quantity;
            }
            set
            {
                m_Quantity = value;
            }
        }

        public string Rate
        {
            get
            {
                return m_Rate;
            }
            set
            {
                m_Rate = value;
            }
        }

        public string Amount
        {
            get
            {
                return m_Amount;
            }
            set
            {
                m_Amount = value;
            }
        }
    }

    public class ClassRef
    {
        private string m_ListId;
        private string m_FullName;

        public string ListID
        {
            get
            {
                return m_ListId;
            }
            set
            {
                m_ListId = value;
            }
        }

        public string FullName
        {
            get
            {
                return m_FullName;
            }
            set
            {
                m_FullName = value;
            }
        }
    }

    public class CustomerRef
    {
        private string m_FullName;

        public string FullName
        {
            get
            {
                return m_FullName;
            }
            set
            {
                m_FullName = value;
            }
        }
    }

    /// <summary>
    /// Serializes as an ItemRef element with a single FullName child.
    /// </summary>
    public class ItemRef
    {
        private string m_FullName;

        public string FullName
        {
            get
            {
                return m_FullName;
            }
            set
            {
                m_FullName = value;
            }
        }
    }
}

namespace Rewards.QuickBooks
{
    /// <summary>
    /// This class contains Inventory Adjustment file for generating XML invoice file.
    /// </summary>
    [XmlRoot("InventoryAdjusttReceive", Namespace = "", IsNullable = false)]
    public class InventoryAdjusttReceive
    {
        /// <summary>
        /// Created up front so ProcessData can set AccountRef.FullName directly without a null
        /// check.
        /// </summary>
        private AccountRef m_AccountRef = new AccountRef();
        private string m_Memo;
        /// <summary>
        /// Created up front so ProcessData can add lines directly.
        /// </summary>
        private Collection<InventoryAdjustmentLineAdd> m_InventoryAdjustmentLineAdd = new Collection<InventoryAdjustmentLineAdd>();

        public AccountRef AccountRef
        {
            get
            {
                return m_AccountRef;
            }
            set
            {
                m_AccountRef = value;
            }
        }

        public string Memo
        {
            get
            {
                return m_Memo;
            }
            set
            {
                m_Memo = value;
            }
        }

        /// <summary>
        /// XmlArray wraps every line in one InventoryAdjustmentLineAddREM element;
        /// ExportToQuickBooks strips that wrapper's tags so each InventoryAdjustmentLineAdd sits
        /// directly under InventoryAdjustmentAdd.
        /// </summary>
        [XmlArray("InventoryAdjustmentLineAddREM")]
        public Collection<InventoryAdjustmentLineAdd> InventoryAdjustmentLineAdd
        {
            get
            {
                return m_InventoryAdjustmentLineAdd;
            }
            set
            {
                m_InventoryAdjustmentLineAdd = value;
            }
        }

        /// <summary>
        /// Builds at most one adjustment from the first table: each row becomes one line, and the
        /// account name comes from the CommonUtilities singleton. For example, three rows give a
        /// collection holding one adjustment with three lines. The method returns null when the
        /// table has no rows. It also returns null on any exception, such as no table or a missing
        /// column, after showing that exception in a message box.
        /// </summary>
        public static InventoryAdjustmentReceiveCollection ProcessData(string fileName)
        {
            try
            {
                InventoryAdjustmentReceiveCollection adjustments = null;

                System.Data.DataSet data = new System.Data.DataSet();
                data.ReadXml(fileName);

                if (data.Tables[0].Rows.Count > 0)
                {
                    InventoryAdjusttReceive objAdjustment;
                    adjustments = new InventoryAdjustmentReceiveCollection();
                    objAdjustment = new InventoryAdjusttReceive();
                    objAdjustment.AccountRef.FullName = CommonUtilities.GetInstance().AccountRefFullName;
                    foreach (System.Data.DataRow drow in data.Tables[0].Rows)
                    {
                        // A later non-empty Memo overwrites an earlier one, so the last row with a
                        // memo wins; empty memos never clear one already set.
                        if (!string.IsNullOrEmpty(drow["Memo"].ToString()))
                            objAdjustment.Memo = drow["Memo"].ToString();

                        InventoryAdjustmentLineAdd objDetail = new InventoryAdjustmentLineAdd();

                        // ItemRefFullName becomes the item and PhysicalCount the new quantity on
                        // hand, both copied as text.
                        objDetail.ItemRef.FullName = drow["ItemRefFullName"].ToString();
                        objDetail.QuantityAdjustment.NewQuantity = drow["PhysicalCount"].ToString();
                        objAdjustment.InventoryAdjustmentLineAdd.Add(objDetail);
                    }
                    // The single adjustment is added only after every row has been turned into a
                    // line.
                    adjustments.Add(objAdjustment);
                }
                return adjustments;
            }
            catch (Exception ex)
            {
                // The message box shows both the message and the stack trace, and the caller sees
                // only a null result.
                System.Windows.Forms.MessageBox.Show(ex.Message + "\n " + ex.StackTrace,
                 CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }
        }

        /// <summary>
        /// Returns true only when a non-empty response contains no statusSeverity="Error" text. The
        /// statusMessage string is only appended to, never reset, so the caller decides when to
        /// clear it.
        /// </summary>
        public bool ExportToQuickBooks(ref string statusMessage)
        {
            // The path is the startup folder plus the current tick count, so two exports within
            // the same tick would use the same file.
            string adjustmentPath = System.Windows.Forms.Application.StartupPath + System.IO.Path.DirectorySeparatorChar + DateTime.Now.Ticks.ToString() + ".xml";
            try
            {
                // If serialization fails, nothing is sent: a message is appended and false is
                // returned.
                CommonUtilities.SerializeToXml<InventoryAdjusttReceive>(this, adjustmentPath);
            }
            catch
            {
                statusMessage = statusMessage + "\n ";
                statusMessage = statusMessage + "Inventory Adjustment contains invalid data.Application can not send data to QuickBooks.";
                return false;
            }


            // The file is reloaded only to take the root's inner XML, which is the children of
            // InventoryAdjusttReceive without the root tag; InventoryAdjustmentAdd takes that
            // tag's place.
            XmlDocument report = new XmlDocument();
            report.Load(adjustmentPath);
            string innerXml = report.DocumentElement.InnerXml;

            report = new XmlDocument();

            // The temporary file is deleted once its content is held in the innerXml string.
            File.Delete(adjustmentPath);

            // The declaration must come first, followed by the qbxml processing instruction
            // carrying the version from CommonUtilities.
            report.AppendChild(report.CreateXmlDeclaration("1.0", "", ""));
            report.AppendChild(report.CreateProcessingInstruction("qbxml", @"version=""" + CommonUtilities.GetInstance().SuportedVersion + @""""));
            XmlElement qbXML = report.CreateElement("QBXML");
            report.AppendChild(qbXML);
            XmlElement qbXMLMsgsRq = report.CreateElement("QBXMLMsgsRq");

            qbXML.AppendChild(qbXMLMsgsRq);
            // stopOnError asks QuickBooks to stop processing the message set at the first failing
            // request.
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

            XmlElement adjustmentAddRq = report.CreateElement("InventoryAdjustmentAddRq");

            qbXMLMsgsRq.AppendChild(adjustmentAddRq);

            XmlElement adjustmentAdd = report.CreateElement("InventoryAdjustmentAdd");

            adjustmentAddRq.AppendChild(adjustmentAdd);
            // These three replacements remove the wrapper in both its empty self-closing form and
            // its open/close form. For example,
            // "<Memo>m</Memo><InventoryAdjustmentLineAddREM><InventoryAdjustmentLineAdd>…</InventoryAdjustmentLineAdd></InventoryAdjustmentLineAddREM>"
            // becomes "<Memo>m</Memo><InventoryAdjustmentLineAdd>…</InventoryAdjustmentLineAdd>".
            innerXml = innerXml.Replace("<InventoryAdjustmentLineAddREM />", string.Empty);
            innerXml = innerXml.Replace("<InventoryAdjustmentLineAddREM>", string.Empty);
            innerXml = innerXml.Replace("</InventoryAdjustmentLineAddREM>", string.Empty);
            // Setting InnerXml parses the string. This happens outside any try block, so text that
            // does not parse throws to the caller.
            adjustmentAdd.InnerXml = innerXml;
            // A copy of the request is written to QBInventoryAdjustmentRequest.xml in the startup
            // folder and overwritten on each export.
            report.Save(Application.StartupPath + "\\QBInventoryAdjustmentRequest.xml");
            string xmlResponse = string.Empty;
            try
            {

                RequestProcessor2 rp = CommonUtilities.GetInstance().QBRequestProcessor;

                try
                {
                    // Any error from ending the earlier ticket, such as when no session is open,
                    // is ignored so that a new session can still begin.
                    rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                }
                catch
                {
                }

                // An empty file path with qbFileOpenDoNotCare uses whichever company file is open.
                // The ticket is stored back in the singleton so the next call can end this
                // session.
                string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(string.Empty, Interop.QBXMLRP2.QBFileMode.qbFileOpenDoNotCare);
                // Any failure here is swallowed, which leaves xmlResponse empty and sends control
                // to the else branch in finally.
                xmlResponse = rp.ProcessRequest(ticket, report.OuterXml);
            }
            catch (Exception)
            {
            }
            finally
            {
                // This block runs whether or not the send threw. An empty response appends only
                // "\n \n" to statusMessage, with no error text.
                if (xmlResponse != string.Empty)
                {
                    XmlDocument doc = new XmlDocument();

                    doc.LoadXml(xmlResponse);
                    // Each InventoryAdjustmentAddRs with severity Error adds its statusMessage on
                    // its own line. A node missing either attribute is skipped by the empty catch.
                    XmlNodeList nodelist = doc.SelectNodes(@"/QBXML/QBXMLMsgsRs/InventoryAdjustmentAddRs");
                    foreach (XmlNode node in nodelist)
                    {
                        string status = string.Empty;
                        try
                        {
                            status = node.Attributes["statusSeverity"].Value;

                            if (status == "Error")
                            {
                                statusMessage = statusMessage + "\n ";
                                statusMessage = statusMessage + node.Attributes["statusMessage"].Value;
                                statusMessage = statusMessage + "\n ";
                            }
                        }
                        catch
                        { }
                    }
                }
                else
                {
                    statusMessage = statusMessage + "\n";
                    statusMessage = statusMessage + " ";
                    statusMessage = statusMessage + "\n";
                }

            }

            // The result comes from a plain text search. A response whose only severity is, for
            // example, statusSeverity="Warn" counts as success.
            if (xmlResponse.Contains(@"statusSeverity=""Error"""))
            {
                return false;
            }
            else if (!string.IsNullOrEmpty(xmlResponse))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// The collection type that ProcessData returns.
    /// </summary>
    public class InventoryAdjustmentReceiveCollection : Collection<InventoryAdjusttReceive>
    {
    }

    [XmlRoot("InventoryAdjustmentLineAdd", Namespace = "", IsNullable = false)]
    public class InventoryAdjustmentLineAdd
    {
        /// <summary>
        /// Both children are created up front so ProcessData can set ItemRef.FullName and
        /// QuantityAdjustment.NewQuantity directly. They serialize as ItemRef/FullName and
        /// QuantityAdjustment/NewQuantity.
        /// </summary>
        private ItemRef m_ItemRef = new ItemRef();
        private QuantityAdjustment m_QuantityAdjustment = new QuantityAdjustment();

        public ItemRef ItemRef
        {
            get
            {
                return m_ItemRef;
            }
            set
            {
                m_ItemRef = value;
            }
        }

        public QuantityAdjustment QuantityAdjustment
        {
            get
            {
                return m_QuantityAdjustment;
            }
            set
            {
                m_QuantityAdjustment = value;
            }
        }
    }

    [XmlRoot("QuantityAdjustment", Namespace = "", IsNullable = false)]
    public class QuantityAdjustment
    {
        private string m_NewQuantity;

        public string NewQuantity
        {
            get
            {
                return m_NewQuantity;
            }
            set
            {
                m_NewQuantity = value;
            }
        }
    }

    /// <summary>
    /// Holds one purchase order as parsed by FetchPurchaseOrder from a PurchaseOrderRet element,
    /// with every value kept as response text.
    /// </summary>
    public class QBPuchaseOrder
    {
        private string m_QBTxnID;
        private string m_TxnNumber;
        private string m_QBVendorRefListID;
        private string m_QBVendorRefFullName;
        private string m_TxnDate;
        private string m_RefNumber;
        private string m_ExpectedDate;
        private string m_IsManuallyClosed;
        private string m_IsFullyReceived;
        private string m_Memo;
        private Collection<QBPurchaseOrderLine> m_QBPurchaseOrderLine;

        public QBPuchaseOrder()
        {
            // The line list is created here so FetchPurchaseOrder can add lines without a null
            // check.
            m_QBPurchaseOrderLine = new Collection<QBPurchaseOrderLine>();
        }

        public string QBTxnID
        {
            get
            {
                return m_QBTxnID;
            }
            set
            {
                m_QBTxnID = value;
            }
        }

        public string TxnNumber
        {
            get
            {
                return m_TxnNumber;
            }
            set
            {
                m_TxnNumber = value;
            }
        }

        public string QBVendorRefListID
        {
            get
            {
                return m_QBVendorRefListID;
            }
            set
            {
                m_QBVendorRefListID = value;
            }
        }

        public string QBVendorRefFullName
        {
            get
            {
                return m_QBVendorRefFullName;
            }
            set
            {
                m_QBVendorRefFullName = value;
            }
        }

        /// <summary>
        /// Returns null when the stored text cannot be converted to a date, and also when it is
        /// null, because Convert.ToDateTime(null) gives DateTime.MinValue. Any parsable date later
        /// than MinValue is returned as the original text, unchanged.
        /// </summary>
        public string TxnDate
        {
            get
            {
                try
                {
                    if (Convert.ToDateTime(m_TxnDate) <= DateTime.MinValue)
                    {
                        return null;
                    }
                    return m_TxnDate;
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                m_TxnDate = value;
            }
        }

        public string RefNumber
        {
            get
            {
                return m_RefNumber;
            }
            set
            {
                m_RefNumber = value;
            }
        }

        /// <summary>
        /// Applies the same null rule as TxnDate: unparsable, null or MinValue text reads back as
        /// null.
        /// </summary>
        public string ExpectedDate
        {
            get
            {
                try
                {
                    if (Convert.ToDateTime(m_ExpectedDate) <= DateTime.MinValue)
                    {
                        return null;
                    }
                    return m_ExpectedDate;
                }
                catch
                {
                    return null;
                }
            }
            set
            {
                m_ExpectedDate = value;
            }
        }

        public string IsManuallyClosed
        {
            get
            {
                return m_IsManuallyClosed;
            }
            set
            {
                m_IsManuallyClosed = value;
            }
        }

        public string IsFullyReceived
        {
            get
            {
                return m_IsFullyReceived;
            }
            set
            {
                m_IsFullyReceived = value;
            }
        }

        public string Memo
        {
            get
            {
                return m_Memo;
            }
            set
            {
                m_Memo = value;
            }
        }

        /// <summary>
        /// When serialized, the lines are wrapped in a single QBPurchaseOrderLineAdd element.
        /// </summary>
        [XmlArray("QBPurchaseOrderLineAdd")]
        public Collection<QBPurchaseOrderLine> QBPurchaseOrderLine
        {
            get
            {
                return m_QBPurchaseOrderLine;
            }
            set
            {
                m_QBPurchaseOrderLine = value;
            }
        }
    }

    /// <summary>
    /// Holds one PurchaseOrderLineRet, with every value kept as text.
    /// </summary>
    public class QBPurchaseOrderLine
    {
        private string m_TxnLineID;
        private string m_ItemRefFullName;
        private string m_Quantity;
        private string m_ReceivedQty;
        private string m_IsManuallyClosed;
        private string m_PurchaseDesc;

        public string TxnLineID
        {
            get
            {
                return m_TxnLineID;
            }
            set
            {
                m_TxnLineID = value;
            }
        }

        public string ItemRefFullName
        {
            get
            {
                return m_ItemRefFullName;
            }
            set
            {
                m_ItemRefFullName = value;
            }
        }

        public string Quantity
        {
            get
            {
                return m_Quantity;
            }
            set
            {
                m_Quantity = value;
            }
        }

        public string ReceivedQty
        {
            get
            {
                return m_ReceivedQty;
            }
            set
            {
                m_ReceivedQty = value;
            }
        }

        public string IsManuallyClosed
        {
            get
            {
                return m_IsManuallyClosed;
            }
            set
            {
                m_IsManuallyClosed = value;
            }
        }

        public string PurchaseDesc
        {
            get
            {
                return m_PurchaseDesc;
            }
            set
            {
                m_PurchaseDesc = value;
            }
        }
    }

    public class QBPurchaseOrderCollection : Collection<QBPuchaseOrder>
    {
        /// <summary>
        /// Appends the matching orders to this collection without clearing it first. The label
        /// chooses the start of the modified-date filter. Any label other than the four cases
        /// leaves DateTime.MinValue, which sends the query with no filter and so returns all
        /// purchase orders.
        /// </summary>
        public void FetchPurchaseOrder(string strDate)
        {
            DateTime lastDate = DateTime.MinValue;
            switch (strDate)
            {
                case "Last Day":
                    lastDate = DateTime.Today.AddDays(-1);
                    break;
                case "Last Week":
                    // "Last Week" reaches back 8 days from today; "Last Month" and "Last Year" use
                    // calendar AddMonths and AddYears.
                    lastDate = DateTime.Today.AddDays(-8);
                    break;
                case "Last Month":
                    lastDate = DateTime.Today.AddMonths(-1);
                    break;
                case "Last Year":
                    lastDate = DateTime.Today.AddYears(-1);
                    break;
            }

            // Query errors propagate to the caller. An empty response would make LoadXml throw.
            string xmlResponse = purchaseOrderQuery(lastDate);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlResponse);
            // GetElementsByTagName finds PurchaseOrderRet elements at any depth in the response.
            XmlNodeList orderList = doc.GetElementsByTagName("PurchaseOrderRet");
            foreach (XmlNode orderNode in orderList)
            {
                QBPuchaseOrder order = new QBPuchaseOrder();
                foreach (XmlNode node in orderNode.ChildNodes)
                {
                    if (node.Name.Equals("TxnID"))
                        order.QBTxnID = node.InnerText;
                    if (node.Name.Equals("TxnNumber"))
                        order.TxnNumber = node.InnerText;
                    // The first child is taken as the list ID and the last as the full name. If
                    // VendorRef has only one child, both fields get the same text.
                    if (node.Name.Equals("VendorRef"))
                    {
                        order.QBVendorRefListID = node.FirstChild.InnerText;
                        order.QBVendorRefFullName = node.LastChild.InnerText;
                    }
                    if (node.Name.Equals("TxnDate"))
                        order.TxnDate = node.InnerText;
                    if (node.Name.Equals("RefNumber"))
                        order.RefNumber = node.InnerText;
                    if (node.Name.Equals("ExpectedDate"))
                        order.ExpectedDate = node.InnerText;
                    if (node.Name.Equals("IsManuallyClosed"))
                        order.IsManuallyClosed = node.InnerText;
                    if (node.Name.Equals("IsFullyReceived"))
                        order.IsFullyReceived = node.InnerText;
                    if (node.Name.Equals("Memo"))
                        order.Memo = node.InnerText;
                    // Each PurchaseOrderLineRet child becomes one line; children with other names
                    // are ignored.
                    if (node.Name.Equals("PurchaseOrderLineRet"))
                    {
                        QBPurchaseOrderLine line = new QBPurchaseOrderLine();
                        foreach (XmlNode lineNode in node.ChildNodes)
                        {
                            if (lineNode.Name.Equals("TxnLineID"))
                                line.TxnLineID = lineNode.InnerText;
                            // The ItemRef's last child is taken as the item's full name.
                            if (lineNode.Name.Equals("ItemRef"))
                                line.ItemRefFullName = lineNode.LastChild.InnerText;
                            if (lineNode.Name.Equals("Desc"))
                                line.PurchaseDesc = lineNode.InnerText;
                            if (lineNode.Name.Equals("Quantity"))
                                line.Quantity = lineNode.InnerText;
                            if (lineNode.Name.Equals("ReceivedQuantity"))
                                line.ReceivedQty = lineNode.InnerText;
                            if (lineNode.Name.Equals("IsManuallyClosed"))
                                line.IsManuallyClosed = lineNode.InnerText;
                        }
                        order.QBPurchaseOrderLine.Add(line);
                    }
                }
                Add(order);
            }
        }

        /// <summary>
        /// Builds a PurchaseOrderQueryRq with requestID 1, sends it in a new session and returns
        /// the raw response text.
        /// </summary>
        private string purchaseOrderQuery(DateTime lastDate)
        {
            XmlDocument request = new XmlDocument();
            request.AppendChild(request.CreateXmlDeclaration("1.0", null, null));
            request.AppendChild(request.CreateProcessingInstruction("qbxml", @"version=""" + CommonUtilities.GetInstance().SuportedVersion + @""""));
            XmlElement qbXML = request.CreateElement("QBXML");
            request.AppendChild(qbXML);
            XmlElement qbXMLMsgsRq = request.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");
            XmlElement queryRq = request.CreateElement("PurchaseOrderQueryRq");
            qbXMLMsgsRq.AppendChild(queryRq);
            queryRq.SetAttribute("requestID", "1");

            // DateTime.MinValue means no range, so no filter element is added.
            if (lastDate != DateTime.MinValue)
            {
                XmlElement dateFilter = request.CreateElement("ModifiedDateRangeFilter");
                XmlElement fromDate = request.CreateElement("FromModifiedDate");
                // AppendChild returns the appended node, so InnerText is set on the new element.
                // The range runs from lastDate to today, both in yyyy-MM-dd form.
                dateFilter.AppendChild(fromDate).InnerText = lastDate.ToString("yyyy-MM-dd");
                XmlElement toDate = request.CreateElement("ToModifiedDate");
                dateFilter.AppendChild(toDate).InnerText = DateTime.Now.ToString("yyyy-MM-dd");
                queryRq.AppendChild(dateFilter);
            }

            XmlElement includeLines = request.CreateElement("IncludeLineItems");
            // IncludeLineItems set to 1 makes each PurchaseOrderRet carry its PurchaseOrderLineRet
            // children, which FetchPurchaseOrder reads.
            queryRq.AppendChild(includeLines).InnerText = "1";

            string requestXml = request.OuterXml;
            string xmlResponse = string.Empty;
            try
            {
                RequestProcessor2 rp = CommonUtilities.GetInstance().QBRequestProcessor;
                // As in the export methods, a failure to end the earlier session is ignored.
                try
                {
                    rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                }
                catch
                {
                }
                // The new ticket replaces the one in the singleton, as in the export methods.
                string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(string.Empty, Interop.QBXMLRP2.QBFileMode.qbFileOpenDoNotCare);
                xmlResponse = rp.ProcessRequest(ticket, requestXml);
            }
            catch (COMException ex)
            {
                // COM errors are rethrown as a plain Exception carrying only the message; other
                // exception types pass through unchanged.
                throw new Exception(ex.Message);
            }
            return xmlResponse;
        }
    }

    public class QBInvoice
    {
        /// <summary>
        /// Created up front so ProcessData can set CustomerRef.ListID directly.
        /// </summary>
        private CustomerRef m_CustomerRef = new CustomerRef();
        private string m_LinkToTxnID;
        private Collection<InvoiceLineAdd> m_InvoiceLineAdd = new Collection<InvoiceLineAdd>();

        public CustomerRef CustomerRef
        {
            get
            {
                return m_CustomerRef;
            }
            set
            {
                m_CustomerRef = value;
            }
        }

        public string LinkToTxnID
        {
            get
            {
                return m_LinkToTxnID;
            }
            set
            {
                m_LinkToTxnID = value;
            }
        }

        /// <summary>
        /// Lines are wrapped in ItemLineAddREM when serialized; ExportToQuickBook strips that
        /// wrapper's tags.
        /// </summary>
        [XmlArray("ItemLineAddREM")]
        public Collection<InvoiceLineAdd> InvoiceLineAdd
        {
            get
            {
                return m_InvoiceLineAdd;
            }
            set
            {
                m_InvoiceLineAdd = value;
            }
        }

        /// <summary>
        /// Builds one invoice for each distinct pair of QBListID and QBTxnID in the first table and
        /// skips rows with an empty QBListID. For each new pair, a DataView filter collects every
        /// row with that pair, including rows further down the table, and turns them into lines.
        /// For example, rows (A,T1), (A,T1), (A,T2) give two invoices, the first with two lines.
        /// Nothing is caught here, so a missing table or column throws to the caller.
        /// </summary>
        public static QBInvoiceCollection ProcessData(string fileName)
        {
            QBInvoiceCollection invoices = new QBInvoiceCollection();
            System.Data.DataSet data = new System.Data.DataSet();
            data.ReadXml(fileName);
            // One view is reused for every pair, with its RowFilter replaced each time.
            System.Data.DataView view = new System.Data.DataView(data.Tables[0]);

            if (data.Tables[0].Rows.Count > 0)
            {
                foreach (System.Data.DataRow drow in data.Tables[0].Rows)
                {
                    string listID = drow["QBListID"].ToString();
                    string txnID = drow["QBTxnID"].ToString();
                    if (string.IsNullOrEmpty(listID))
                        continue;

                    QBInvoice invoice = new QBInvoice();
                    invoice.CustomerRef.ListID = listID;
                    invoice.LinkToTxnID = txnID;
                    // A pair already built is skipped, so later rows for it add nothing.
                    if (invoices.IsExist(invoice.CustomerRef.ListID, invoice.LinkToTxnID))
                        continue;

                    // Doubling single quotes escapes them inside the filter expression, so a value
                    // such as a'b is written as 'a''b'.
                    view.RowFilter = "QBListID= '" + invoice.CustomerRef.ListID.Replace("'", "''") + "' AND QBTxnID='" + invoice.LinkToTxnID.Replace("'", "''") + "'";
                    if (view.Count <= 0)
                        continue;

                    foreach (System.Data.DataRowView rowView in view)
                    {
                        InvoiceLineAdd line = new InvoiceLineAdd();
                        if (!string.IsNullOrEmpty(rowView["ItemID"].ToString()))
                            line.ItemRef.FullName = rowView["ItemID"].ToString();
                        // Each line links to the row's QBTxnLineID under the same transaction ID
                        // as the invoice.
                        line.LinkToTxn.TxnLineID = rowView["QBTxnLineID"].ToString();
                        line.LinkToTxn.TxnID = txnID;
                        if (!string.IsNullOrEmpty(rowView["Qty_Despatched"].ToString()))
                            line.Quantity = rowView["Qty_Despatched"].ToString();
                        if (!string.IsNullOrEmpty(rowView["Desc"].ToString()))
                            line.Desc = rowView["Desc"].ToString();

                        // A line is kept when it has an item or a quantity, or when it has a
                        // description. A line with none of the three is dropped.
                        if (!(string.IsNullOrEmpty(line.ItemRef.FullName) && string.IsNullOrEmpty(line.Quantity)) || !string.IsNullOrEmpty(line.Desc))
                            invoice.InvoiceLineAdd.Add(line);
                    }
                    // The invoice is added even when none of its lines survive.
                    invoices.Add(invoice);
                }
            }
            return invoices;
        }

        /// <summary>
        /// Follows the same steps as ExportToQuickBooks, but with InvoiceAddRq and InvoiceAdd. It
        /// returns false when the response is empty or contains any statusSeverity="Error" text,
        /// and true otherwise.
        /// </summary>
        public bool ExportToQuickBook(ref string statusMessage)
        {
            string invoicePath = System.Windows.Forms.Application.StartupPath + System.IO.Path.DirectorySeparatorChar + DateTime.Now.Ticks.ToString() + ".xml";
            try
            {
                CommonUtilities.SerializeToXml<QBInvoice>(this, invoicePath);
            }
            catch
            {
                statusMessage = statusMessage + "\n ";
                statusMessage = statusMessage + "Mapping contains invalid data.Application can not send data to QuickBooks.";
                return false;
            }

            XmlDocument report = new XmlDocument();
            report.Load(invoicePath);
            string innerXml = report.DocumentElement.InnerXml;

            report = new XmlDocument();

            File.Delete(invoicePath);

            report.AppendChild(report.CreateXmlDeclaration("1.0", null, null));
            report.AppendChild(report.CreateProcessingInstruction("qbxml", @"version=""" + CommonUtilities.GetInstance().SuportedVersion + @""""));
            XmlElement qbXML = report.CreateElement("QBXML");
            report.AppendChild(qbXML);
            XmlElement qbXMLMsgsRq = report.CreateElement("QBXMLMsgsRq");

            qbXML.AppendChild(qbXMLMsgsRq);
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

            XmlElement invoiceAddRq = report.CreateElement("InvoiceAddRq");

            qbXMLMsgsRq.AppendChild(invoiceAddRq);

            XmlElement invoiceAdd = report.CreateElement("InvoiceAdd");

            invoiceAddRq.AppendChild(invoiceAdd);
            // Removes the ItemLineAddREM wrapper in its empty form and its open/close form, so
            // InvoiceLineAdd elements sit directly under InvoiceAdd.
            innerXml = innerXml.Replace("<ItemLineAddREM />", string.Empty);
            innerXml = innerXml.Replace("<ItemLineAddREM>", string.Empty);
            innerXml = innerXml.Replace("</ItemLineAddREM>", string.Empty);
            invoiceAdd.InnerXml = innerXml;
            string xmlResponse = string.Empty;
            // A copy of the request is written to QBItemInvoiceRequest.xml in the startup folder
            // and overwritten on each export.
            report.Save(Application.StartupPath + "\\QBItemInvoiceRequest.xml");
            try
            {
                RequestProcessor2 rp = CommonUtilities.GetInstance().QBRequestProcessor;

                try
                {
                    rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                }
                catch
                {
                }

                // The earlier ticket has been ended; the new one is kept in the singleton for the
                // next call.
                string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(string.Empty, Interop.QBXMLRP2.QBFileMode.qbFileOpenDoNotCare);
                xmlResponse = rp.ProcessRequest(ticket, report.OuterXml);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (xmlResponse != string.Empty)
                {
                    XmlDocument doc = new XmlDocument();

                    doc.LoadXml(xmlResponse);
                    // Each InvoiceAddRs with severity Error adds its statusMessage to the caller's
                    // string.
                    XmlNodeList nodelist = doc.SelectNodes(@"/QBXML/QBXMLMsgsRs/InvoiceAddRs");
                    foreach (XmlNode node in nodelist)
                    {
                        string status = string.Empty;
                        try
                        {
                            status = node.Attributes["statusSeverity"].Value;

                            if (status == "Error")
                            {
                                statusMessage = statusMessage + "\n ";
                                statusMessage = statusMessage + node.Attributes["statusMessage"].Value;
                                statusMessage = statusMessage + "\n ";
                            }
                        }
                        catch
                        { }
                    }
                }
                else
                {
                    statusMessage = statusMessage + "\n";
                    statusMessage = statusMessage + " ";
                    statusMessage = statusMessage + "\n";
                }
            }

            if (xmlResponse.Contains(@"statusSeverity=""Error""") || string.IsNullOrEmpty(xmlResponse))
            {
                return false;
            }
            return true;
        }
    }

    public class QBInvoiceCollection : Collection<QBInvoice>
    {
        /// <summary>
        /// Scans the invoices in order and compares by customer list ID only, using ordinal string
        /// equality, so null matches null.
        /// </summary>
        public bool IsExist(string qbCustID)
        {
            foreach (QBInvoice invoice in Items)
            {
                if (invoice.CustomerRef.ListID == qbCustID)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Matches only when both the customer list ID and the linked transaction ID are equal;
        /// ProcessData uses this to build each pair once.
        /// </summary>
        public bool IsExist(string qbCustID, string qbTxnID)
        {
            foreach (QBInvoice invoice in Items)
            {
                if (invoice.CustomerRef.ListID == qbCustID && invoice.LinkToTxnID == qbTxnID)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Unlike the CustomerRef in the BarcodeInvoices namespace, this one carries a ListID, which
    /// QBInvoice.ProcessData sets.
    /// </summary>
    public class CustomerRef
    {
        private string m_ListID;
        private string m_FullName;

        public string ListID
        {
            get
            {
                return m_ListID;
            }
            set
            {
                m_ListID = value;
            }
        }

        public string FullName
        {
            get
            {
                return m_FullName;
            }
            set
            {
                m_FullName = value;
            }
        }
    }

    public class InvoiceLineAdd
    {
        /// <summary>
        /// ItemRef and LinkToTxn are created up front so ProcessData can write ItemRef.FullName and
        /// LinkToTxn.TxnID and TxnLineID directly.
        /// </summary>
        private ItemRef m_ItemRef = new ItemRef();
        private string m_Desc;
        private string m_Quantity;
        private LinkToTxn m_LinkToTxn = new LinkToTxn();

        public ItemRef ItemRef
        {
            get
            {
                return m_ItemRef;
            }
            set
            {
                m_ItemRef = value;
            }
        }

        public string Desc
        {
            get
            {
                return m_Desc;
            }
            set
            {
                m_Desc = value;
            }
        }

        public string Quantity
        {
            get
            {
                return m_Quantity;
            }
            set
            {
                m_Quantity = value;
            }
        }

        public LinkToTxn LinkToTxn
        {
            get
            {
                return m_LinkToTxn;
            }
            set
            {
                m_LinkToTxn = value;
            }
        }
    }
}
