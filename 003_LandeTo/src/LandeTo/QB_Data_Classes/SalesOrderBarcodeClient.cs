using System;
using System.Linq;
using System.Windows.Forms;
using Interop.QBFC8;
using LandeTo.Library;

namespace LandeTo.QB_Data_Classes
{
    /// <summary>
    /// Adds one scanned item to an existing QuickBooks sales order by building a SalesOrderMod
    /// request through QBFC. It fills in the sales-order steps of QBTransactionBarcodeClientBase: a
    /// query by transaction ID that returns line items, taking the first order in the response as
    /// the current transaction, and a modify request rebuilt from that order's lines. Every
    /// existing line and line group is sent back by its TxnLineID. The scanned item then either
    /// lands on a new line or, with GroupSimilarItems on, is folded into the first line carrying
    /// the same item full name. The class has no access modifier, so it is internal to its
    /// assembly.
    /// </summary>
    class SalesOrderBarcodeClient:QBTransactionBarcodeClientBase
    {
        /// <summary>
        /// Casts the base class's currentTransaction; it is null whenever that is null, which
        /// GetTransactionNumberText relies on.
        /// </summary>
        ISalesOrderRet CurrentSalesOrder
        {
            get
            {
                return (ISalesOrderRet)currentTransaction;
            }
        }

        public SalesOrderBarcodeClient(string TxnID)
            : base(TxnID)
        { 
        
        }

        /// <summary>
        /// Only appends the modify request to msgSet, it does not send it; quantity or price values
        /// of zero or less leave those fields untouched.
        /// </summary>
        protected override void AppendItem(MidiDAL.MidiItemEntity item, IMsgSetRequest msgSet, double itemQuantity,
            double itemPrice)
        {
            var modRq = msgSet.AppendSalesOrderModRq();
            modRq.TxnID.SetValue(CurrentSalesOrder.TxnID.GetValue());
            // TxnID and EditSequence are copied from the loaded order, so the order must have been
            // queried before this runs.
            modRq.EditSequence.SetValue(CurrentSalesOrder.EditSequence.GetValue());
            IORSalesOrderLineMod iSalesOrderLineModNew = null;
            // Holds the merged line's current amount plus the scanned price; stays 0 for a new
            // line, so a new line's amount is just the price.
            double newItemAmount = 0;
            if (CurrentSalesOrder.ORSalesOrderLineRetList != null)
                for (int i = 0; i < CurrentSalesOrder.ORSalesOrderLineRetList.Count; i++)
                {

                    // A group line is re-sent by its TxnLineID, so it stays as it is.
                    if (CurrentSalesOrder.ORSalesOrderLineRetList.GetAt(i).SalesOrderLineRet == null)
                        modRq.ORSalesOrderLineModList.Append().SalesOrderLineGroupMod.TxnLineID.SetValue(CurrentSalesOrder.ORSalesOrderLineRetList.GetAt(i).SalesOrderLineGroupRet.TxnLineID.GetValue());
                    else if (UserPrefrences.CurrentInstance.GroupSimilarItems && iSalesOrderLineModNew == null && CurrentSalesOrder.ORSalesOrderLineRetList.GetAt(i).SalesOrderLineRet.ItemRef != null && CurrentSalesOrder.ORSalesOrderLineRetList.GetAt(i).SalesOrderLineRet.ItemRef.FullName.GetValue() == item.Fullname)
                    {
                        // The null check lets only the first matching line be merged; any later
                        // line for the same item is re-sent unchanged.
                        iSalesOrderLineModNew = modRq.ORSalesOrderLineModList.Append();
                        iSalesOrderLineModNew.SalesOrderLineMod.TxnLineID.SetValue(CurrentSalesOrder.ORSalesOrderLineRetList.GetAt(i).SalesOrderLineRet.TxnLineID.GetValue());
                        // Adds the existing line onto the scan. E.g. an existing quantity of 2 and
                        // amount of 10, plus a scan of 1 at price 5, gives quantity 3 and amount
                        // 15.
                        // A scan whose quantity could not be worked out (-1) leaves the line's quantity as it is.
                        if (itemQuantity > 0)
                            itemQuantity += Utility.GetSafeQBQuantity(CurrentSalesOrder.ORSalesOrderLineRetList.GetAt(i).SalesOrderLineRet.Quantity);
                        newItemAmount += Utility.GetSafeQBAmount(CurrentSalesOrder.ORSalesOrderLineRetList.GetAt(i).SalesOrderLineRet.Amount);
                    }
                    else
                    {
                        // Ordinary lines for other items are listed by TxnLineID alone, which
                        // keeps them on the order as they are.
                        modRq.ORSalesOrderLineModList.Append().SalesOrderLineMod.TxnLineID.SetValue(CurrentSalesOrder.ORSalesOrderLineRetList.GetAt(i).SalesOrderLineRet.TxnLineID.GetValue());
                    }
                }
            // No existing line was merged, so a new line is added; a TxnLineID of "-1" tells
            // QuickBooks to add rather than change a line.
            if (iSalesOrderLineModNew == null)
            {
                iSalesOrderLineModNew = modRq.ORSalesOrderLineModList.Append();
                iSalesOrderLineModNew.SalesOrderLineMod.TxnLineID.SetValue("-1");
                iSalesOrderLineModNew.SalesOrderLineMod.ItemRef.FullName.SetValue(item.Fullname);
                iSalesOrderLineModNew.SalesOrderLineMod.Desc.SetValue(item.SalesDescription);
            }
            // A non-positive quantity sets nothing, so a new line then carries no quantity from
            // this scan.
            if(itemQuantity>0)
            iSalesOrderLineModNew.SalesOrderLineMod.Quantity.SetValue(Library.Utility.FormatQuickBooksQuantity(itemQuantity));
            // Without a positive price the amount gathered from a merged line is not written, and
            // the line keeps its amount.
            if (itemPrice > 0)
            {
                newItemAmount += itemPrice;
                iSalesOrderLineModNew.SalesOrderLineMod.Amount.SetValue(Utility.FormatQuickBooksAmount(newItemAmount));
            }
        }

        protected override IQBBase GetTransactionFromResponse(IQBBase response)
        {
            // Only one TxnID is queried, so the first order in the returned list is taken.
            return ((ISalesOrderRetList)response).GetAt(0);
        }

        protected override void SetTransactionQuery(IMsgSetRequest msgSet)
        {
            ISalesOrderQuery salesOrderQueryRq = msgSet.AppendSalesOrderQueryRq();
            salesOrderQueryRq.ORTxnNoAccountQuery.TxnIDList.Add(txnId);
            // Line items are requested because AppendItem walks them to rebuild the line list.
            salesOrderQueryRq.IncludeLineItems.SetValue(true);
        }

        /// <summary>
        /// Status text for the user; empty while no order is loaded.
        /// </summary>
        public override string GetTransactionNumberText()
        {
            if (CurrentSalesOrder != null)
                return String.Format("Inserting to SalesOrder Number: {0} ", CurrentSalesOrder.RefNumber.GetValue());
            else
                return String.Empty;
        }
    }
}
