using System;
using Interop.QBFC8;

namespace Subscription_Framework.Data
{
    /// <summary>
    /// Transaction event types and operations for a data event subscription.
    /// </summary>
    public class TxnEvent : IEventBase
    {
        ///<summary> Event Type </summary>
        private ENTxnEventType[] txnEventType = null;		
        ///<summary> Event Operation </summary>
        private ENTxnEventOperation[] txnEventOperation = null;

        ///<summary>
        ///Constructor
        ///</summary>
        public TxnEvent(ENTxnEventType[] txnEventType, ENTxnEventOperation[] txnEventOperation)
        {
            // Both arrays are kept by reference, not copied. Later changes to the caller's arrays
            // show here, and null is accepted as is.
            this.txnEventType = txnEventType;
            this.txnEventOperation = txnEventOperation;
        }		// constructor

        ///<summary>
        ///EventType (Get/Set)\n 
        ///</summary>
        ///<seealso cref="ENTxnEventType">ENTxnEventType Values</seealso>
        public ENTxnEventType[] EventType
        {
            get
            {
                // Returns the stored array itself, so changing its elements changes this event.
                return this.txnEventType;
            }
            set
            {
                this.txnEventType = value;
            }
        }		// EventType

        ///<summary>
        ///EventOperation (Get/Set)\n 
        ///</summary>
        ///<seealso cref="ENTxnEventOperation">ENTxnEventOperation Values</seealso>
        public ENTxnEventOperation[] EventOperation
        {
            get
            {
                // Returns the stored array itself, so changing its elements changes this event.
                return this.txnEventOperation;
            }
            set
            {
                this.txnEventOperation = value;
            }
        }		// EventOperation

    }	// TxnEvent
}		// namespace
