using System;
using System.Linq;
using Interop.QBFC8;
using Session_Framework;
using LandeTo.MidiDAL;
using LandeTo.Library;

namespace LandeTo.QB_Data_Classes
{
    /// <summary>
    /// Adds a scanned item to an existing item receipt through one ItemReceiptMod request that
    /// lists every current line, merging into a matching line when the user groups similar items.
    /// </summary>
    class ItemReceiptBarcodeClient : QBTransactionBarcodeClientBase
    {
        private IItemReceiptRet CurrentItemReceipt
        {
            get { return (IItemReceiptRet)currentTransaction; }
        }
        public ItemReceiptBarcodeClient(string TxnID)
            : base(TxnID)
        {
        }
        /// <summary>
        /// Appends a new message to the QB CurrentTransaction object to append the Item and increase its Quantity.
        /// </summary>
        /// <param name="item">The Item row as found from QuickBooks.</param>
        /// <param name="msgSet">The message set request.</param>
        /// <param name="itemQuantity">The desired item quantity.</param>
        /// <param name="itemPrice">The desired item price.</param>
        protected override void AppendItem(MidiItemEntity item, IMsgSetRequest msgSet, double itemQuantity, double itemPrice)
        {
            IItemReceiptMod itemReceiptMod = msgSet.AppendItemReceiptModRq();
            // Setup for modification
            itemReceiptMod.TxnID.SetValue(CurrentItemReceipt.TxnID.GetValue());
            // Setup for Quick Books Edit Sequence
            itemReceiptMod.EditSequence.SetValue(CurrentItemReceipt.EditSequence.GetValue());

            IORItemLineMod lineToUpdate = null;
            double totalAmountOfSimilar = 0;

            if (CurrentItemReceipt.ORItemLineRetList != null)
            {
                for (int i = 0; i < CurrentItemReceipt.ORItemLineRetList.Count; i++) // loop throught all the items allready on item receipt
                {
                    // An item group line is re-sent by its TxnLineID, so it stays as it is.
                    if (CurrentItemReceipt.ORItemLineRetList.GetAt(i).ItemLineRet == null)
                        itemReceiptMod.ORItemLineModList.Append().ItemGroupLineMod.TxnLineID.SetValue(CurrentItemReceipt.ORItemLineRetList.GetAt(i).ItemGroupLineRet.TxnLineID.GetValue());
                    // Only the first line with the same item full name is merged; lineToUpdate is set
                    // after it, so later matches are kept as they are.
                    else if (UserPrefrences.CurrentInstance.GroupSimilarItems && lineToUpdate == null && CurrentItemReceipt.ORItemLineRetList.GetAt(i).ItemLineRet.ItemRef != null && CurrentItemReceipt.ORItemLineRetList.GetAt(i).ItemLineRet.ItemRef.FullName.GetValue() == item.Fullname)
                    {
                        lineToUpdate = itemReceiptMod.ORItemLineModList.Append();
                        lineToUpdate.ItemLineMod.TxnLineID.SetValue(CurrentItemReceipt.ORItemLineRetList.GetAt(i).ItemLineRet.TxnLineID.GetValue());
                        // The scanned quantity is added to the existing line's quantity, e.g. 1
                        // scanned onto 4 gives 5.
                        // A scan whose quantity could not be worked out (-1) leaves the line's quantity as it is.
                        if (itemQuantity > 0)
                            itemQuantity += Utility.GetSafeQBQuantity(CurrentItemReceipt.ORItemLineRetList.GetAt(i).ItemLineRet.Quantity); // increase item quantity with the current line quantity
                        // The existing amount is kept so the new price is added to it and does not
                        // overwrite it.
                        totalAmountOfSimilar += Utility.GetSafeQBAmount(CurrentItemReceipt.ORItemLineRetList.GetAt(i).ItemLineRet.Amount);
                    }
                    else
                    {
                        // Listing each other line by its TxnLineID keeps it unchanged in the
                        // modified receipt.
                        IORItemLineMod lineMod = itemReceiptMod.ORItemLineModList.Append(); // don't add or increase so just add the reference to this existsting item
                        lineMod.ItemLineMod.TxnLineID.SetValue(CurrentItemReceipt.ORItemLineRetList.GetAt(i).ItemLineRet.TxnLineID.GetValue());
                    }
                }
            }
            if (lineToUpdate == null)
            {
                lineToUpdate = itemReceiptMod.ORItemLineModList.Append();
                // A TxnLineID of "-1" tells QuickBooks to add this as a new line.
                lineToUpdate.ItemLineMod.TxnLineID.SetValue("-1"); // append a new item (not in QB) an so use a dummy line id.
                lineToUpdate.ItemLineMod.ItemRef.FullName.SetValue(item.Fullname);
                lineToUpdate.ItemLineMod.Desc.SetValue(item.SalesDescription);
            }

            // A quantity that is not positive is left out, so the line keeps its quantity from
            // QuickBooks.
            if (itemQuantity > 0)
                lineToUpdate.ItemLineMod.Quantity.SetValue(Utility.FormatQuickBooksQuantity(itemQuantity));

            // Without a positive price no amount is written, so a merged line keeps its current
            // amount.
            if (itemPrice <= 0)
                return;

            // For example, an existing 20.00 plus a price of 5.00 is written as 25.000.
            totalAmountOfSimilar += itemPrice;
            lineToUpdate.ItemLineMod.Amount.SetValue(Utility.FormatQuickBooksAmount(totalAmountOfSimilar));
        }


        protected override IQBBase GetTransactionFromResponse(IQBBase response)
        {
            // The query names one TxnID, so only the first receipt returned is used.
            return ((IItemReceiptRetList)response).GetAt(0);
        }

        /// <summary>
        /// Appends a new message to the MsgSetRequest to Query the CurrentTransaction from QB.
        /// </summary>
        /// <param name="msgSet">MsgSetRequest/</param>
        protected override void SetTransactionQuery(IMsgSetRequest msgSet)
        {
            IItemReceiptQuery itemReceiptQuery = msgSet.AppendItemReceiptQueryRq();
            itemReceiptQuery.ORTxnQuery.TxnIDList.Add(txnId);
            // Line items must be returned so AppendItem can see and merge the existing lines.
            itemReceiptQuery.IncludeLineItems.SetValue(true);
        }

        public override string GetTransactionNumberText()
        {
            if (CurrentItemReceipt != null)
                return String.Format("Inserting to ItemReceipt Number: {0} ", CurrentItemReceipt.RefNumber.GetValue());
            else
                return String.Empty;
        }

    }
}
