/*
 * Adds to the partial exception type a constructor that takes a message and an inner exception.
 */
using System;

namespace Subscription_Framework.Menu
{
    public partial class MenuSubscriptionException : Exception
    {
        public MenuSubscriptionException(string msg, Exception e)
            : base(msg, e)
        {
        }
    }
}
