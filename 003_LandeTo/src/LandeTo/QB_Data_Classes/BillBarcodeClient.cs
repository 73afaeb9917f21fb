/*
 * Adds one scanned item to an existing QuickBooks bill by building a BillMod request through QBFC.
 * It supplies the bill-specific steps of QBTransactionBarcodeClientBase: a query for the bill by
 * its transaction ID with line items, picking the first returned bill as the current transaction,
 * and the modify request built from that bill's lines. Every existing item and group line is sent
 * back by its line ID. The scanned item either goes on a new line or, when GroupSimilarItems is
 * on, is merged into the first line for the same item.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Interop.QBFC8;
using LandeTo.Library;

namespace LandeTo.QB_Data_Classes
{
    public class BillBarcodeClient: QBTransactionBarcodeClientBase
    {
        /// <summary>
        /// Casts the base class's currentTransaction, so it is null whenever that is null, which
        /// GetTransactionNumberText checks for.
        /// </summary>
        IBillRet CurrentBill
        {
            get
            {
                return (IBillRet)currentTransaction;
            }
        }

        public BillBarcodeClient(string TxnID) : base(TxnID)
        {
        }

        /// <summary>
        /// Builds the modify request into msgSet but does not send it; a quantity or price of zero
        /// or less leaves that field of the line unset.
        /// </summary>
        protected override void AppendItem(MidiDAL.MidiItemEntity item, IMsgSetRequest msgSet, double itemQuantity, double itemPrice)
        {
            var modRq = msgSet.AppendBillModRq();
            modRq.TxnID.SetValue(CurrentBill.TxnID.GetValue());
            // The TxnID and EditSequence come from the loaded copy of the bill, so the bill must
            // have been read before this runs.
            modRq.EditSequence.SetValue(CurrentBill.EditSequence.GetValue());
            IORItemLineMod iBillLineModNew = null;
            // Collects the merged line's current amount and then adds the scanned price to it.
            double newItemAmount = 0;
            // All existing item lines and item group lines are re-sent by TxnLineID so they stay on
            // the bill. Expense lines are not included in this list.
            if (CurrentBill.ORItemLineRetList != null)
                for (int i = 0; i < CurrentBill.ORItemLineRetList.Count; i++)
                {

                    if (CurrentBill.ORItemLineRetList.GetAt(i).ItemLineRet == null)
                        modRq.ORItemLineModList.Append().ItemGroupLineMod.TxnLineID.SetValue(CurrentBill.ORItemLineRetList.GetAt(i).ItemGroupLineRet.TxnLineID.GetValue());
                    else if (UserPrefrences.CurrentInstance.GroupSimilarItems && iBillLineModNew == null && CurrentBill.ORItemLineRetList.GetAt(i).ItemLineRet.ItemRef != null && CurrentBill.ORItemLineRetList.GetAt(i).ItemLineRet.ItemRef.FullName.GetValue() == item.Fullname)
                    {
                        // Only the first line whose item full name matches is merged; the null
                        // check sends any later match to the plain re-send below.
                        iBillLineModNew = modRq.ORItemLineModList.Append();
                        iBillLineModNew.ItemLineMod.TxnLineID.SetValue(CurrentBill.ORItemLineRetList.GetAt(i).ItemLineRet.TxnLineID.GetValue());
                        // A scan whose quantity could not be worked out (-1) leaves the line's quantity as it is.
                        if (itemQuantity > 0)
                            itemQuantity += Utility.GetSafeQBQuantity(CurrentBill.ORItemLineRetList.GetAt(i).ItemLineRet.Quantity);
                        // Example: an existing amount of 12 plus a scan priced 3 gives 15. The
                        // existing amount is collected even when no price was scanned, but it is
                        // only written when the price is positive.
                        newItemAmount += Utility.GetSafeQBAmount(CurrentBill.ORItemLineRetList.GetAt(i).ItemLineRet.Amount);
                    }
                    else
                    {
                        modRq.ORItemLineModList.Append().ItemLineMod.TxnLineID.SetValue(CurrentBill.ORItemLineRetList.GetAt(i).ItemLineRet.TxnLineID.GetValue());
                    }
                }
            // No line was merged, so a new line is added; a TxnLineID of "-1" asks QuickBooks to
            // add a line rather than change one.
            if (iBillLineModNew == null)
            {
                iBillLineModNew = modRq.ORItemLineModList.Append();
                iBillLineModNew.ItemLineMod.TxnLineID.SetValue("-1");
                iBillLineModNew.ItemLineMod.ItemRef.FullName.SetValue(item.Fullname);
                iBillLineModNew.ItemLineMod.Desc.SetValue(item.SalesDescription);
            }
            // For a merged line this is already the sum, e.g. 1 scanned plus 4 on the line gives
            // 5.
            if (itemQuantity > 0)
                iBillLineModNew.ItemLineMod.Quantity.SetValue(Library.Utility.FormatQuickBooksQuantity(itemQuantity));
            if (itemPrice > 0)
            {
                newItemAmount += itemPrice;
                iBillLineModNew.ItemLineMod.Amount.SetValue(Utility.FormatQuickBooksAmount(newItemAmount));
            }
        }

        /// <summary>
        /// The query names a single TxnID, so the first bill in the list is the one wanted.
        /// </summary>
        protected override IQBBase GetTransactionFromResponse(IQBBase response)
        {
            return ((IBillRetList)response).GetAt(0);
        }

        protected override void SetTransactionQuery(IMsgSetRequest msgSet)
        {
            var billQuery = msgSet.AppendBillQueryRq();
            billQuery.ORBillQuery.TxnIDList.Add(txnId);
            // Line items are needed because AppendItem walks them to rebuild the bill's line list.
            billQuery.IncludeLineItems.SetValue(true);
        }

        /// <summary>
        /// Status text for the user, empty while no bill is loaded.
        /// </summary>
        public override string GetTransactionNumberText()
        {
            if (CurrentBill != null)
                return String.Format("Inserting to Bill Number: {0} ", CurrentBill.RefNumber.GetValue());
            else
                return String.Empty;
        }
    }
}
