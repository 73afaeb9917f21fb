using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using UacHelpers;

namespace FensaVia
{
    class Program
    {
        const string BarcodeReaderFileName = "LandeTo.exe";
        static bool reRunIfFailed = true;

        static void Main(string[] args)
        {
            if (args == null || args.Length == 0)
            {
                return;
            }

            // Major version above 5 means Vista or later, where UAC exists; XP and earlier take
            // the plain Process.Start path below.
            if (Environment.OSVersion.Version.Major > 5)
            {
                InstallWithUACHelper(args);
            }
            else
            {
                string barcodeScannerPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), BarcodeReaderFileName);

                switch (args[0])
                {
                    // On older Windows "install" registers and subscribes as InstallBarcodeScanner
                    // does, without the UAC launcher.
                    case "relaunch":
                    case "install":
                        {
                            // Registering must finish before subscribing, so the second process
                            // is started only after this one exits.
                            Process proc = Process.Start(barcodeScannerPath, "-silent -regserver");
                            proc.WaitForExit();
                            Process.Start(barcodeScannerPath, "-subscribe");
                            break;
                        }
                    case "uninstall":
                        {
                            Process proc = Process.Start(barcodeScannerPath, "-silent -unsubscribe");
                            proc.WaitForExit();
                            Process.Start(barcodeScannerPath, "-silent -unregserver");
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        static void InstallWithUACHelper(string[] args)
        {
            switch (args[0])
            {
                // Arguments after "relaunch" are rejoined with a leading space each and rerun
                // through this tool as a standard user; with no extra arguments the relaunch gets
                // an empty argument string and Main returns at once.
                case "relaunch":
                    {
                        string newArgs = string.Empty;
                        for (int i = 1; i < args.Length; i++)
                        {
                            newArgs = newArgs + " " + args[i];
                        }
                        UserAccountControl.CreateProcessAsStandardUser(Application.ExecutablePath,  newArgs);
                        break;
                    }
                case "install":
                    InstallBarcodeScanner();
                    break;
                case "uninstall":
                    UnInstallBarcodeScanner();
                    break;
                default:
                    break;
            }
        }

        static void UnInstallBarcodeScanner()
        {
            string barcodeScannerPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), BarcodeReaderFileName);
            // Unsubscribe runs unelevated, mirroring the subscribe step of install, and must exit
            // before the elevated unregister starts.
            Process proc = UserAccountControl.CreateProcessAsStandardUser(barcodeScannerPath, "-silent -unsubscribe");
            proc.WaitForExit();
            UserAccountControl.CreateProcessAsAdmin(barcodeScannerPath, "-silent -unregserver");
        }

        //1. firstly register the server as administrator since it has to be localservice (com rights?)
        //2. re-lanch the app with reduced privelleges to register its qb commands etc
        static void InstallBarcodeScanner()
        {
            Console.WriteLine("Registering the Midi barcode reader with QuickBooks...");
            string barcodeScannerPath = System.IO.Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), BarcodeReaderFileName);

            // Register the server with elevated rights
            Process adminInstall = UserAccountControl.CreateProcessAsAdmin(barcodeScannerPath, "-silent -regserver");
            // The exit code is read only after the elevated registration has fully finished.
            adminInstall.WaitForExit();

            // If registration is OK we can continue, otherwise we should show a message to say that registration was unsuccessful
            if(adminInstall.ExitCode == 10)
            {
                // Register the server with non-elevated rights
                Process installProcess = UserAccountControl.CreateProcessAsStandardUser(barcodeScannerPath, "-subscribe");
                installProcess.WaitForExit();
            }
            else
            {
                ShowErrorMessage();
            }
        }

        static void ShowErrorMessage()
        {
            // Blocks on console input so the message stays visible.
            Console.WriteLine("The Midi barcode reader registration was unsuccessful. Please contact support.\n Click enter to exit.");
            Console.ReadLine();
            // The exit code stays 0 even on failure, so the installer cannot tell success from
            // failure by it.
            Environment.ExitCode = 0;
        }
    }
}
