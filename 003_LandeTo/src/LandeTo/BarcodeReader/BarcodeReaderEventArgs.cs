using System;

namespace LandeTo.BarcodeReader
{
    /// <summary>
    /// One barcode read by a scanner.
    /// </summary>
    public class BarcodeReaderEventArgs : EventArgs
    {
        public BarcodeReaderEventArgs(string barcode)
        {
            Barcode = barcode;
        }

        public string Barcode { get; private set; }
    }
}
