using System;
using Interop.QBFC8;

namespace Session_Framework
{
	/// <summary>
	/// The session calls SessionManager makes, over QBFC's QBSessionManager. Opening is idempotent and a
	/// request reopens the connection and the session when a caller has ended them.
	/// </summary>
	internal class QBSessionManager
	{
		public const short MajorVersion = 8;
		public const short MinorVersion = 0;

		private readonly Interop.QBFC8.QBSessionManager qbSession = new Interop.QBFC8.QBSessionManager();
		private bool sessionBegun = false;
		private bool connected = false;

		public bool Connected
		{
			get { return connected; }
		}

		public string AppID
		{
			get { return Defaults.APPID; }
		}

		/// <summary>
		/// The qbXML version this program speaks and its name, as "8.0-Midi".
		/// </summary>
		public string QBSDKversion
		{
			get { return MajorVersion + "." + MinorVersion + "-" + Defaults.APPNAME; }
		}

		public string CompanyFile
		{
			get
			{
				// Reading the company file opens the connection and session if they are not open.
				beginSession();
				return qbSession.GetCurrentCompanyFileName();
			}
		}

		public void openConnection()
		{
			if (connected)
				return;
			qbSession.OpenConnection2(AppID, Defaults.APPNAME, Defaults.CONNECTION_TYPE);
			connected = true;
		}

		public void beginSession()
		{
			// The connection must be open before BeginSession.
			openConnection();
			if (sessionBegun)
				return;
			qbSession.BeginSession(Defaults.QBFILE, Defaults.SESSION_MODE);
			sessionBegun = true;
		}

		public void endSession()
		{
			if (sessionBegun)
				qbSession.EndSession();
			// The flag is cleared even when no session was open, so the next request begins one
			// again.
			sessionBegun = false;
		}

		public void closeConnection()
		{
			// The session is ended before the connection is closed.
			endSession();
			if (connected)
				qbSession.CloseConnection();
			connected = false;
		}

		public IMsgSetRequest getQBXMLMsgSetRequest()
		{
			beginSession();
			// Substring(2) drops the "ed" prefix of the edition name, so edUS gives "US".
			return qbSession.CreateMsgSetRequest(Defaults.EDITION.ToString().Substring(2), MajorVersion, MinorVersion);
		}

		public IMsgSetRequest getSQIMsgSetRequest()
		{
			return getQBXMLMsgSetRequest();
		}

		public ISubscriptionMsgSetRequest getSubscriptionMsgSetRequest()
		{
			// Subscription requests need only the connection, not a session.
			openConnection();
			return qbSession.CreateSubscriptionMsgSetRequest(MajorVersion, MinorVersion);
		}

		public IMsgSetResponse doRequests(IMsgSetRequest request)
		{
			beginSession();
			return qbSession.DoRequests(request);
		}

		public ISubscriptionMsgSetResponse doSubscriptions(ISubscriptionMsgSetRequest request)
		{
			openConnection();
			return qbSession.DoSubscriptionRequests(request);
		}
	}
}
