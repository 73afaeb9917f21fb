/*
 * Adds one scanned item to an existing QuickBooks purchase order on each scan. The base class
 * loads the order with its lines. Each scan then builds one purchase-order modify request that
 * re-lists every existing line by TxnLineID. That request either raises the quantity and amount of
 * the first line holding the same item, when similar items are grouped, or appends a new line. For
 * barcodes with an embedded price, the quantity is that price divided by the item's purchase
 * price, read fresh from QuickBooks, not by its sales price.
 */
using System;
using Interop.QBFC8;
using LandeTo.Library;
using LandeTo.MidiDAL;

namespace LandeTo.QB_Data_Classes
{
    public class PurchaseOrderBarcodeClient : QBTransactionBarcodeClientBase
    {
        /// <summary>
        /// Typed view of the base's currentTransaction; it is null until a query for the order has
        /// succeeded.
        /// </summary>
        private IPurchaseOrderRet CurrentPurchaseOrder
        {
            get { return ((currentTransaction == null) ? null : ((IPurchaseOrderRet)currentTransaction)); }
        }


        public PurchaseOrderBarcodeClient(string TxnID) : base(TxnID)
        {
        }

        protected override void AppendItem(MidiItemEntity item, IMsgSetRequest msgSet, double itemQuantity, double itemPrice)
        {
            IPurchaseOrderMod purchaseOrder = msgSet.AppendPurchaseOrderModRq();

            // TxnID and EditSequence come from the last loaded copy of the order, and QuickBooks
            // refuses the change when that copy is stale, so the base reloads the order after
            // every scan.
            purchaseOrder.TxnID.SetValue(CurrentPurchaseOrder.TxnID.GetValue());
            purchaseOrder.EditSequence.SetValue(CurrentPurchaseOrder.EditSequence.GetValue());

            IORPurchaseOrderLineMod lineToUpdate = null;

            double itemAmount = 0;
            // Every existing line is re-sent by its TxnLineID, because QuickBooks removes lines
            // left out of a line-modify list.
            if (CurrentPurchaseOrder.ORPurchaseOrderLineRetList != null)
                for (int i = 0; i < CurrentPurchaseOrder.ORPurchaseOrderLineRetList.Count; ++i)
                {
                    // A group line is re-sent by its TxnLineID, so it stays as it is.
                    if (CurrentPurchaseOrder.ORPurchaseOrderLineRetList.GetAt(i).PurchaseOrderLineRet == null)
                        purchaseOrder.ORPurchaseOrderLineModList.Append().PurchaseOrderLineGroupMod.TxnLineID.SetValue(CurrentPurchaseOrder.ORPurchaseOrderLineRetList.GetAt(i).PurchaseOrderLineGroupRet.TxnLineID.GetValue());
                    else if (UserPrefrences.CurrentInstance.GroupSimilarItems
                        && (lineToUpdate == null)
                        && CurrentPurchaseOrder.ORPurchaseOrderLineRetList.GetAt(i).PurchaseOrderLineRet.ItemRef != null && CurrentPurchaseOrder.ORPurchaseOrderLineRetList.GetAt(i).PurchaseOrderLineRet.ItemRef.FullName.GetValue() == item.Fullname)
                    {
                        // Only the first matching line is updated; later lines with the same item
                        // fall through to the branch that re-sends them unchanged.
                        lineToUpdate = purchaseOrder.ORPurchaseOrderLineModList.Append();
                        lineToUpdate.PurchaseOrderLineMod.TxnLineID.SetValue(CurrentPurchaseOrder.ORPurchaseOrderLineRetList.GetAt(i).PurchaseOrderLineRet.TxnLineID.GetValue());
                        // A scan whose quantity could not be worked out (-1) leaves the line's quantity as it is.
                        if (itemQuantity > 0)
                            itemQuantity += Utility.GetSafeQBQuantity(CurrentPurchaseOrder.ORPurchaseOrderLineRetList.GetAt(i).PurchaseOrderLineRet.Quantity);
                        // Example: an existing line with quantity 2 and amount 5.00, scanned with
                        // quantity 3 and price 4.50, becomes quantity 5 and amount 9.50.
                        itemAmount += Utility.GetSafeQBAmount(CurrentPurchaseOrder.ORPurchaseOrderLineRetList.GetAt(i).PurchaseOrderLineRet.Amount);
                    }
                    else
                    {
                        IORPurchaseOrderLineMod lineMod = purchaseOrder.ORPurchaseOrderLineModList.Append();
                        lineMod.PurchaseOrderLineMod.TxnLineID.SetValue(CurrentPurchaseOrder.ORPurchaseOrderLineRetList.GetAt(i).PurchaseOrderLineRet.TxnLineID.GetValue());
                    }
                }

            // A TxnLineID of "-1" asks QuickBooks to add a new line, here with the item's name and
            // sales description.
            if (lineToUpdate == null)
            {
                lineToUpdate = purchaseOrder.ORPurchaseOrderLineModList.Append();
                lineToUpdate.PurchaseOrderLineMod.TxnLineID.SetValue("-1");
                lineToUpdate.PurchaseOrderLineMod.ItemRef.FullName.SetValue(item.Fullname);
                lineToUpdate.PurchaseOrderLineMod.Desc.SetValue(item.SalesDescription); 
            }

            if (itemQuantity > 0)
                lineToUpdate.PurchaseOrderLineMod.Quantity.SetValue(Utility.FormatQuickBooksQuantity(itemQuantity));

            // Without a price no Amount is set, so the existing amount gathered above is not sent.
            if (itemPrice <= 0)
                return;

            itemAmount += itemPrice;
            lineToUpdate.PurchaseOrderLineMod.Amount.SetValue(Utility.FormatQuickBooksAmount(itemAmount));
        }

        protected override IQBBase GetTransactionFromResponse(IQBBase response)
        {
            return ((IPurchaseOrderRetList)response).GetAt(0);
        }

        protected override void SetTransactionQuery(IMsgSetRequest msgSet)
        {
            IPurchaseOrderQuery purchaseOrderQuery = msgSet.AppendPurchaseOrderQueryRq();
            // Line items are requested because AppendItem walks the order's line list.
            purchaseOrderQuery.ORTxnQuery.TxnIDList.Add(txnId);
            purchaseOrderQuery.IncludeLineItems.SetValue(true);
        }

        protected override double ComputeItemQuantity(MidiItemEntity item, double variablePrice, string denominatorPrice)
        {
            ItemDAL dal = new ItemDAL();
            // The reloaded item replaces only the local parameter; the caller's reference is
            // unchanged.
            item = dal.LoadItemFromQB(item.QBItemList, ItemDAL.GetMidiStringEquivalentListEvent(item.Type));

            // The sales price passed in by the base is ignored in favour of the purchase price.
            return base.ComputeItemQuantity(item, variablePrice, item.PurchasePrice);
        }

        public override string GetTransactionNumberText()
        {
            if (CurrentPurchaseOrder != null)
                return String.Format("Inserting to PurchaseOrder Number: {0} ", CurrentPurchaseOrder.RefNumber.GetValue());
            return String.Empty;
        }
    }
}
