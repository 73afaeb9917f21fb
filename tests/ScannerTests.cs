using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using LandeTo.BarcodeReader;
using LandeTo.BarcodeReader.USBBarcode;
using Xunit;
using ZenteTro;

namespace Tests
{
    public class ScannerTests
    {
        const string Keyboard = "event1", Scanner = "event2";

        /// <summary>Has the ScannerDevice stand-in type a barcode and Return on a device.</summary>
        static void Type(string device, string barcode)
        {
            string script = Path.Combine(Path.GetDirectoryName(typeof(ScannerTests).Assembly.Location), "..", "stubs", "ScannerDevice", "scanner-device");
            using (var p = Process.Start(new ProcessStartInfo("sh", $"\"{script}\" {device} \"{device} keys\" {barcode}") { UseShellExecute = false }))
                p.WaitForExit();
        }

        /// <summary>
        /// Starts the scanner (with addNewDevice, the picker shows for a device to add); a device picker that
        /// opens meanwhile is answered by a scan on device. Returns the picker's device reader, or null when no
        /// picker opened.
        /// </summary>
        static InputDeviceBase Start(USBBarcodeScanner scanner, string device, bool addNewDevice = false)
        {
            InputDeviceBase picked = null;
            using (var answer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                // The picker's message loop runs the timer; a shown picker reads the devices.
                answer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                        if (form is BarcodeDeviceSearch picker && picker.Visible && picked == null)
                        {
                            picked = picker.rawInput;
                            Type(device, "1");
                            return;
                        }
                };
                answer.Start();
                Assert.True(scanner.Start(addNewDevice));
            }
            return picked;
        }

        /// <summary>
        /// A folder of input devices for a test (INPUT_DEVICE_DIR), holding the devices named, with no scanner
        /// saved; all put back at the end.
        /// </summary>
        sealed class Devices : IDisposable
        {
            readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName, before = Environment.GetEnvironmentVariable("INPUT_DEVICE_DIR");

            public Devices(params string[] devices)
            {
                try
                {
                    Environment.SetEnvironmentVariable("INPUT_DEVICE_DIR", dir);
                    foreach (string device in devices)
                        Type(device, "");
                    Forget();
                }
                catch
                {
                    Dispose();
                    throw;
                }
            }

            static void Forget()
            {
                Application.UserAppDataRegistry.DeleteValue("BarcodeDevices", false);
                QuickBooksMenuHandlers.SharedProperties.Clear();
            }

            public void Dispose()
            {
                Forget();
                Environment.SetEnvironmentVariable("INPUT_DEVICE_DIR", before);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void PickedScannerIsRememberedAndOnlyItsScansCount()
        {
            var scanner = new USBBarcodeScanner();
            var restarted = new USBBarcodeScanner();
            using (new Devices(Keyboard, Scanner))
            {
                try
                {
                    var scans = new BlockingCollection<string>();
                    InputDeviceBase reader = Start(scanner, Scanner);
                    scanner.BarcodeScanned += (s, e) => scans.Add(e.Barcode);
                    // The keyboard's Return, once the reader has handed it to the scanner as well.
                    var keyboardDone = new ManualResetEvent(false);
                    InputDeviceBase.DeviceEventHandler onKeyboard = (s, e) => { if (e.Keyboard.deviceName == Keyboard + " keys" && e.Keyboard.key == (int)Keys.Return) keyboardDone.Set(); };
                    reader.KeyPressed += onKeyboard;
                    Type(Keyboard, "999");
                    Assert.True(keyboardDone.WaitOne(LandeToHost.Deadline));
                    reader.KeyPressed -= onKeyboard;
                    Type(Scanner, "4006381333931");
                    Assert.True(scans.TryTake(out string barcode, LandeToHost.Deadline));
                    Assert.Equal("4006381333931", barcode);
                    Assert.False(scans.TryTake(out barcode));
                    scanner.Stop();

                    // A new run knows only the saved device; were the picker shown, the keyboard would be picked.
                    QuickBooksMenuHandlers.SharedProperties.Clear();
                    Start(restarted, Keyboard);
                    restarted.BarcodeScanned += (s, e) => scans.Add(e.Barcode);
                    Type(Scanner, "ABC123");
                    Assert.True(scans.TryTake(out barcode, LandeToHost.Deadline));
                    Assert.Equal("ABC123", barcode);
                }
                finally
                {
                    scanner.Stop();
                    restarted.Stop();
                }
            }
        }

        [Fact]
        public void PickingTheSameScannerAgainStartsIt()
        {
            var scanner = new USBBarcodeScanner();
            using (new Devices(Scanner))
            {
                try
                {
                    Start(scanner, Scanner);
                    scanner.Stop();
                    // The picker shows again, and the user scans with the scanner already in use.
                    Assert.NotNull(Start(scanner, Scanner, true));
                    Assert.True(scanner.IsRunning);
                }
                finally
                {
                    scanner.Stop();
                }
            }
        }

        /// <summary>A transaction client that fails on the barcode BAD and takes the others.</summary>
        sealed class FailingClient : IBarcodeEventReceiverClient
        {
            public readonly BlockingCollection<string> Scans = new BlockingCollection<string>();
            public event EventHandler StartProcessing { add { } remove { } }
            public event EventHandler<BarcodeEventReceiverClientEndProcessArgs> EndProcessing { add { } remove { } }

            public void BarcodeScanned(BarcodeReaderEventArgs arg)
            {
                if (arg.Barcode == "BAD")
                    throw new InvalidOperationException("The transaction could not be read.");
                Scans.Add(arg.Barcode);
            }

            public string GetTransactionNumberText()
            {
                return "";
            }
        }

        // A scan that its client fails on does not keep the next scans from the client.
        [Fact]
        public void AfterAScanItsClientFailsOnTheNextScanReachesTheClient()
        {
            var scanner = new USBBarcodeScanner();
            var client = new FailingClient();
            var notifier = new BarcodeClientNotifier(client, new IBarcodeReader[] { scanner });
            using (new Devices(Scanner))
            {
                try
                {
                    // The scanner is picked once; the notifier starts it again on the saved device.
                    Start(scanner, Scanner);
                    scanner.Stop();
                    Assert.True(notifier.StartListening());
                    Type(Scanner, "BAD");
                    Type(Scanner, "GOOD");
                    Assert.True(client.Scans.TryTake(out string barcode, LandeToHost.Deadline));
                    Assert.Equal("GOOD", barcode);
                }
                finally
                {
                    notifier.StopListening();
                }
            }
        }
    }
}
