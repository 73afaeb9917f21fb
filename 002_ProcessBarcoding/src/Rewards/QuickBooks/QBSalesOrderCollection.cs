/*
 * Loads sales orders from QuickBooks into this collection. FetchSalesOrder turns a period label
 * into a start date, and salesOrderQuery sends a SalesOrderQueryRq for orders modified from that
 * date up to today. Each SalesOrderRet element in the response is read into a QBSalesOrder along
 * with its QBSalesOrderLine children. Like the item receipt export, the query ends the session
 * stored on the shared CommonUtilities instance and stores a new ticket there.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using System.Xml;
namespace Rewards.QuickBooks
{
    public class QBSalesOrderCollection : Collection<QBSalesOrder>
    {

        /// <summary>
        /// Orders are appended without clearing the collection first, so calling this twice adds
        /// the same orders again. Any label other than the four periods, including "All", leaves
        /// the date at MinValue, which means no date filter. For example, "Last Week" starts eight
        /// days before today.
        /// </summary>
        public void FetchSalesOrder(string strDate)
        {
            DateTime dtDate = DateTime.MinValue;
            switch (strDate)
            {
                case "All":
                    break;
                case "Last Day":
                    dtDate = DateTime.Today.AddDays(-1);
                    break;
                case "Last Week":
                    dtDate = DateTime.Today.AddDays(-8);
                    break;
                case "Last Month":
                    dtDate = DateTime.Today.AddMonths(-1);
                    break;
                case "Last Year":
                    dtDate = DateTime.Today.AddYears(-1);
                    break;
                default:
                    break;
            }
            // A COM failure arrives here as a plain Exception that carries only the original
            // message.
            string strResponse = salesOrderQuery(dtDate);

            XmlDocument doc = new XmlDocument();  //doc is document type object
            doc.LoadXml(strResponse);
            // GetElementsByTagName searches the whole response, so every SalesOrderRet is read at
            // whatever depth it sits.
            XmlNodeList orderList = doc.GetElementsByTagName("SalesOrderRet");
            foreach (XmlNode orderNode in orderList)
            {
                QBSalesOrder tmpSaleOrder = new QBSalesOrder();
                // Children are matched by element name: unknown elements are ignored, and a
                // repeated element overwrites the earlier value.
                foreach (XmlNode Node in orderNode.ChildNodes)
                {
                    if (Node.Name.Equals("TxnID"))
                        tmpSaleOrder.QBTxnID = Node.InnerText;
                    if (Node.Name.Equals("TxnNumber"))
                        tmpSaleOrder.TxnNumber = Node.InnerText;
                    if (Node.Name.Equals("CustomerRef"))
                    {
                        // Both values are taken by position, the first child as the customer list
                        // ID and the last child as the full name.
                        tmpSaleOrder.QBCustomerRefListID = Node.FirstChild.InnerText;
                        tmpSaleOrder.QBCustomerRefFullName = Node.LastChild.InnerText;
                    }

                    if (Node.Name.Equals("TxnDate"))
                        tmpSaleOrder.TxnDate = Node.InnerText;
                    if (Node.Name.Equals("RefNumber"))
                        tmpSaleOrder.RefNumber = Node.InnerText;
                    if (Node.Name.Equals("DueDate"))
                        tmpSaleOrder.DueDate = Node.InnerText;
                    if (Node.Name.Equals("IsManuallyClosed"))
                        tmpSaleOrder.IsManuallyClosed = Node.InnerText;
                    if (Node.Name.Equals("IsFullyInvoiced"))
                        tmpSaleOrder.IsFullyInvoiced = Node.InnerText;
                    if (Node.Name.Equals("Memo"))
                        tmpSaleOrder.Memo = Node.InnerText;
                    // Each SalesOrderLineRet becomes one line, added in document order.
                    if (Node.Name.Equals("SalesOrderLineRet"))
                    {
                        QBSalesOrderLine oLine = new QBSalesOrderLine();
                        foreach (XmlNode Nd in Node.ChildNodes)
                        {
                            if (Nd.Name.Equals("ItemRef"))
                            {
                                // Only the last child of ItemRef is kept, stored as the item's
                                // full name.
                                oLine.ItemRefFullName = Nd.LastChild.InnerText;
                            }

                            if (Nd.Name.Equals("TxnLineID"))
                                oLine.TxnLineID = Nd.InnerText;
                            if (Nd.Name.Equals("Desc"))
                                oLine.Desc = Nd.InnerText;
                            if (Nd.Name.Equals("Quantity"))
                            {
                                // DespatchedQty starts equal to the ordered quantity.
                                oLine.Quantity = Nd.InnerText;
                                oLine.DespatchedQty = Nd.InnerText;
                            }
                            if (Nd.Name.Equals("IsManuallyClosed"))
                                oLine.IsManuallyClosed = Nd.InnerText;                            
                        }
                        tmpSaleOrder.QBSalesOrderLine.Add(oLine);
                    }
                }
                this.Add(tmpSaleOrder);
            }
        }

        /// <summary>
        /// The qbXML request is built by hand; with MinValue no ModifiedDateRangeFilter is written,
        /// so every sales order is requested.
        /// </summary>
        private string salesOrderQuery(DateTime lastDate)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
            XmlElement outer = doc.CreateElement("QBXML");
            doc.AppendChild(outer);
            XmlElement inner = doc.CreateElement("QBXMLMsgsRq");
            outer.AppendChild(inner);
            inner.SetAttribute("onError", "stopOnError");
            XmlElement queryRq = doc.CreateElement("SalesOrderQueryRq");
            inner.AppendChild(queryRq);
            queryRq.SetAttribute("requestID", "1");
            if (lastDate != DateTime.MinValue)
            {

                XmlElement FilterRoot = doc.CreateElement("ModifiedDateRangeFilter");

                XmlElement FilterTop = doc.CreateElement("FromModifiedDate");
                // Both ends of the range use the yyyy-MM-dd form, and the range ends at today's
                // date taken from DateTime.Now.
                FilterTop.InnerText = lastDate.ToString("yyyy-MM-dd");
                FilterRoot.AppendChild(FilterTop);

                XmlElement FilterBottom = doc.CreateElement("ToModifiedDate");
                FilterBottom.InnerText = DateTime.Now.ToString("yyyy-MM-dd");
                FilterRoot.AppendChild(FilterBottom);
                queryRq.AppendChild(FilterRoot);
            }
            // IncludeLineItems set to 1 makes the response carry the SalesOrderLineRet elements
            // that FetchSalesOrder reads.
            XmlElement IncludeLineItems = doc.CreateElement("IncludeLineItems");
            queryRq.AppendChild(IncludeLineItems).InnerText="1";
            string strXMLData = doc.OuterXml;
            string connectionResponse = string.Empty;
            try
            {
                Interop.QBXMLRP2.RequestProcessor2 qbRequestProcessor = CommonUtilities.GetInstance().QBRequestProcessor;
                // The stored session is ended, if there is one, and the new ticket is stored in its place.
                try
                {
                    qbRequestProcessor.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                }
                catch
                {
                }
                string ticket = CommonUtilities.GetInstance().QBSessionTicket = qbRequestProcessor.BeginSession(string.Empty, Interop.QBXMLRP2.QBFileMode.qbFileOpenDoNotCare);

                connectionResponse = qbRequestProcessor.ProcessRequest(ticket, strXMLData);
            }
            catch (COMException ex)
            {
                // Only COM errors are rewrapped, as a plain Exception with the same message; other
                // exceptions propagate as thrown.
                throw new Exception(ex.Message);
            }
            return connectionResponse;
        }
    }
}
