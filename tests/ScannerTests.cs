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

        /// <summary>When the device picker opens within a few seconds, a scan on device answers it.</summary>
        static void AnswerPicker(string device)
        {
            new Thread(() =>
            {
                for (int i = 0; i < 100; i++, Thread.Sleep(50))
                    foreach (Form form in Application.OpenForms)
                        if (form is BarcodeDeviceSearch picker && picker.rawInput != null)
                        {
                            Thread.Sleep(300);
                            Type(device, "1");
                            return;
                        }
            }) { IsBackground = true }.Start();
        }

        [Fact]
        public void PickedScannerIsRememberedAndOnlyItsScansCount()
        {
            Environment.SetEnvironmentVariable("INPUT_DEVICE_DIR", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName);
            Type(Keyboard, "");
            Type(Scanner, "");
            Application.UserAppDataRegistry.DeleteValue("BarcodeDevices", false);
            QuickBooksMenuHandlers.SharedProperties.Clear();
            var scans = new BlockingCollection<string>();

            AnswerPicker(Scanner);
            var scanner = new USBBarcodeScanner();
            Assert.True(scanner.Start());
            scanner.BarcodeScanned += (s, e) => scans.Add(e.Barcode);
            Type(Keyboard, "999");
            Type(Scanner, "4006381333931");
            Assert.True(scans.TryTake(out string barcode, 5000));
            Assert.Equal("4006381333931", barcode);
            Assert.False(scans.TryTake(out barcode, 500));
            scanner.Stop();

            // A new run knows only the saved device; were the picker shown, the keyboard would be picked.
            QuickBooksMenuHandlers.SharedProperties.Clear();
            AnswerPicker(Keyboard);
            var restarted = new USBBarcodeScanner();
            Assert.True(restarted.Start());
            restarted.BarcodeScanned += (s, e) => scans.Add(e.Barcode);
            Type(Scanner, "ABC123");
            Assert.True(scans.TryTake(out barcode, 5000));
            Assert.Equal("ABC123", barcode);
        }
    }
}
