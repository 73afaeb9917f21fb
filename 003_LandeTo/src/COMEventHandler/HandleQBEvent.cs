using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Session_Framework;

namespace COMEventHandler
{
    /// <summary>
    /// This program as the out-of-process COM server of EventHandlerObj, the class QuickBooks calls
    /// with its events: its registration under HKEY_CLASSES_ROOT, and the class object offered to COM
    /// while the program runs. Where there is no COM (Mono), StartCOM and StopCOM only log.
    /// </summary>
    internal static class HandleQBEvent
    {
        private static int cookie = 0;
        private static short majorVersion, minorVersion;

        private static string ClassKey
        {
            get { return "CLSID\\" + Defaults.CLASS_ID.ToString("B").ToUpper(); }
        }

        private static string ProgId
        {
            get { return Marshal.GenerateProgIdForType(typeof(EventHandlerObj)); }
        }

        /// <summary>
        /// The qbXML version of the session the events belong to.
        /// </summary>
        public static void setVersionInfo(short major, short minor)
        {
            majorVersion = major;
            minorVersion = minor;
        }

        /// <summary>
        /// COM started this program to get the event class; the start that follows offers it (StartCOM).
        /// </summary>
        public static void embeddingOp(bool silent)
        {
            Logger.getInstance().logInfo("HandleQBEvent.embeddingOp", "Started by COM");
        }

        /// <summary>
        /// Registers this program as the local server of EventHandlerObj, under its CLSID and ProgID.
        /// </summary>
        public static void regserverOp(bool silent)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(ClassKey))
            {
                key.SetValue("", typeof(EventHandlerObj).FullName);
                using (RegistryKey server = key.CreateSubKey("LocalServer32"))
                    server.SetValue("", "\"" + Application.ExecutablePath + "\"");
                using (RegistryKey progId = key.CreateSubKey("ProgId"))
                    progId.SetValue("", ProgId);
            }
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(ProgId + "\\CLSID"))
                key.SetValue("", Defaults.CLASS_ID.ToString("B").ToUpper());

            Logger.getInstance().logInfo("HandleQBEvent.regserverOp", "Registered " + Application.ExecutablePath);
            if (!silent)
                MessageBox.Show("The Midi barcode reader was registered.");
        }

        public static void unregserverOp(bool silent)
        {
            Registry.ClassesRoot.DeleteSubKeyTree(ClassKey, false);
            Registry.ClassesRoot.DeleteSubKeyTree(ProgId, false);

            Logger.getInstance().logInfo("HandleQBEvent.unregserverOp", "Unregistered");
            if (!silent)
                MessageBox.Show("The Midi barcode reader was unregistered.");
        }

        /// <summary>
        /// Offers the event class to COM until StopCOM.
        /// </summary>
        public static void StartCOM()
        {
            Logger.getInstance().logInfo("HandleQBEvent.StartCOM", "Taking QuickBooks events, qbXML " + majorVersion + "." + minorVersion);
            try
            {
                cookie = new RegistrationServices().RegisterTypeForComClients(typeof(EventHandlerObj),
                    RegistrationClassContext.LocalServer, RegistrationConnectionType.MultipleUse);
            }
            catch (NotImplementedException)
            {
                Logger.getInstance().logInfo("HandleQBEvent.StartCOM", "No COM here; events are delivered to EventHandlerObj directly");
            }
        }

        public static void StopCOM()
        {
            if (cookie != 0)
                new RegistrationServices().UnregisterTypeForComClients(cookie);
            cookie = 0;
            Logger.getInstance().logInfo("HandleQBEvent.StopCOM", "Stopped");
        }
    }
}
