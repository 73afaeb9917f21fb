/*
 * Starts the application by enabling visual styles and, once per user, running the barcode reader
 * installer. It then hands a new Rewards form to SingleInstance.SingleApplication.Run. A flag in
 * the per-user application data registry key records that the install has already run.
 */
using System;
using System.Windows.Forms;
using System.IO;
using SingleInstance;
namespace Rewards
{
    static class Program
    {
        internal const string BarcodeReaderFileName = "FensaVia.exe";
        internal const string BarcodeReaderRegKeyName = "BReaderInitialized";
        
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            CheckBarcodeReaderInstallation();
            SingleInstance.SingleApplication.Run(new Rewards());
        }

        private static void CheckBarcodeReaderInstallation()
        {
            // GetValue returns false when the value is missing. ToString then gives "False", which
            // bool.Parse accepts; a stored value that isn't a boolean string would throw.
            bool installed = bool.Parse(Application.UserAppDataRegistry.GetValue(BarcodeReaderRegKeyName, false).ToString());
            if (installed) return;
            // The flag is written only after the installer process exits, so if starting it
            // throws, the install is tried again on the next start.
            InstallBarcodeReader("install");
            Application.UserAppDataRegistry.SetValue(BarcodeReaderRegKeyName, true);
        }
        internal static void InstallBarcodeReader(string arg)
        {
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo = new System.Diagnostics.ProcessStartInfo();
            // Resolves the installer next to the running assembly, not the working directory.
            p.StartInfo.FileName = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), BarcodeReaderFileName);
            p.StartInfo.Arguments = arg;
            p.Start();
            p.WaitForExit();
        }

        
    }
}
