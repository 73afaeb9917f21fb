using System;
using Interop.QBFC8;
using LandeTo.Library;

namespace LandeTo.QB_Data_Classes
{
    /// <summary>
    /// Invoice client: each scan sends one InvoiceMod request, with the same merge rules as the other
    /// clients.
    /// </summary>
    class InvoiceBarcodeClient : QBTransactionBarcodeClientBase
    {
        IInvoiceRet CurrentInvoice
        {
            get { return (IInvoiceRet)currentTransaction; }
        }

        public InvoiceBarcodeClient(string TxnID)
            : base(TxnID)
        {
        }

        protected override void AppendItem(MidiDAL.MidiItemEntity item, IMsgSetRequest msgSet, double itemQuantity, double itemPrice)
        {
            IInvoiceMod modRq = msgSet.AppendInvoiceModRq();
            // The mod carries the EditSequence just read. QuickBooks rejects it if the invoice has
            // changed since.
            modRq.TxnID.SetValue(CurrentInvoice.TxnID.GetValue());
            modRq.EditSequence.SetValue(CurrentInvoice.EditSequence.GetValue());
            IORInvoiceLineMod lineModNew = null;
            double newItemAmount = 0;
            // Every existing line is listed by its TxnLineID, because qbXML deletes any line a mod
            // leaves out.
            if (CurrentInvoice.ORInvoiceLineRetList != null)
                for (int i = 0; i < CurrentInvoice.ORInvoiceLineRetList.Count; i++)
                {
                    var line = CurrentInvoice.ORInvoiceLineRetList.GetAt(i).InvoiceLineRet;
                    // A group line is re-sent by its TxnLineID, so it stays as it is.
                    if (line == null)
                        modRq.ORInvoiceLineModList.Append().InvoiceLineGroupMod.TxnLineID.SetValue(CurrentInvoice.ORInvoiceLineRetList.GetAt(i).InvoiceLineGroupRet.TxnLineID.GetValue());
                    else if (UserPrefrences.CurrentInstance.GroupSimilarItems && lineModNew == null && line.ItemRef != null && line.ItemRef.FullName.GetValue() == item.Fullname)
                    {
                        lineModNew = modRq.ORInvoiceLineModList.Append();
                        lineModNew.InvoiceLineMod.TxnLineID.SetValue(line.TxnLineID.GetValue());
                        // A scan whose quantity could not be worked out (-1) leaves the line's quantity as it is.
                        if (itemQuantity > 0)
                            itemQuantity += Utility.GetSafeQBQuantity(line.Quantity);
                        // The existing amount is carried over so the price can be added to it. For
                        // example, an amount of 20 plus a price of 5 gives 25. A quantity of 3
                        // plus a scan of 1 gives 4.
                        newItemAmount += Utility.GetSafeQBAmount(line.Amount);
                    }
                    else
                        modRq.ORInvoiceLineModList.Append().InvoiceLineMod.TxnLineID.SetValue(line.TxnLineID.GetValue());
                }
            // If no line was merged, a new line with TxnLineID "-1" is added after all existing
            // lines.
            if (lineModNew == null)
            {
                lineModNew = modRq.ORInvoiceLineModList.Append();
                lineModNew.InvoiceLineMod.TxnLineID.SetValue("-1");
                lineModNew.InvoiceLineMod.ItemRef.FullName.SetValue(item.Fullname);
                lineModNew.InvoiceLineMod.Desc.SetValue(item.SalesDescription);
            }
            // A quantity or price that is not positive is left unset, so QuickBooks keeps or works
            // out that value.
            if (itemQuantity > 0)
                lineModNew.InvoiceLineMod.Quantity.SetValue(Utility.FormatQuickBooksQuantity(itemQuantity));
            if (itemPrice > 0)
            {
                newItemAmount += itemPrice;
                lineModNew.InvoiceLineMod.Amount.SetValue(Utility.FormatQuickBooksAmount(newItemAmount));
            }
        }

        protected override IQBBase GetTransactionFromResponse(IQBBase response)
        {
            // The query names one TxnID, so the first return is that invoice.
            return ((IInvoiceRetList)response).GetAt(0);
        }

        protected override void SetTransactionQuery(IMsgSetRequest msgSet)
        {
            IInvoiceQuery query = msgSet.AppendInvoiceQueryRq();
            query.ORInvoiceQuery.TxnIDList.Add(txnId);
            // Without line items the return has no line list, and the mod would then list no
            // existing lines.
            query.IncludeLineItems.SetValue(true);
        }

        public override string GetTransactionNumberText()
        {
            if (CurrentInvoice != null)
                return String.Format("Inserting to Invoice Number: {0} ", CurrentInvoice.RefNumber.GetValue());
            else
                return String.Empty;
        }
    }
}
