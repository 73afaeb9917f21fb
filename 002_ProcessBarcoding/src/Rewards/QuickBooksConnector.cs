/*
 * Opens the QuickBooks connection for the process and publishes it through the CommonUtilities
 * singleton. Connect creates a RequestProcessor2, opens a connection under the application name
 * and begins a session on the open company file. It stores the processor and ticket for every
 * later request, then reads the file name and sends a HostQuery whose reply sets the supported
 * qbXML version and host details. It finishes by making sure the file has a CompanyID row in the
 * database. ConnectAndRaiseReady takes an Object state argument, matching WaitCallback; it runs
 * Connect, sets the wait handle and raises Ready, and callers read Successful and MsgResponse for
 * the outcome.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Data.SqlClient;
using System.Xml;
using Rewards;
using Interop.QBXMLRP2;
using Microsoft.Win32;
using BarcodeInvoices;
using Desktop.Communication;


namespace Rewards
{
    class QuickBooksConnector
    {

        
        /// <summary>
        /// Connect sends this before SuportedVersion is updated, so it carries its own fixed qbXML
        /// version.
        /// </summary>
        private const string HOSTQUERY = @"<?xml version=""1.0""?> <?qbxml version=""3.0""?><QBXML><QBXMLMsgsRq onError=""stopOnError""><HostQueryRq></HostQueryRq></QBXMLMsgsRq></QBXML>";

        #region Variable Declaration
        RequestProcessor2 rp;
        /// <summary>
        /// Created unsignaled and set after each ConnectAndRaiseReady call.
        /// </summary>
        ManualResetEvent handle;
        EventHandler readyHandler;

        public event EventHandler Ready
        {
            // Synchronized accessors lock on the instance while handlers are added or removed.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                readyHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                readyHandler -= value;
            }
        }
        #endregion

        #region Properties

        #region Accessing error messages
        /// <summary>
        /// Set to true once the session has begun. It stays true even if a later step in Connect
        /// fails with a COM error.
        /// </summary>
        public bool Successful
        {
            get { return blSuccessful; }
            set { blSuccessful = value; }
        }
        public string Response
        {
            get { return m_Response; }
            set { m_Response = value; }
        }
        public string MsgResponse
        {
            get { return msgResponse; }
            set { msgResponse = value; }
        }
        private string msgResponse = string.Empty;
        private bool blSuccessful = false;
        private string m_Response;

        #endregion
        #endregion

        #region Methods for Communicating to QuickBooks - Connect and Validate
        /// <summary>
        /// The handler passed in is attached to Ready. The event is raised once per ConnectAndRaiseReady
        /// call.
        /// </summary>
        public QuickBooksConnector(EventHandler method)
        {
            handle = new ManualResetEvent(false);
            this.readyHandler += method;
        }

        /// <summary>
        /// Response receives the company file path, or an empty string when the connection fails.
        /// Ready is raised on the thread that runs this method.
        /// </summary>
        public void ConnectAndRaiseReady(Object stateInfo)
        {
            Response = Connect();
            // call back into main
            handle.Set();
            if (this.readyHandler != null)
                this.readyHandler(this, new System.EventArgs());

        }
        /// <summary>
        /// Returns the company file path, or an empty string when a COM error occurs before the
        /// name is read. Non-COM exceptions, such as SQL errors from the CompanyID lookup,
        /// propagate to the caller.
        /// </summary>
        public string Connect()
        {
            string strOutput = string.Empty;
            RequestProcessor2 rp = null;
            string ticket = null;

            try
            {
                rp = new RequestProcessor2Class();
                rp.OpenConnection(string.Empty, CommonUtilities.ApplicationName);
                ticket = rp.BeginSession(string.Empty, QBFileMode.qbFileOpenDoNotCare);
                CommonUtilities.GetInstance().QBSessionTicket = ticket;
                CommonUtilities.GetInstance().QBRequestProcessor = rp;
                MsgResponse = "QuickBooks company file connected successfully.";
                Successful = true;

                strOutput = CommonUtilities.GetInstance().QBRequestProcessor.GetCurrentCompanyFileName(ticket);
                string response = CommonUtilities.GetInstance().QBRequestProcessor.ProcessRequest(ticket, HOSTQUERY);
                // Setting the file name first makes the MidiQBFileID lookup below use this file; a
                // different name clears the cached ID.
                CommonUtilities.GetInstance().QBFileName = strOutput;
                WalkHostQueryRs(response);

                // When no CompanyFile row exists for this file, one is inserted and its new ID is
                // cached.
                if (CommonUtilities.GetInstance().MidiQBFileID == string.Empty)
                    CommonUtilities.GetInstance().SetMidiQbFileID();
            }
            catch (System.Runtime.InteropServices.COMException exce)
            {
                MsgResponse = "Unable to connect QuickBooks Company file." + "<<" +
                    exce.Message + ">>";
                return strOutput;
            }
           
            return (strOutput);
        }

        /// <summary>
        /// Reads host details only when the reply has exactly one HostQueryRs with a non-negative
        /// statusCode. Malformed XML makes LoadXml throw, which propagates to Connect.
        /// </summary>
        private void WalkHostQueryRs(String response)
        {
            XmlDocument outputXMLDoc = new XmlDocument();

            outputXMLDoc.LoadXml(response);

            XmlNodeList hostQueryRsList = outputXMLDoc.GetElementsByTagName("HostQueryRs");

            if (hostQueryRsList.Count == 1)
            {
                XmlNode hostQueryRs = hostQueryRsList.Item(0);
                XmlAttributeCollection rsAttributes = hostQueryRs.Attributes;
                String statusCode = rsAttributes.GetNamedItem("statusCode").Value;
                String statusSeverity = rsAttributes.GetNamedItem("statusSeverity").Value;
                String statusMessage = rsAttributes.GetNamedItem("statusMessage").Value;

                if (Convert.ToInt32(statusCode) >= 0)
                {
                    // We used an XPath expression in the call to SelectNodes to get all of the HostRet elements.
                    XmlNodeList hostRetList = hostQueryRs.SelectNodes("//HostRet");
                    for (int i = 0; i < hostRetList.Count; i++)
                    {
                        XmlNode hostRet = hostRetList.Item(i);
                        WalkHostRet(hostRet);
                    }
                }
            }


        }

        /// <summary>
        /// For example, a host listing versions 1.0 through 13.0 sets SuportedVersion to "13.0".
        /// Any missing required element throws, and the exception is swallowed, leaving the values
        /// set before it; because SuportedVersion is set first, it survives a missing MajorVersion.
        /// </summary>
        private void WalkHostRet(System.Xml.XmlNode HostRet)
        {
            try
            {
                if (HostRet == null)
                    return;

                // We use the SelectNodes method on the currHostRetNode to get the SupportedQBXMLVersion elements.
                // In this case, we only want the last Supported QBXML Version.
                string majorV = HostRet.SelectNodes("./SupportedQBXMLVersion")[HostRet.SelectNodes("./SupportedQBXMLVersion").Count - 1].InnerText;
                CommonUtilities.GetInstance().SuportedVersion = majorV;
                CommonUtilities.GetInstance().MajorVersion = HostRet.SelectSingleNode("./MajorVersion").InnerText;
                if (HostRet.SelectSingleNode("./Country") != null)
                {
                    CommonUtilities.GetInstance().CountryVersion = HostRet.SelectSingleNode("./Country").InnerText;
                }
                string connectionMode = string.Empty;
                if (HostRet.SelectSingleNode("./IsAutomaticLogin") != null)
                {
                    connectionMode = HostRet.SelectSingleNode("./IsAutomaticLogin").InnerText;
                }
                string fileMode = HostRet.SelectSingleNode("./QBFileMode").InnerText;
                
            }
            catch
            {
            }

        }
        #endregion



    }
}
