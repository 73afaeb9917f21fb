using System;

namespace Subscription_Framework.Menu
{
    /// <summary>
    /// Thrown for an old SDK, a missing GUID, menu or COM callback, or a failed send.
    /// </summary>
    public class MenuSubscriptionException : Exception
    {
        public MenuSubscriptionException()
        {
        }

        public MenuSubscriptionException(string msg)
            : base(msg)
        {
        }

        public MenuSubscriptionException(string msg, Exception e)
            : base(msg, e)
        {
        }
    }
}
