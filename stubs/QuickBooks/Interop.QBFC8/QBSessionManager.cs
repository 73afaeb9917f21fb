// Stand-in for QuickBooks' QBFC8 session manager (Interop.QBFC8): the message sets built through the object model go
// as qbXML text to the Interop.QBXMLRP2 stand-in's request processor, and its answers are read back into the object model.
using Interop.QBXMLRP2;

namespace Interop.QBFC8
{
    public class QBSessionManager
    {
        readonly RequestProcessor2Class processor = new RequestProcessor2Class();
        string ticket;

        public void OpenConnection2(string appID, string appName, ENConnectionType connType)
        {
            processor.OpenConnection(appID, appName);
        }

        public void BeginSession(string qbFile, ENOpenMode openMode)
        {
            ticket = processor.BeginSession(qbFile, (QBFileMode)openMode);
        }

        public void EndSession()
        {
            processor.EndSession(ticket);
            ticket = null;
        }

        public void CloseConnection()
        {
            processor.CloseConnection();
        }

        public string GetCurrentCompanyFileName()
        {
            return processor.GetCurrentCompanyFileName(ticket);
        }

        public IMsgSetRequest CreateMsgSetRequest(string Country, short qbXMLMajorVersion, short qbXMLMinorVersion)
        {
            return (IMsgSetRequest)Node.MsgSet("QBXMLMsgsRq", qbXMLMajorVersion, qbXMLMinorVersion);
        }

        public ISubscriptionMsgSetRequest CreateSubscriptionMsgSetRequest(short qbXMLMajorVersion, short qbXMLMinorVersion)
        {
            return (ISubscriptionMsgSetRequest)Node.MsgSet("QBXMLSubscriptionMsgsRq", qbXMLMajorVersion, qbXMLMinorVersion);
        }

        public IMsgSetResponse DoRequests(IMsgSetRequest request)
        {
            return (IMsgSetResponse)Node.Response(processor.ProcessRequest(ticket, Node.Xml(request)));
        }

        // Subscriptions need only the connection; without a session one is begun for this call.
        public ISubscriptionMsgSetResponse DoSubscriptionRequests(ISubscriptionMsgSetRequest request)
        {
            string session = ticket ?? processor.BeginSession("", QBFileMode.qbFileOpenDoNotCare);
            try
            {
                return (ISubscriptionMsgSetResponse)Node.Response(processor.ProcessRequest(session, Node.Xml(request)));
            }
            finally
            {
                if (session != ticket) processor.EndSession(session);
            }
        }
    }
}
