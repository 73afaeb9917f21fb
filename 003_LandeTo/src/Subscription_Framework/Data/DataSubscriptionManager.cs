using System;
using System.Collections.Generic;
using Interop.QBFC8;
using Session_Framework;

namespace Subscription_Framework.Data
{
	/// <summary>
	/// Builds and sends QuickBooks data event subscriptions for one subscriber GUID, with this
	/// program's COM class (CLSID) as the callback. List events added with addDataListSubscription
	/// are sent together by subscribe.
	/// </summary>
	internal class DataSubscriptionManager
	{
		private Guid _guid;
		private Guid _classId;
		private SessionManager sessionMgr = SessionManager.getInstance();
		private List<ListEvent> _events = new List<ListEvent>();
		private ENDeliveryPolicy _deliveryPolicy;
		private ENTrackLostEvents _trackLostEvents;
		private bool _deliveryOwnEvents;

		#region Constructor

		public DataSubscriptionManager(Guid subscriberId, Guid classId)
		{
			_guid = subscriberId;
			_classId = classId;
		}

		#endregion

		public ENDeliveryPolicy DeliveryPolicy
		{
			get { return _deliveryPolicy; }
			set { _deliveryPolicy = value; }
		}

		public ENTrackLostEvents TrackLostEvents
		{
			get { return _trackLostEvents; }
			set { _trackLostEvents = value; }
		}

		public bool DeliveryOwnEvents
		{
			get { return _deliveryOwnEvents; }
			set { _deliveryOwnEvents = value; }
		}

		public void addDataListSubscription(ENListEventType[] listEventTypes, ENListEventOperation[] listEventOperations)
		{
			_events.Add(new ListEvent(listEventTypes, listEventOperations));
		}

		/// <summary>
		/// Removes every data event subscription of this subscriber.
		/// </summary>
		public void deleteDataSubscriptions()
		{
			ISubscriptionMsgSetRequest request = sessionMgr.getSubscriptionMsgSetRequest();
			ISubscriptionDel subscriptionDel = request.AppendSubscriptionDelRq();
			// The "B" format writes the GUID in braces, as {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
			subscriptionDel.SubscriberID.SetValue(_guid.ToString("B"));
			subscriptionDel.SubscriptionType.SetValue(ENSubscriptionType.stData);

			// A true result from doSubscriptionRequests means the request failed.
			if (sessionMgr.doSubscriptionRequests(ref request))
				throw new Exception("Error encountered while attempting to delete the Data Subscriptions!");
		}

		public void subscribe()
		{
			ISubscriptionMsgSetRequest request = sessionMgr.getSubscriptionMsgSetRequest();
			IDataEventSubscriptionAdd dataAdd = request.AppendDataEventSubscriptionAddRq();
			dataAdd.SubscriberID.SetValue(_guid.ToString("B"));
			dataAdd.COMCallbackInfo.AppName.SetValue(sessionMgr.AppName);
			dataAdd.COMCallbackInfo.ORProgCLSID.CLSID.SetValue(_classId.ToString("B"));
			// Any of these three settings that was never set goes out as its type's default value.
			dataAdd.DeliveryPolicy.SetValue(DeliveryPolicy);
			dataAdd.TrackLostEvents.SetValue(TrackLostEvents);
			dataAdd.DeliverOwnEvents.SetValue(DeliveryOwnEvents);

			// Each addDataListSubscription call becomes one subscription entry. Its types and
			// operations are sent together, so each operation applies to all of them.
			foreach (ListEvent listEvent in _events)
			{
				IListEventSubscription listSubscription = dataAdd.ListEventSubscriptionList.Append();
				foreach (ENListEventType eventType in listEvent.EventType)
					listSubscription.ListEventTypeList.Add(eventType);
				foreach (ENListEventOperation operation in listEvent.EventOperation)
					listSubscription.ListEventOperationList.Add(operation);
			}

			// A failure throws before the list is cleared, so a later subscribe sends the same
			// events again.
			if (sessionMgr.doSubscriptionRequests(ref request))
			{
				Logger.getInstance().logCritical("DataSubscriptionManager.subscribe", "Data subscription failed");
				throw new Exception("Error encountered while attempting to perform Data Subscription!");
			}
			// After success the list is emptied, so a second subscribe sends only events added
			// since.
			_events.Clear();
		}
	}
}
