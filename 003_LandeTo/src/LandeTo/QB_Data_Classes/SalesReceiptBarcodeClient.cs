using System;
using System.Linq;

using Telerik.WinControls.UI;
using Interop.QBFC8;

using LandeTo.Library;
using LandeTo.MidiDAL;

namespace LandeTo.QB_Data_Classes
{
    class SalesReceiptBarcodeClient : QBTransactionBarcodeClientBase
    {
        #region Protected Properties
        /// <summary>
        /// Type caster for current sales receipt
        /// </summary>
        private ISalesReceiptRet CurrentSalesReceipt
        {
            get
            {
                if (currentTransaction == null)
                    return null;
                return (ISalesReceiptRet)currentTransaction;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Creates a new instance of SalesReceiptBarcodeClient
        /// </summary>
        /// <param name="TxnID"></param>
        public SalesReceiptBarcodeClient(string TxnID)
            : base(TxnID)
        {
        }

        /// <summary>
        /// Adds a new item to msgset that is used to update the current sales receipt 
        /// the base implementaion of functions like start are used.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="msgSet"></param>
        /// <param name="itemQuantity"></param>
        /// <param name="itemPrice"></param>
        protected override void AppendItem(MidiItemEntity item, IMsgSetRequest msgSet, double itemQuantity, double itemPrice)
        {
            // Each call appends a separate modify request built from the cached receipt, so its
            // TxnID and EditSequence must match the copy the query last returned.
            ISalesReceiptMod SalesReceiptMod = msgSet.AppendSalesReceiptModRq();
            SalesReceiptMod.TxnID.SetValue(CurrentSalesReceipt.TxnID.GetValue());
            SalesReceiptMod.EditSequence.SetValue(CurrentSalesReceipt.EditSequence.GetValue());
            IORSalesReceiptLineMod SalesReceiptLineMod = null;
            double amountAdded = 0;

            // Every existing line is listed again by its TxnLineID; only the first line whose item
            // full name matches the scanned item is reused, and only when GroupSimilarItems is on.
            if (CurrentSalesReceipt.ORSalesReceiptLineRetList != null)
            {
                for (int i = 0; i < CurrentSalesReceipt.ORSalesReceiptLineRetList.Count; ++i)
                {
                    // A group line is re-sent by its TxnLineID, so it stays as it is.
                    if (CurrentSalesReceipt.ORSalesReceiptLineRetList.GetAt(i).SalesReceiptLineRet == null)
                        SalesReceiptMod.ORSalesReceiptLineModList.Append().SalesReceiptLineGroupMod.TxnLineID
                            .SetValue(CurrentSalesReceipt.ORSalesReceiptLineRetList.GetAt(i).SalesReceiptLineGroupRet.TxnLineID.GetValue());
                    else if (UserPrefrences.CurrentInstance.GroupSimilarItems && SalesReceiptLineMod == null
                        && CurrentSalesReceipt.ORSalesReceiptLineRetList.GetAt(i).SalesReceiptLineRet.ItemRef != null
                        && CurrentSalesReceipt.ORSalesReceiptLineRetList.GetAt(i).SalesReceiptLineRet.ItemRef.FullName.GetValue()
                            == item.Fullname)
                    {
                        // The reused line takes the old quantity and amount, so a repeat scan of
                        // quantity 1 on a line holding 3 sends 4, and a scanned price of 2.50 on a
                        // line worth 7.50 sends 10.00.
                        SalesReceiptLineMod = SalesReceiptMod.ORSalesReceiptLineModList.Append();
                        SalesReceiptLineMod.SalesReceiptLineMod.TxnLineID
                            .SetValue(CurrentSalesReceipt.ORSalesReceiptLineRetList.GetAt(i).SalesReceiptLineRet.TxnLineID.GetValue());
                        // A scan whose quantity could not be worked out (-1) leaves the line's quantity as it is.
                        if (itemQuantity > 0)
                            itemQuantity += Utility.GetSafeQBQuantity(CurrentSalesReceipt.ORSalesReceiptLineRetList.GetAt(i).SalesReceiptLineRet.Quantity);
                        amountAdded += Utility.GetSafeQBAmount(CurrentSalesReceipt.ORSalesReceiptLineRetList.GetAt(i).SalesReceiptLineRet.Amount);
                    }
                    else
                        SalesReceiptMod.ORSalesReceiptLineModList.Append().SalesReceiptLineMod.TxnLineID
                            .SetValue(CurrentSalesReceipt.ORSalesReceiptLineRetList.GetAt(i).SalesReceiptLineRet.TxnLineID.GetValue());

                }
            }
            //If not continuing a pre-existing line then add as new sales receipt line
            if (SalesReceiptLineMod == null)
            {
                SalesReceiptLineMod = SalesReceiptMod.ORSalesReceiptLineModList.Append();
                // A TxnLineID of "-1" asks QuickBooks to add a new line instead of changing an
                // existing one.
                SalesReceiptLineMod.SalesReceiptLineMod.TxnLineID.SetValue("-1");
                SalesReceiptLineMod.SalesReceiptLineMod.ItemRef.FullName.SetValue(item.Fullname);
                SalesReceiptLineMod.SalesReceiptLineMod.Desc.SetValue(item.SalesDescription);

            }
            //Set the line quantity
            if (itemQuantity > 0)
                SalesReceiptLineMod.SalesReceiptLineMod.Quantity.SetValue(Utility.FormatQuickBooksQuantity(itemQuantity));
            //Increse price by price value taken from the barcode
            if (itemPrice > 0)
            {
                amountAdded += itemPrice;
                SalesReceiptLineMod.SalesReceiptLineMod.Amount.SetValue(Utility.FormatQuickBooksAmount(amountAdded));
            }
        }

        /// <summary>
        /// Retrives the salesReceiptRet object which is specific to this client
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        protected override IQBBase GetTransactionFromResponse(IQBBase response)
        {
            // Only the first receipt is taken, since the query asks for a single TxnID.
            return ((ISalesReceiptRetList)response).GetAt(0);
        }

        /// <summary>
        /// Creates query request for the current sales receipt
        /// </summary>
        /// <param name="msgSet"></param>
        protected override void SetTransactionQuery(IMsgSetRequest msgSet)
        {
            ISalesReceiptQuery query = msgSet.AppendSalesReceiptQueryRq();
            query.ORTxnQuery.TxnIDList.Add(txnId);
            // Line items must be included, or AppendItem would find no lines to reuse and would
            // not list the existing ones.
            query.IncludeLineItems.SetValue(true);
        }

        /// <summary>
        /// Return a string for sales receipt number available.
        /// </summary>
        /// <returns></returns>
        public override string GetTransactionNumberText()
        {
            // Empty until the receipt has been queried.
            if (CurrentSalesReceipt != null)
                return string.Format("Inserting to SalesReceipt Number: {0} ", CurrentSalesReceipt.RefNumber.GetValue());
            else
                return string.Empty;
        }

        #endregion
    }

}
