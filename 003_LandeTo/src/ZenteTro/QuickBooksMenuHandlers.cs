using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using COMEventHandler;
using LandeTo.BarcodeReader;
using LandeTo.QB_Data_Classes;

namespace ZenteTro
{
    /// <summary>
    /// The actions of the QuickBooks menu items (QBMenuBuilder), and what they share for the rest of
    /// this run (SharedProperties, e.g. the scanner devices).
    /// </summary>
    internal static class QuickBooksMenuHandlers
    {
        public static IDictionary<string, object> SharedProperties = new Dictionary<string, object>();

        /// <summary>
        /// Opens the on-screen form for the transaction open in QuickBooks, so that scans are added to it.
        /// </summary>
        public static void InitializeBarcodeReader(object sender, EventArgs e)
        {
            QBExtensionEventArgs menuEvent = GlobalQBEventHandler.SingletonInstance.CurrentMenuEvent;
            QBTransactionBarcodeClientBase client;
            try
            {
                client = CreateBarcodeClient(menuEvent.TxnType, menuEvent.TxnID);
            }
            catch (NoCurrentWindowException)
            {
                client = null;
            }
            catch (NotTransactionTypeException)
            {
                client = null;
            }
            if (client == null)
            {
                MessageBox.Show("Open a Bill, Estimate, Invoice, Item Receipt, Purchase Order, Sales Order or Sales Receipt in QuickBooks first.");
                return;
            }

            // The form is made on a thread of its own and shown on the UI thread, which may be this one.
            QBOnScreenForm.ShowIfNotOpen();
            while (QBOnScreenForm.CurrentInstance == null || !QBOnScreenForm.CurrentInstance.IsHandleCreated)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            QBOnScreenForm.CurrentInstance.CurrentBarcodeClient = new BarcodeClientNotifier(client);
        }

        private static QBTransactionBarcodeClientBase CreateBarcodeClient(string txnType, string txnID)
        {
            switch (txnType)
            {
                case "Bill": return new BillBarcodeClient(txnID);
                case "Estimate": return new EstimateBarcodeClient(txnID);
                case "Invoice": return new InvoiceBarcodeClient(txnID);
                case "ItemReceipt": return new ItemReceiptBarcodeClient(txnID);
                case "PurchaseOrder": return new PurchaseOrderBarcodeClient(txnID);
                case "SalesOrder": return new SalesOrderBarcodeClient(txnID);
                case "SalesReceipt": return new SalesReceiptBarcodeClient(txnID);
                default: return null;
            }
        }
    }
}
