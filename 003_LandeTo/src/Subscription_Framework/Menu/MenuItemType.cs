using Interop.QBFC8;

namespace Subscription_Framework.Menu
{
    /// <summary>
    /// One menu item: its text, the tag QuickBooks sends back when it is chosen, and when it shows and
    /// is enabled.
    /// The caller sets the four condition arrays; an empty one sets no condition.
    /// </summary>
    public class MenuItemType : IMenuBuilder
    {
        public MenuItemType(string menuText, string eventTag)
        {
            MenuText = menuText;
            EventTag = eventTag;
        }

        public string MenuText { get; private set; }
        public string EventTag { get; private set; }
        public ENVisibleIf[] VisibleIf { get; set; }
        public ENVisibleIfNot[] VisibleIfNot { get; set; }
        public ENEnabledIf[] EnabledIf { get; set; }
        public ENEnabledIfNot[] EnabledIfNot { get; set; }
    }
}
