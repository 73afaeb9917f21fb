/*
 * Scans barcodes into one QuickBooks transaction identified by its TxnID, and leaves the
 * transaction type to subclasses through four abstract members. The constructor queries the
 * transaction at once and keeps the result in currentTransaction. Each scan arrives in
 * BarcodeScanned, which raises StartProcessing, runs AddItem and raises EndProcessing with
 * AddItem's message. AddItem turns the barcode into an item, asking the user when the item
 * database has no match. It then lets the subclass append a modify request against
 * currentTransaction, sends it, and reloads the transaction on the same session, so each request
 * is built from the latest copy.
 */
using System;
using System.Resources;
using Interop.QBFC8;
using LandeTo.MidiDAL;
using LandeTo.Library;
using ZenteTro;
using LandeTo.BarcodeReader;
using System.Windows.Forms;
using System.Media;
using LandeTo;

namespace LandeTo.QB_Data_Classes
{
    public abstract class QBTransactionBarcodeClientBase : IBarcodeEventReceiverClient
    {
        /// <summary>
        /// Set once by the constructor before the first query; subclasses read it when building
        /// their query.
        /// </summary>
        protected string txnId;
        /// <summary>
        /// Replaced by each successful reload; a refused query leaves the previous value, so it
        /// stays null if the first load is refused.
        /// </summary>
        protected IQBBase currentTransaction;

        /// <summary>
        /// Subclass contract: SetTransactionQuery appends a query for txnId,
        /// GetTransactionFromResponse picks the transaction out of the response list, and
        /// AppendItem appends a modify request built from currentTransaction.
        /// </summary>
        protected abstract void SetTransactionQuery(IMsgSetRequest msgSet);
        protected abstract IQBBase GetTransactionFromResponse(IQBBase response);
        protected abstract void AppendItem(MidiItemEntity item, Interop.QBFC8.IMsgSetRequest msgSet,
                                           double itemQuantity, double itemPrice);
        public abstract string GetTransactionNumberText();

        /// <summary>
        /// Explicit backing fields let BarcodeScanned test for subscribers before raising each
        /// event.
        /// </summary>
        private EventHandler StartProcessingEvent;
        public event EventHandler StartProcessing
        {
            add { StartProcessingEvent += value; }
            remove { StartProcessingEvent -= value; }
        }

        private EventHandler<BarcodeEventReceiverClientEndProcessArgs> EndProcessingEvent;
        public event EventHandler<BarcodeEventReceiverClientEndProcessArgs> EndProcessing
        {
            add { EndProcessingEvent += value; }
            remove { EndProcessingEvent -= value; }
        }

        /// <summary>
        /// Skips both events and discards AddItem's message.
        /// </summary>
        internal void AddBarcode(string input)
        {
            AddItem(input);
        }

        public QBTransactionBarcodeClientBase(string TxnID)
        {
            // txnId must be set before LoadTransaction, since the subclass query reads it; the
            // call runs before any subclass constructor body, so overrides can rely only on base
            // fields.
            txnId = TxnID;
            LoadTransaction(null);
        }

        private void LoadTransaction(Session_Framework.SessionManager sessionMgr)
        {
            // With no session passed in, the method opens its own and closes it in the finally
            // block; a caller that passes one keeps ownership and closes it itself.
            bool autosessionMgr = sessionMgr == null;
            if (autosessionMgr)
                sessionMgr = Session_Framework.SessionManager.getInstance();

            IMsgSetRequest msgSet = sessionMgr.getMsgSetRequest();
            try
            {
                SetTransactionQuery(msgSet);
                // A true result is a refusal: the method returns without touching
                // currentTransaction, and the finally block still closes an owned session.
                if (sessionMgr.doRequests(ref msgSet))
                    return;
                // The set holds one query, so its response is at index 0.
                currentTransaction = GetTransactionFromResponse(sessionMgr.getResponse(0));
            }
            finally
            {
                if (autosessionMgr)
                {
                    sessionMgr.endSession();
                    sessionMgr.closeConnection();
                }
            }
        }

        /// <summary>
        /// Hook called after the item is resolved and before the request is built; the default
        /// changes nothing.
        /// </summary>
        protected virtual void PreprocessItem(ref MidiItemEntity item)
        {
            return;
        }

        protected virtual double ComputeItemQuantity(MidiItemEntity item, double variablePrice, string denominatorPrice)
        {
            // Returns -1 for a missing item, a negative price, or a missing, zero or negative
            // denominator; a denominator that is not a number makes double.Parse throw, which
            // AddItem returns as its message.
            if (item == null || variablePrice < 0 || string.IsNullOrEmpty(denominatorPrice) ||
                double.Parse(denominatorPrice) <= 0)
                return -1;

            // Example: price 4.50 over denominator "1.50" gives quantity 3.
            return Utility.FormatQuickBooksQuantity(variablePrice / double.Parse(denominatorPrice));
        }

        /// <summary>
        /// Returns "Barcode Ignored" for empty input, and the exception text or QuickBooks' refusal on
        /// failure. Success, or no item chosen, gives an empty string.
        /// </summary>
        private string AddItem(string barcode)
        {
            try
            {
                if (Utility.IsEmptyString(barcode))
                    return "Barcode Ignored";

                MidiItemEntity item = null;
                // Plain barcodes keep quantity 1 and price -1; a price of -1 tells AppendItem not
                // to set an amount.
                double itemQuantity = 1;
                double itemPrice = -1d;

                //check and format EAN barcode
                if (barcode.StartsWith("2"))
                {
                    //UPC barcode version with 6 digits
                    if (barcode.Length == 12)
                    {
                        item = LoadItemFromBarcode(barcode.Substring(1, 5));
                        itemPrice = Utility.FormatQuickBooksAmount(Convert.ToDouble(barcode.Substring(7, 4)) * .01);
                    }
                    //EAN barcode version with 7 digits
                    else if (barcode.Length == 13)
                    {
                        // For 13 characters, "2012345001995" looks up "2012345", leading 2
                        // included, and reads "0199" (characters 8 to 11) as 1.99.
                        item = LoadItemFromBarcode(barcode.Substring(0, 7));
                        itemPrice = Utility.FormatQuickBooksAmount(Convert.ToDouble(barcode.Substring(8, 4)) * .01);
                    }
                    else
                        item = LoadItemFromBarcode(barcode);

                    // With a price, the quantity is that price over the item's sales price, e.g.
                    // 4.50 over 1.50 gives 3; a -1 result is passed on for AppendItem to handle.
                    if (itemPrice > 0 && item != null)
                    {
                        itemQuantity = ComputeItemQuantity(item, itemPrice, item.SalesPrice);
                    }

                }
                //traditional item barcode
                else
                {
                    item = LoadItemFromBarcode(barcode);
                }

                if (item == null)
                    return String.Empty;

                PreprocessItem(ref item);

                // One session per scan serves both the modify request and the reload; the finally
                // block closes it even when AppendItem or the reload throws.
                Session_Framework.SessionManager sessionMgr = Session_Framework.SessionManager.getInstance();
                IMsgSetRequest msgSet = sessionMgr.getMsgSetRequest();
                try
                {
                    // AppendItem builds from currentTransaction, so it needs the copy reloaded
                    // after the previous scan.
                    AppendItem(item, msgSet, itemQuantity, itemPrice);



                    bool refused = sessionMgr.doRequests(ref msgSet);

                    // Reloads on the same session, so the next scan builds on the transaction as
                    // just changed, or as changed elsewhere when QuickBooks refused this change.
                    LoadTransaction(sessionMgr);
                    if (refused)
                        return "QuickBooks refused the change to the transaction";
                }
                finally
                {
                    sessionMgr.endSession();
                    sessionMgr.closeConnection();
                }
            }
            catch (Exception ex)
            {
                // Any failure, from lookup, barcode parsing or QuickBooks, comes back as text, so
                // BarcodeScanned still raises EndProcessing.
                return ex.Message;
            }

            return String.Empty;
        }

        /// <summary>
        /// Looks the barcode up in the item database; on a miss it beeps, pauses the scanners and
        /// asks the user, and the finally block restarts the scanners whatever the dialogs do or
        /// throw.
        /// </summary>
        private MidiItemEntity LoadItemFromBarcode(string barcode)
        {
            ItemDAL itemDAL = new ItemDAL();
            MidiItemEntity item = itemDAL.GetItemByBarcode(barcode);
            if (item == null)
            {
                try
                {
                    SystemSounds.Beep.Play();
                    QBOnScreenForm.CurrentInstance.PauseScanners();
                    ItemNotFoundAction actionDialog = new ItemNotFoundAction();
                    actionDialog.ShowDialog();
                    ItemNotFoundAction.ItemActions userSelection = actionDialog.ItemAction;
                    actionDialog = null;
                    switch (userSelection)
                    {
                        // On OK the barcode is stored on the chosen item in both the item database
                        // and QuickBooks, and that item is returned.
                        case ItemNotFoundAction.ItemActions.AssignToExisting:
                            ItemSearchForm form = new ItemSearchForm();
                            if (form.ShowDialog() == DialogResult.OK)
                            {
                                itemDAL.UpdateItemBarcode(form.SelectedItem.MidiItemList, barcode);
                                item = form.SelectedItem;
                                itemDAL.UpdateQBItemsBarcode(form.SelectedItem.QBItemList, barcode);
                            }

                            break;
                        case ItemNotFoundAction.ItemActions.AddNewItem:
                            {
                                // Opens QuickBooks' add-list window on its own short session,
                                // which is closed before the wait form is shown.
                                Session_Framework.SessionManager sesMgr = Session_Framework.SessionManager.getInstance();
                                IMsgSetRequest set = sesMgr.getMsgSetRequest();
                                IListDisplayAdd add = set.AppendListDisplayAddRq();
                                add.ListDisplayAddType.SetValue(ENListDisplayAddType.ldatItemDiscount);
                                QBOnScreenForm.CurrentInstance.Activate();
                                sesMgr.doRequests(ref set);
                                sesMgr.endSession();
                                sesMgr.closeConnection();
                                WaitingForUserItemEntryForm frm = new WaitingForUserItemEntryForm();
                                frm.ItemBarcode = barcode;

                                // The wait form is modal over the first open form; on OK the
                                // entered item takes the barcode and is inserted into the item
                                // database with a type label.
                                if (frm.ShowDialog(Application.OpenForms[0]) == DialogResult.OK)
                                {
                                    item = frm.UserEnteredItem;
                                    if (item != null)
                                    {
                                        item.Barcode = barcode;
                                        string lstType = string.Empty;
                                        // List types not named here leave the label empty.
                                        switch (frm.lstType)
                                        {
                                            case Interop.QBFC8.ENListEventType.letInventoryItem:
                                                lstType = "Inventory";
                                                break;
                                            case Interop.QBFC8.ENListEventType.letInventoryAssemblyItem:
                                                lstType = "Inventory Assembly";
                                                break;
                                            case Interop.QBFC8.ENListEventType.letOtherChargeItem:
                                                lstType = "Other charge";
                                                break;
                                            case Interop.QBFC8.ENListEventType.letServiceItem:
                                                lstType = "Service";
                                                break;
                                            case Interop.QBFC8.ENListEventType.letNonInventoryItem:
                                                lstType = "Non inventory";
                                                break;
                                            case Interop.QBFC8.ENListEventType.letSubtotalItem:
                                                lstType = "Subtotal";
                                                break;
                                            case Interop.QBFC8.ENListEventType.letDiscountItem:
                                                lstType = "Discount";
                                                break;
                                            case Interop.QBFC8.ENListEventType.letPaymentItem:
                                                lstType = "Payment";
                                                break;
                                            case Interop.QBFC8.ENListEventType.letGroupItem:
                                                lstType = "Group";
                                                break;
                                            default:
                                                break;
                                        }
                                        ItemDAL dal = new ItemDAL();
                                        dal.InsertItemIntoMidi(item, lstType);
                                    }
                                }

                                break;
                            }
                        // Any other choice returns null, so AddItem sends nothing.
                        default:
                            break;
                    }
                }
                finally
                {
                    QBOnScreenForm.CurrentInstance.StartScanners();
                }
            }

            return item;
        }

        #region IBarcodeEventReceiverClient Members

        public void BarcodeScanned(BarcodeReaderEventArgs arg)
        {
            // Both events are raised for every scan, and the end event carries AddItem's message,
            // empty on success.
            if (StartProcessingEvent != null)
                StartProcessingEvent(this, new EventArgs());

            string errMsg = AddItem(arg.Barcode);

            if (EndProcessingEvent != null)
                EndProcessingEvent(this, new BarcodeEventReceiverClientEndProcessArgs(errMsg));
        }

        #endregion

    }
}
