using System;

namespace LandeTo.BarcodeReader
{
    /// <summary>
    /// The end of handling one barcode: an empty message means it went well.
    /// </summary>
    public class BarcodeEventReceiverClientEndProcessArgs : EventArgs
    {
        public BarcodeEventReceiverClientEndProcessArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; private set; }
    }
}
