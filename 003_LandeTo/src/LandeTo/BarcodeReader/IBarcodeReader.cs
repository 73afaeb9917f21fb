/*
 * Contract for a barcode source that can be started and stopped and reports scans through
 * BarcodeScanned.
 */
namespace LandeTo.BarcodeReader
{
   using System;
   using System.Windows.Forms;


   /// <summary>
   /// Barcode reader interface
   /// </summary>
   public interface IBarcodeReader
   {
      event EventHandler<BarcodeReaderEventArgs> BarcodeScanned;
      bool Start();
      bool Stop();
      bool IsRunning { get; }
   }
}
