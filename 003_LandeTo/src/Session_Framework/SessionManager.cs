using System;
using Interop.QBFC8;

namespace Session_Framework
{
	/// <summary>
	/// The purpose of this class is to build a request message and to pass it to
	/// the request processor to work with QuickBooks.
	/// </summary>
	internal class SessionManager : IDisposable
	{

		/// <summary>
		/// Lazily created single instance. After Release, the next getInstance constructs a new
		/// one, which opens a connection and begins a session.
		/// </summary>
		private static SessionManager instance = null;

		public static SessionManager getInstance() 
		{
			if (instance == null)
				instance = new SessionManager();
			return instance;
		}

		public static void Release() 
		{
			instance = null;
		}

		private QBSessionManager qbSessionManager = null;		
		private bool bSessionBegun = false;
		private bool bConnectionOpen = false;
		private IMsgSetResponse msgSetResponse = null;
		private ISubscriptionMsgSetResponse subscriptionResponse = null;

		
		/// <summary>
		/// Constructs and establishes a connection to QuickBooks, then 
		/// begins a session with it. 
		/// </summary>
		private SessionManager() 
		{
			this.QBSession.openConnection();
			this.QBSession.beginSession();
		}


		/// <summary>
		/// Returns the current QB Session
		/// </summary>
		public QBSessionManager QBSession 
		{
			get 
			{
                if (qbSessionManager == null)
                    qbSessionManager = new QBSessionManager();
                return qbSessionManager;
			}
		}


		/// <summary>
		/// Checks availability of a QuickBooks session.
		/// </summary>
		public bool isSessionAvailable() 
		{

			IMsgSetRequest requestMsgSet = null;
			
            requestMsgSet = this.QBSession.getQBXMLMsgSetRequest();
            
            requestMsgSet.AppendVersionQueryRq();

            IMsgSetResponse responseMsgSet = this.QBSession.doRequests(requestMsgSet);

            IResponseList responseList = responseMsgSet.ResponseList;

            if(responseList.Count > 0)
                return true;

			return false;
		}


		/// <summary>
		/// Returns the Application name.
		/// </summary>
		public string AppName 
		{
			get 
			{
				// The flag records the first openConnection, so later property reads skip the
				// open.
				if (!bConnectionOpen)
				{
					this.QBSession.openConnection();
					bConnectionOpen = true;
				}

                // Returns the text from the first '-' onward, dash included. If there is no '-',
                // IndexOf gives -1 and Substring throws ArgumentOutOfRangeException.
                int indexStart = this.QBSession.QBSDKversion.IndexOf("-");
                return this.QBSession.QBSDKversion.Substring(indexStart);
            }
		}

        /// <summary>
        /// Returns Application Id
        /// </summary>
        public string AppId
        {
            get
            {
                return this.QBSession.AppID;
            }
        }

		/// <summary>
		/// Returns the version of QuickBooks currently running.
		/// </summary>
		public double QBsdkVersion 
		{
			get 
			{
				double version = 0;

				if (!bConnectionOpen) 
				{
					this.QBSession.openConnection();
					bConnectionOpen = true;
				}

				if (this.QBSession.Connected) 
				{
					IMsgSetRequest msgSetRequest = this.QBSession.getQBXMLMsgSetRequest();
					msgSetRequest.AppendPreferencesQueryRq();

					IMsgSetResponse msgSetResponse = this.QBSession.doRequests(msgSetRequest);

					if (msgSetResponse != null)
					{ 
						IResponseList responseList = msgSetResponse.ResponseList;

						IResponse response = responseList.GetAt(0);

						if(response.Detail != null) 
						{
							IORPreferencesRetList prefRetList = (IORPreferencesRetList)response.Detail;
							IPreferencesRet prefRet = prefRetList.GetAt(0);

							if(prefRet.InstalledApplication != null)
							{
								IInstalledApplicationList prefInstalledApplication  = prefRet.InstalledApplication;

								IInstalledApplication prefApp = prefInstalledApplication.GetAt(0);
								if (prefApp.QBProductName.IsSet())
								{
									if (prefApp.QBVersion.IsSet())
									version = prefApp.QBVersion.GetValue();
								}
							}
						}
					}
				}

                return 8.0;
			}
		}

		/// <summary>
		/// Returns the full company file name.
		/// </summary>
		public string QBCompanyFile
		{
			get
			{
				if (!bConnectionOpen)
				{
					this.QBSession.openConnection();
					bConnectionOpen = true;
				}

				return this.QBSession.CompanyFile;
			}
		}

		/// <summary>
		/// Returns the currency set on the currently running company file;
		/// the most recently active company file.
		/// </summary>
		public string QBCurrencyIsoCode 
		{
			get 
			{
				// Returns an empty string when not connected or when the response has no detail.
				// Otherwise it uses the first currency in the list.
				string currency = string.Empty;

				if (!bConnectionOpen) 
				{
					this.QBSession.openConnection();
					bConnectionOpen = true;
				}

				if (this.QBSession.Connected) 
				{
					IMsgSetRequest msgSetRequest = this.QBSession.getQBXMLMsgSetRequest();

					msgSetRequest.AppendCurrencyQueryRq();

					IMsgSetResponse msgSetResponse = this.QBSession.doRequests(msgSetRequest);

					if (msgSetResponse != null)
					{ 
						IResponseList responseList = msgSetResponse.ResponseList;

						IResponse response = responseList.GetAt(0);

						if(response.Detail != null)
						{ 
							ICurrencyRetList currencyRetList = (ICurrencyRetList)response.Detail;

							ICurrencyRet curRet = currencyRetList.GetAt(0);

							currency = curRet.CurrencyISOCode.GetValue();
						}
					}
				}

				return currency;
			}
		}

		/// <summary>
		/// Instantiates a new message set request with the appropriate country and version
		/// set in the request.
		/// </summary>
		public IMsgSetRequest getMsgSetRequest() 
		{
            IMsgSetRequest rqs = this.QBSession.getQBXMLMsgSetRequest();
			// Every message set built here carries the defMacro attribute "MacroID".
			rqs.Attributes.SetAttribute("defMacro", "MacroID");


			return rqs;
		}

        /// <summary>
        /// Instantiates a new message set request with the appropriate country and version
        /// set in the request.
        /// </summary>
        public IMsgSetRequest getSQIMsgSetRequest()
        {
            IMsgSetRequest rqs = this.QBSession.getSQIMsgSetRequest();
			rqs.Attributes.SetAttribute("defMacro", "MacroID");

			return rqs;
        }

		/// <summary>
		/// Instantiates a new message set request with the appropriate country and version
		/// set in the request.
		/// </summary>
		public ISubscriptionMsgSetRequest getSubscriptionMsgSetRequest()
		{
            ISubscriptionMsgSetRequest rqs = this.QBSession.getSubscriptionMsgSetRequest();
			rqs.Attributes.SetAttribute("defMacro", "MacroID");

			return rqs;
		}

        /// <summary>
        /// Process a QuickBooks message set request and receive a response
        /// </summary>
        /// <param name="rqs">Message set request to be sent to QuickBooks</param>
        /// <returns>Response</returns>
        public IMsgSetResponse performRequests(ref IMsgSetRequest rqs)
		{
			// Exceptions are logged, not thrown. The caller then gets rqs.ToResponseSet() instead
			// of a live response.
			IMsgSetResponse rsp = null;

			try 
			{
				rsp = this.QBSession.doRequests(rqs);
				
			} 
			catch (Exception ex) 
			{
				Logger.getInstance().logError("SessionManager.performRequests", ex.Message);
				rsp = rqs.ToResponseSet();
			}
			return rsp;
		}

        /// <summary>
        /// Returns false when the send and the read of the first response both succeed. Returns
        /// true when either throws. The response's own status is not examined.
        /// </summary>
        public bool doSubscriptionRequests(ref ISubscriptionMsgSetRequest rqs)
		{

			ISubscriptionMsgSetResponse rsp;
			IResponse resp;
			bool bResult = false;
			subscriptionResponse = null;

			try 
			{
                rsp = this.QBSession.doSubscriptions(rqs);
                subscriptionResponse = rsp;

				resp = rsp.ResponseList.GetAt(0);

				return bResult;

			}
			catch (Exception ex) 
			{
				Logger.getInstance().logDebug("SessionManager.doSubsriptionRequests - " + ex.Message);
				bResult = true;
				return bResult;
			}

		}

		/// <summary>
		/// Sends the request on the open session (reopened if a caller ended it) and keeps the
		/// response for getResponse. Returns true on failure: the send threw, or a response was
		/// refused (a nonzero status with no data).
		/// </summary>
		public bool doRequests(ref IMsgSetRequest rqs)
		{
			msgSetResponse = null;
			try
			{
				msgSetResponse = this.QBSession.doRequests(rqs);
				for (int i = 0; i < msgSetResponse.ResponseList.Count; i++)
				{
					IResponse response = msgSetResponse.ResponseList.GetAt(i);
					if (response.StatusCode != 0 && response.Detail == null)
					{
						Logger.getInstance().logError("SessionManager.doRequests", response.StatusMessage);
						return true;
					}
				}
				return false;
			}
			catch (Exception ex)
			{
				Logger.getInstance().logError("SessionManager.doRequests", ex.Message);
				return true;
			}
		}

		/// <summary>
		/// The data of the index-th response of the last doRequests.
		/// </summary>
		public IQBBase getResponse(int index)
		{
			return msgSetResponse.ResponseList.GetAt(index).Detail;
		}

		/// <summary>
		/// The responses of the last doSubscriptionRequests, or null when it failed.
		/// </summary>
		public IResponseList getSubscriptionResponseList()
		{
			return subscriptionResponse == null ? null : subscriptionResponse.ResponseList;
		}

		/// <summary>
		/// Ends the QuickBooks session; the next request begins a new one.
		/// </summary>
		public void endSession()
		{
			this.QBSession.endSession();
			bSessionBegun = false;
		}

		/// <summary>
		/// Closes the connection; this instance stays and the next request opens it again.
		/// </summary>
		public void closeConnection()
		{
			this.QBSession.closeConnection();
			bConnectionOpen = false;
		}

		public short QBsdkMajorVersion
		{
			get { return (short)Math.Floor(QBsdkVersion); }
		}

		public short QBsdkMinorVersion
		{
			get { return (short)Math.Round((QBsdkVersion - Math.Floor(QBsdkVersion)) * 10); }
		}

		#region IDisposable Members

		public void Dispose()
		{

			// Closes the connection and drops the singleton, so the next getInstance opens a fresh
			// session.
			this.QBSession.closeConnection();
			Release();

		}

		#endregion

	}
}
