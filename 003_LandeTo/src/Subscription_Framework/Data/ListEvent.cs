using System.Collections.Generic;
using Interop.QBFC8;

namespace Subscription_Framework.Data
{
	/// <summary>
	/// Holds the list event types and operations for a list event subscription.
	/// </summary>
	public class ListEvent : IEventBase
	{
		// member variables
		private ENListEventType[] 			listEventType			= null;
		private ENListEventOperation[]		listEventOperation      = null;

	   
		#region Constructor

		/// <summary>
		/// No validation is done here. The arrays are kept by reference, so later changes by the
		/// caller show through, and null is stored as passed.
		/// </summary>
		public ListEvent(ENListEventType[] listEventType, ENListEventOperation[] listEventOperation) 
		{
			this.listEventType		= listEventType;
			this.listEventOperation = listEventOperation;
		}

		#endregion

		/// <summary>
		/// Types of List Events refer to OSR
		/// *Note: A list event type is required for list events subscriptions, since not specifying the 
		/// list event type will result in a bug that does not allow list event notifications to appear. [Bug483748]
		/// User will have unsubscribe and restart with clean subscription session afresh.
		/// </summary>
		public ENListEventType[] EventType 
		{
			get { return listEventType; }
			set 
			{
				listEventType = value;
			}
		}

		/// <summary>
		/// Pending/Taken Change/Add/Delete events subscription operation - action/decision codes 
		/// that are allowed even when a user has a dialog window open,'modal state', 
		/// and an attempt is made to insert, modify, or delete a transaction
		/// </summary>	
		public ENListEventOperation[] EventOperation 
		{
			get { return listEventOperation; }
			set { listEventOperation = value; }
		}
	}
}
