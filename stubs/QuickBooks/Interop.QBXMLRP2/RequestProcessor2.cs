// Stand-in for QuickBooks' qbXML request processor (Interop.QBXMLRP2, a COM interop on Windows).
// The open company file is one qbXML file named by the QB_COMPANY_FILE setting; QBEngine carries out each request on it.
// Failures are COMExceptions, as they are from the real processor.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Interop.QBXMLRP2
{
    /// <summary>
    /// Only qbFileOpenDoNotCare exists here; the real enum also has single-user and multi-user
    /// modes.
    /// </summary>
    public enum QBFileMode
    {
        qbFileOpenDoNotCare = 2
    }

    public interface IRequestProcessor3
    {
        string BeginSession(string qbFileName, QBFileMode reqFileMode);
        void EndSession(string ticket);
        string ProcessRequest(string ticket, string inputRequest);
    }

    public interface RequestProcessor2 : IRequestProcessor3
    {
        void OpenConnection(string appID, string appName);
        void CloseConnection();
        string GetCurrentCompanyFileName(string ticket);
    }

    public class RequestProcessor2Class : RequestProcessor2
    {
        bool connected;
        readonly HashSet<string> tickets = new HashSet<string>();

        /// <summary>
        /// appID and appName are ignored here, unlike QuickBooks, which identifies the application
        /// by them.
        /// </summary>
        public void OpenConnection(string appID, string appName)
        {
            QBEngine.CompanyFile();
            connected = true;
            QBEvents.Listen();
        }

        public void CloseConnection()
        {
            connected = false;
            lock (tickets) tickets.Clear();
        }

        public string BeginSession(string qbFileName, QBFileMode reqFileMode)
        {
            if (!connected) throw new COMException("A QuickBooks connection has not been opened.", unchecked((int)0x80040401));
            string file = QBEngine.CompanyFile();
            if (!string.IsNullOrEmpty(qbFileName) && !string.Equals(System.IO.Path.GetFullPath(qbFileName), file, StringComparison.OrdinalIgnoreCase))
                throw new COMException("The QuickBooks company data file is already open and it is different from the one requested.", unchecked((int)0x80040403));
            string ticket = "{" + Guid.NewGuid().ToString() + "}";
            lock (tickets)
            {
                // A connection holds one session at a time, as QuickBooks' does.
                if (tickets.Count > 0) throw new COMException("A session is already open on this connection.", unchecked((int)0x80040401));
                tickets.Add(ticket);
            }
            return ticket;
        }

        public void EndSession(string ticket)
        {
            bool known;
            lock (tickets) known = tickets.Remove(ticket ?? "");
            if (!known) throw new COMException("Invalid ticket parameter.", unchecked((int)0x80040401));
        }

        public string GetCurrentCompanyFileName(string ticket)
        {
            Check(ticket);
            return QBEngine.CompanyFile();
        }

        public string ProcessRequest(string ticket, string inputRequest)
        {
            Check(ticket);
            return QBEngine.Process(inputRequest);
        }

        void Check(string ticket)
        {
            bool known;
            lock (tickets) known = connected && tickets.Contains(ticket ?? "");
            if (!known) throw new COMException("Invalid ticket parameter.", unchecked((int)0x80040401));
        }
    }
}
