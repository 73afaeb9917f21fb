/*
 * Contract for a consumer of scanned barcodes that announces when its processing starts and ends
 * and returns a transaction number as text.
 */
namespace LandeTo.BarcodeReader
{
   using System;
   using System.Windows.Forms;


   /// <summary>
   /// Barcode event receiver client.
   /// </summary>
   public interface IBarcodeEventReceiverClient
   {
      event EventHandler StartProcessing;
      event EventHandler<BarcodeEventReceiverClientEndProcessArgs> EndProcessing;
      void BarcodeScanned(BarcodeReaderEventArgs arg);
      string GetTransactionNumberText();
   }
}
