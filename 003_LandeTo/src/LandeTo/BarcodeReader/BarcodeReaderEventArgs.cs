using System;

namespace LandeTo.BarcodeReader
{
    /// <summary>
    /// One barcode read by a scanner.
    /// </summary>
    public class BarcodeReaderEventArgs : EventArgs
    {
        private string barcode;

        public BarcodeReaderEventArgs(string barcode)
        {
            this.barcode = barcode;
        }

        public string Barcode
        {
            get { return barcode; }
        }
    }
}
