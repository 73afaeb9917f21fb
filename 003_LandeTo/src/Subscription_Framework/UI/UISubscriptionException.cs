using System;

namespace Subscription_Framework.UI
{
	/// <summary>
	/// UI event subscription error; it always carries a message.
	/// </summary>
	public class UISubscriptionException : Exception
	{
		public UISubscriptionException(string msg) : base(msg)
		{
		}
	}
}
