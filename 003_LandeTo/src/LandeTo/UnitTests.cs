/*
 * Holds hand-run checks for parts of the application: calling Utility.SetQBMidiID, opening the
 * item search dialog, starting the USB barcode scanner and adding one barcode to a given invoice.
 * TestQBMidi is static and public, while the last three are private.
 */
using LandeTo.Library;
using LandeTo.QB_Data_Classes;
using Telerik.WinControls;
using LandeTo.BarcodeReader;

namespace LandeTo
{
    class UnitTests
    {
        public void StartTest()
        {
            
        }

        public static void TestQBMidi()
        {
            Utility.SetQBMidiID("12");
        }

        private void ShowItemSearch()
        {
            ItemSearchForm frm = new ItemSearchForm();
            frm.ShowDialog();
        }

        private void StartBarcodeReader()
        {
            USBBarcodeScanner s = new USBBarcodeScanner();
            s.Start();
        }

        private void TestLoadInvoice()
        {
            InvoiceBarcodeClient iInvoiceBarcodeClient = new InvoiceBarcodeClient("5-1288528459");
            iInvoiceBarcodeClient.AddBarcode("9316626600182");
        }
    }
}
