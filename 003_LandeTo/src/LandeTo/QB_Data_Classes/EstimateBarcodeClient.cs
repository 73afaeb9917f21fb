using System;
using System.Linq;
using Interop.QBFC8;
using Session_Framework;
using LandeTo.MidiDAL;
using LandeTo.Library;

namespace LandeTo.QB_Data_Classes
{
    /// <summary>
    /// Adds a scanned item to an existing estimate by building one EstimateMod request that lists
    /// every current line, merging into a matching line when the user groups similar items.
    /// </summary>
    class EstimateBarcodeClient : QBTransactionBarcodeClientBase
    {
        private IEstimateRet CurrentEstimate
        {
            get { return (IEstimateRet)currentTransaction; }
        }
        public EstimateBarcodeClient(string TxnID)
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
            IEstimateMod estimateMod = msgSet.AppendEstimateModRq();
            // Setup for modification
            estimateMod.TxnID.SetValue(CurrentEstimate.TxnID.GetValue());
            // Setup for Quick Books Edit Sequence
            estimateMod.EditSequence.SetValue(CurrentEstimate.EditSequence.GetValue());

            IOREstimateLineMod lineToUpdate = null;
            double totalAmountOfSimilar = 0;
            
            if (CurrentEstimate.OREstimateLineRetList != null)
            {
                for (int i = 0; i < CurrentEstimate.OREstimateLineRetList.Count; i++) // loop throught all the items allready on estimate
                {
                    // A group line is re-sent by its TxnLineID, so it stays as it is.
                    if (CurrentEstimate.OREstimateLineRetList.GetAt(i).EstimateLineRet == null)
                        estimateMod.OREstimateLineModList.Append().EstimateLineGroupMod.TxnLineID.SetValue(CurrentEstimate.OREstimateLineRetList.GetAt(i).EstimateLineGroupRet.TxnLineID.GetValue());
                    // Only the first line whose item full name matches is merged, because lineToUpdate
                    // stops being null after it; later duplicates are kept unchanged.
                    else if (UserPrefrences.CurrentInstance.GroupSimilarItems && lineToUpdate == null && CurrentEstimate.OREstimateLineRetList.GetAt(i).EstimateLineRet.ItemRef != null && CurrentEstimate.OREstimateLineRetList.GetAt(i).EstimateLineRet.ItemRef.FullName.GetValue() == item.Fullname)
                    {
                        lineToUpdate = estimateMod.OREstimateLineModList.Append();
                        lineToUpdate.EstimateLineMod.TxnLineID.SetValue(CurrentEstimate.OREstimateLineRetList.GetAt(i).EstimateLineRet.TxnLineID.GetValue());
                        // The merged quantity is the scanned quantity plus the existing line's
                        // quantity, e.g. 2 scanned onto a line of 3 gives 5.
                        // A scan whose quantity could not be worked out (-1) leaves the line's quantity as it is.
                        if (itemQuantity > 0)
                            itemQuantity += Utility.GetSafeQBQuantity(CurrentEstimate.OREstimateLineRetList.GetAt(i).EstimateLineRet.Quantity); // increase item quantity with the current line quantity
                        // The existing line amount is carried over so the price of the new scan is
                        // added to it and does not replace it.
                        totalAmountOfSimilar += Utility.GetSafeQBAmount(CurrentEstimate.OREstimateLineRetList.GetAt(i).EstimateLineRet.Amount);
                    }
                    else
                    {
                        // Each existing line is listed by its TxnLineID alone so it is kept
                        // unchanged in the modified estimate.
                        IOREstimateLineMod lineMod = estimateMod.OREstimateLineModList.Append(); // don't add or increase so just add the reference to this existsting item
                        lineMod.EstimateLineMod.TxnLineID.SetValue(CurrentEstimate.OREstimateLineRetList.GetAt(i).EstimateLineRet.TxnLineID.GetValue());
                    }
                }
            }
            if (lineToUpdate == null)
            {
                lineToUpdate = estimateMod.OREstimateLineModList.Append();
                // A TxnLineID of "-1" makes QuickBooks add a new line rather than edit an existing
                // one.
                lineToUpdate.EstimateLineMod.TxnLineID.SetValue("-1"); // append a new item (not in QB) an so use a dummy line id.
                lineToUpdate.EstimateLineMod.ItemRef.FullName.SetValue(item.Fullname);
                lineToUpdate.EstimateLineMod.Desc.SetValue(item.SalesDescription);
            }
            
            // A zero or negative quantity is not sent, so the line keeps its quantity from
            // QuickBooks.
            if (itemQuantity > 0)
                lineToUpdate.EstimateLineMod.Quantity.SetValue(Utility.FormatQuickBooksQuantity(itemQuantity));

            // With no positive price the amount is not sent, so a merged line keeps its old
            // amount.
            if (itemPrice <= 0)
                return;

                // For example, an existing amount of 10.00 plus a price of 4.50 is written as
                // 14.50, rounded to 3 places.
                totalAmountOfSimilar += itemPrice;
                lineToUpdate.EstimateLineMod.Amount.SetValue(Utility.FormatQuickBooksAmount(totalAmountOfSimilar));
        }


        protected override IQBBase GetTransactionFromResponse(IQBBase response)
        {
            // Only the first returned estimate is used, because the query asks for a single TxnID.
            return ((IEstimateRetList)response).GetAt(0);
        }

        /// <summary>
        /// Appends a new message to the MsgSetRequest to Query the CurrentTransaction from QB.
        /// </summary>
        /// <param name="msgSet">MsgSetRequest/</param>
        protected override void SetTransactionQuery(IMsgSetRequest msgSet)
        {
            IEstimateQuery estimateQuery = msgSet.AppendEstimateQueryRq();
            estimateQuery.ORTxnQuery.TxnIDList.Add(txnId);
            // Line items are needed so AppendItem can list and merge the existing lines.
            estimateQuery.IncludeLineItems.SetValue(true);
        }

        public override string GetTransactionNumberText()
        {
            if (CurrentEstimate != null)
                return String.Format("Inserting to Estimate Number: {0} ", CurrentEstimate.RefNumber.GetValue());
            else
                return String.Empty;
        }

    }
}
