using System;
using Session_Framework;
using Interop.QBFC8;

namespace Subscription_Framework.UI
{
	/// <summary>
	/// Builds and sends QuickBooks UI event subscriptions (company file open and close) for one
	/// subscriber GUID. The COM callback is named by a CLSID or a ProgID.
	/// </summary>
	internal class UISubscriptionManager
	{

		private Guid _classId;
		private string _progId; 
		private bool _bOnOpening;
		private bool _bOnClosing;

		private SessionManager sessionMgr = SessionManager.getInstance();
		private ISubscriptionMsgSetRequest _msgSet = null;
		private IUIEventSubscriptionAdd	_request = null;

		private Guid _guid = Guid.Empty;
		private ENDeliveryPolicy _deliveryPolicy = ENDeliveryPolicy.dpDeliverOnlyIfRunning;

		// private construction to prevent new subscriber instances from being created 
		// without a GUID
		private UISubscriptionManager()
		{
		}

        // in this instance, no progid is being specified; the consumer provides the classid
		/// <summary>
		/// Constructor -- Use this when no progid is being specified, and the consumer provides the classid
		/// </summary>
		/// <param name="subscriberId"></param>
		/// <param name="classId"></param>
		public UISubscriptionManager(Guid subscriberId, Guid classId) : this( subscriberId, null)
		{
			// Chains with a null ProgID, so the CLSID is the only callback identity. The version
			// and GUID checks in the other constructor run before this assignment.
			_classId		= classId;
		}

		// in this instance progid is being specified; the classid should be zeroed in documentation	
		/// <summary>
		/// Constructor - In this instance, the Progid is being specified
		/// </summary>
		/// <param name="subscriberId"></param>
		/// <param name="progId"></param>
		public UISubscriptionManager(Guid subscriberId, string progId) 
		{
			_guid			= subscriberId;
			_progId			= progId;

			// Rejects an SDK version below 3.0 and an empty subscriber GUID. Both failures are
			// logged critical and rethrown to the caller.
			try 
			{
				if (sessionMgr.QBsdkVersion < 3.0) 
				{
					Logger.getInstance().logError("UISubscriptionManager.UISubscriptionManager", 
						"Backend is too old to support subscriptions!");
					throw new UISubscriptionException("Opps! Your backend does not support subscriptions!");
				}
				
				if (_guid.Equals(Guid.Empty)) 
				{
					Logger.getInstance().logError("UISubscriptionManager.UISubscriptionManager", 
						"A GUID for the application was not provided and is mandatory");
					throw new UISubscriptionException("Opps! No GUID for the application was found!");
				}
			} 
			catch (Exception ex) 
			{
				Logger.getInstance().logCritical("UISubscriptionManager.UISubscriptionManager", ex.Message);
				throw ex;
			}

		}

		/// <summary>
		/// Reuses the pending message set and request. A new message set drops any old request. A
		/// non-empty CLSID takes priority over the ProgID. If neither is set, this throws.
		/// </summary>
		private IUIEventSubscriptionAdd getSubscriptionAddRq()
		{

			if (_msgSet == null)
			{
				_msgSet = sessionMgr.getSubscriptionMsgSetRequest();
				_request = null;
			}

			if (_request == null)
				_request = _msgSet.AppendUIEventSubscriptionAddRq();

			// The "B" format writes the GUID in braces, e.g.
			// {00000000-0000-0000-0000-000000000001}.
			_request.SubscriberID.SetValue(_guid.ToString("B"));
			_request.COMCallbackInfo.AppName.SetValue(sessionMgr.AppName);
			
			if (!_classId.Equals(Guid.Empty))
				_request.COMCallbackInfo.ORProgCLSID.CLSID.SetValue(_classId.ToString("B"));
			else if (_progId != null)
				_request.COMCallbackInfo.ORProgCLSID.ProgID.SetValue(_progId);
			else 
			{
				Logger.getInstance().logError("UISubscriptionManager.getSubscriptionAddRq", 
					"Either the COM classID or COM progID must be provided!");
				throw new UISubscriptionException("Error: Either the COM classID or COM progID must be provided!");
			}
			
			return _request;
		}

		private void cleanUpSubscriptionAddRq() 
		{
			_request = null;
			_msgSet = null; 
		}


		/// <summary>
		/// This is generally done the first time the application launches, or before 
		/// the application terminates execution. Use it at any time; it can't hurt to issue
		/// it multiple times, since it will only remove the subscription if it already exists.
		/// </summary>
		public void deleteUISubscriptions() 
		{

			try 
			{

				_msgSet = sessionMgr.getSubscriptionMsgSetRequest();
						
				ISubscriptionDel _request = _msgSet.AppendSubscriptionDelRq();

				_request.SubscriberID.SetValue(_guid.ToString("B"));
				_request.SubscriptionType.SetValue(ENSubscriptionType.stUI);

				bool failed = sessionMgr.doSubscriptionRequests(ref _msgSet);

				_msgSet = null;
				if (failed)
					throw new UISubscriptionException("Error encountered while attempting to delete the UI Subscriptions!");
				
			}
			catch (Exception ex) 
			{
				Logger.getInstance().logCritical("UISubscriptionManager.deleteUISubscriptions", ex.Message);
				throw ex;
			}
		}


		// Properties
		public ENDeliveryPolicy DeliveryPolicy
		{
			get { return _deliveryPolicy; }

			// Sets the DeliveryPolicy of the user's subscriptions
			set { _deliveryPolicy = value; }
		}


		public bool ClosingEvent 
		{
			get { return _bOnClosing; }

			// Subscribes to receive events when a company file is closed
			set { _bOnClosing = value; }
		}


		public bool OpeningEvent 
		{
			get { return _bOnOpening; }
			
			// Subscribes to receive events when a company file is opened
			set { _bOnOpening = value; }
		}


		/// <summary>
		/// This method sets the user's subscription preferences. Make sure to
		/// set the DeliveryPolicy, and either the OnOpeningEvent or the OnClosingEvent
		/// before calling this method.
		/// </summary>
		public void subscribe()
		{

			try 
			{

				getSubscriptionAddRq();

				if (_msgSet == null || _request == null) 
				{
					Logger.getInstance().logCritical("UISubscriptionManager.subscribe", "You must setup UI events before attempting to subscribe!");
					throw new UISubscriptionException("Error: you must setup UI events before attempting to subscribe!");
				}

				// At least one of OpeningEvent or ClosingEvent must be true before subscribing.
				if (!ClosingEvent && !OpeningEvent) 
				{
					Logger.getInstance().logCritical("UISubscriptionManager.subscribe", 
						"Either an opening event or a closing event must be specified (see the OSR)!");
					throw new UISubscriptionException("Error: either an opening event or a closing event must be specified (see the OSR)!");
				}


				_request.DeliveryPolicy.SetValue(_deliveryPolicy);

				if (OpeningEvent)
					_request.CompanyFileEventSubscription.CompanyFileEventOperationList.Add(ENCompanyFileEventOperation.cfeoOpen);

				if (ClosingEvent)
					_request.CompanyFileEventSubscription.CompanyFileEventOperationList.Add(ENCompanyFileEventOperation.cfeoClose);

				// doSubscriptionRequests returns true when the send failed.
				if (sessionMgr.doSubscriptionRequests(ref _msgSet))
				{
					// The next call builds its request anew, without this one's event operations.
					cleanUpSubscriptionAddRq();
					throw new UISubscriptionException("Error encountered while attempting to perform UI Subscription!");
				}

				cleanUpSubscriptionAddRq();

			}
			catch (Exception ex) 
			{
				Logger.getInstance().logCritical("UISubscriptionManager.subscribe", ex.Message);
				throw ex;
			}

		}

	}

}
