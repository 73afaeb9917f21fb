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
        /// Starts the scanner; a device picker that opens meanwhile is answered by a scan on device. Returns
        /// the picker's device reader, or null when no picker opened.
        /// </summary>
        static InputDeviceBase Start(USBBarcodeScanner scanner, string device)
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
                Assert.True(scanner.Start());
            }
            return picked;
        }

        [Fact]
        public void PickedScannerIsRememberedAndOnlyItsScansCount()
        {
            string devices = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName, before = Environment.GetEnvironmentVariable("INPUT_DEVICE_DIR");
            var scanner = new USBBarcodeScanner();
            var restarted = new USBBarcodeScanner();
            try
            {
                Environment.SetEnvironmentVariable("INPUT_DEVICE_DIR", devices);
                Type(Keyboard, "");
                Type(Scanner, "");
                Application.UserAppDataRegistry.DeleteValue("BarcodeDevices", false);
                QuickBooksMenuHandlers.SharedProperties.Clear();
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
                Application.UserAppDataRegistry.DeleteValue("BarcodeDevices", false);
                QuickBooksMenuHandlers.SharedProperties.Clear();
                Environment.SetEnvironmentVariable("INPUT_DEVICE_DIR", before);
                Directory.Delete(devices, true);
            }
        }
    }
}
