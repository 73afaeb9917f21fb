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
        private string _menuText;
        private string _eventTag;
        private ENVisibleIf[] _visibleIf;
        private ENVisibleIfNot[] _visibleIfNot;
        private ENEnabledIf[] _enabledIf;
        private ENEnabledIfNot[] _enabledIfNot;

        public MenuItemType(string menuText, string eventTag)
        {
            _menuText = menuText;
            _eventTag = eventTag;
        }

        public string MenuText
        {
            get { return _menuText; }
        }

        public string EventTag
        {
            get { return _eventTag; }
        }

        public ENVisibleIf[] VisibleIf
        {
            get { return _visibleIf; }
            set { _visibleIf = value; }
        }

        public ENVisibleIfNot[] VisibleIfNot
        {
            get { return _visibleIfNot; }
            set { _visibleIfNot = value; }
        }

        public ENEnabledIf[] EnabledIf
        {
            get { return _enabledIf; }
            set { _enabledIf = value; }
        }

        public ENEnabledIfNot[] EnabledIfNot
        {
            get { return _enabledIfNot; }
            set { _enabledIfNot = value; }
        }
    }
}
