/*
 * Exception carrying a message for menu subscription failures; its private parameterless
 * constructor forces callers to supply one.
 */
using System;
namespace Subscription_Framework.Menu
{
    public partial class MenuSubscriptionException : System.Exception
    {
        // Force Exception Type
        private MenuSubscriptionException()
        {
        }

        public MenuSubscriptionException(string msg) : base(msg)
        {
        }
    }
}
