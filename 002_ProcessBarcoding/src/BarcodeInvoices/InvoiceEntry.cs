/*
 * Sends one invoice to QuickBooks as a single InvoiceAdd request and reports the outcome to the
 * caller. ExportToQuickBooks serializes the object to a temporary file through
 * CommonUtilities.SerializeToXml, reads back the children of the root element and deletes the
 * file. It then wraps them in a QBXML envelope whose version is CommonUtilities' SuportedVersion.
 * It ends the previous session on the shared RequestProcessor2, begins a new one, stores the new
 * ticket back in CommonUtilities, and sends the request. Error statuses from the response are
 * appended to the caller's statusMessage, and true is returned only for a non-empty response with
 * no error severity.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Interop.QBXMLRP2;
using Rewards;


namespace BarcodeInvoices
{
    /// <summary>
    /// The serialized child elements are copied as they are into InvoiceAdd, so their names and
    /// order are what QuickBooks receives.
    /// </summary>
    public class InvoiceEntry
    {
        #region Properties
        private CustomerRef m_CustomerRef;
        private ClassRef m_ClassRef;
        private string m_TxnDate;
        private string m_PONumber;
        private string m_FOB;
        public CustomerRef CustomerRef
        {
            get { return m_CustomerRef; }
            set { m_CustomerRef = value; }
        }
        public ClassRef ClassRef
        {
            get { return m_ClassRef; }
            set { m_ClassRef = value; }
        }
        [XmlElement(DataType = "string")]
        public string TxnDate
        {
            // Returns null when the stored text is not a date or parses to DateTime.MinValue, and
            // XmlSerializer then writes no TxnDate element. For example, a null field gives
            // Convert.ToDateTime(null) = MinValue, so it returns null; "abc" throws
            // FormatException, which is caught, so it also returns null.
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
            set { m_TxnDate = value; }
        }
        public string PONumber
        {
            get { return m_PONumber; }
            set { m_PONumber = value; }
        }
        public string FOB
        {
            get { return m_FOB; }
            set { m_FOB = value; }
        }
        /// <summary>
        /// The lines are wrapped in an InvoiceLineAddREM element. ExportToQuickBooks strips that
        /// wrapper so that each InvoiceLineAdd becomes a direct child of InvoiceAdd. An empty
        /// collection serializes as &lt;InvoiceLineAddREM /&gt;, which is removed as well.
        /// </summary>
        [XmlArray("InvoiceLineAddREM")]
        public Collection<InvoiceLineAdd> InvoiceLineAdd
        {
            get { return m_InvoiceLineAdd; }
            set { m_InvoiceLineAdd = value; }
        }
        private Collection<InvoiceLineAdd> m_InvoiceLineAdd = new Collection<InvoiceLineAdd>();
        #endregion

        #region Methods

        public Boolean ExportToQuickBooks(ref String statusMessage, ref String requestText, int rowcount, string AppName)
        {
            // The current tick count makes the temporary file name distinct per call. The file
            // sits in the application's startup folder.
            string XMLPath = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + DateTime.Now.Ticks.ToString() + ".xml";
            try
            {

                CommonUtilities.SerializeToXml(this, XMLPath);


            }
            catch
            {
                // On a serialization failure nothing is sent; the caller only gets this message
                // and false.
                statusMessage += "\n ";
                statusMessage += "Invalid data.Application can not send data to QuickBooks.";
                return false;
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(XMLPath);
            // InnerXml leaves out the root element itself and keeps only the property elements,
            // which become the content of InvoiceAdd.
            String xmlDoc = doc.DocumentElement.InnerXml;
            doc = new XmlDocument();
            System.IO.File.Delete(XMLPath);

            // The declaration is text in OuterXml only; the request is passed to QuickBooks as a
            // string.
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "ISO-8859-1", null));
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));

            XmlElement qbXML = doc.CreateElement("QBXML");
            doc.AppendChild(qbXML);

            XmlElement qbXMLMsgsRq = doc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

            // Invoice Add Section
            XmlElement invoiceAddRq = doc.CreateElement("InvoiceAddRq");
            qbXMLMsgsRq.AppendChild(invoiceAddRq);

            XmlElement invoiceAdd = doc.CreateElement("InvoiceAdd");
            invoiceAddRq.AppendChild(invoiceAdd);
            // All three forms of the wrapper tag are removed: the empty one, the opening one and
            // the closing one.
            xmlDoc = xmlDoc.Replace("<InvoiceLineAddREM />", string.Empty);
            xmlDoc = xmlDoc.Replace("<InvoiceLineAddREM>", string.Empty);
            xmlDoc = xmlDoc.Replace("</InvoiceLineAddREM>", string.Empty);
            invoiceAdd.InnerXml = xmlDoc;
            String refNumber = string.Empty;

            // There is only one InvoiceAdd, so this finds RefNumber only if the serialized content
            // has a RefNumber element directly under it.
            foreach (XmlNode node in doc.SelectNodes("/QBXML/QBXMLMsgsRq/InvoiceAddRq/InvoiceAdd"))
            {
                if (node.SelectSingleNode("RefNumber") != null)
                {
                    refNumber = node.SelectSingleNode("RefNumber").InnerText;
                }
            }

            // The requestID is what QuickBooks echoes back on the response. For example, rowcount
            // 5 with no RefNumber gives "Row Number : 5".
            if (refNumber != string.Empty)
                invoiceAddRq.SetAttribute("requestID", "RefNumber :" + refNumber + " RowNumber (By Refnumber) : " + rowcount.ToString());
            else
                invoiceAddRq.SetAttribute("requestID", "Row Number : " + rowcount.ToString());
            requestText = doc.OuterXml;
            string response = string.Empty;

            try
            {
                RequestProcessor2 rp = CommonUtilities.GetInstance().QBRequestProcessor;

                // Ends the session held by the stored ticket before a new one is begun. Any
                // failure is ignored, such as a ticket that is already ended.
                try
                {
                    rp.EndSession(CommonUtilities.GetInstance().QBSessionTicket);
                }
                catch
                {
                }

                try
                {
                    // The chained assignment saves the new ticket in CommonUtilities, so the next
                    // request ends this session.
                    string ticket = CommonUtilities.GetInstance().QBSessionTicket = rp.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);
                    response = rp.ProcessRequest(ticket, requestText);

                }
                catch (NullReferenceException)
                {
                    MessageBox.Show("Not Connected to QuickBooks.", CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            catch (System.Runtime.InteropServices.COMException COMexception)
            {
                MessageBox.Show("COM Error Description = " + COMexception.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            finally
            {
                //Parsing response
                if (response != string.Empty)
                {
                    XmlDocument outputXMLDoc = new XmlDocument();
                    outputXMLDoc.LoadXml(response);

                    foreach (XmlNode node in outputXMLDoc.SelectNodes("/QBXML/QBXMLMsgsRs/InvoiceAddRs"))
                    {
                        // Each InvoiceAddRs with Error severity adds its statusMessage on a new
                        // line. Warnings add nothing.
                        string statusSeverity = node.Attributes["statusSeverity"].Value;
                        if (statusSeverity == "Error")
                        {
                            string requestIDHere = string.Empty;
                            try
                            {
                                requestIDHere = node.Attributes["requestID"].Value;
                            }
                            catch
                            {
                            }
                            statusMessage += "\n ";
                            statusMessage += node.Attributes["statusMessage"].Value;
                        }
                    }

                }
            }
            // An empty response, meaning no request was sent or an empty reply came back, adds
            // blank lines and returns false.
            if (response == string.Empty)
            {

                statusMessage += "\n ";
                statusMessage += "\n ";
                return false;
            }
            // This text test fails the export for any element in the response with Error severity,
            // not only InvoiceAddRs.
            if (response.Contains("statusSeverity=\"Error\""))
            {
                return false;
            }
            return true;
        }

        #endregion
    }

}
