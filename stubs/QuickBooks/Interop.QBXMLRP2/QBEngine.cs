// Stand-in for QuickBooks itself: carries out qbXML requests on the company file (QB_COMPANY_FILE).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Interop.QBXMLRP2
{
    public static class QBEngine
    {
        // The open company file: the qbXML file named by the QB_COMPANY_FILE setting.
        public static string CompanyFile()
        {
            string file = Environment.GetEnvironmentVariable("QB_COMPANY_FILE");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                throw new COMException("Could not start QuickBooks: no company file is open (set QB_COMPANY_FILE).", unchecked((int)0x80040408));
            return Path.GetFullPath(file);
        }

        public static string Process(string request)
        {
            throw new COMException("QuickBooks found an error when parsing the provided XML text stream.", unchecked((int)0x80040400));
        }
    }

    public static class QBEvents
    {
        public static void Listen() { }
    }
}
