using System;

namespace LandeTo.BarcodeReader
{
    /// <summary>
    /// The end of handling one barcode: an empty message means it went well.
    /// </summary>
    public class BarcodeEventReceiverClientEndProcessArgs : EventArgs
    {
        private string errorMessage;

        public BarcodeEventReceiverClientEndProcessArgs(string errorMessage)
        {
            this.errorMessage = errorMessage;
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
        }
    }
}
