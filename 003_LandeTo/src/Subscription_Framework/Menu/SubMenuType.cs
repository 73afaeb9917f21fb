using Interop.QBFC8;

namespace Subscription_Framework.Menu
{
    /// <summary>
    /// A submenu of items, shown under the application's name, with its own display
    /// conditions; the caller sets the four condition arrays.
    /// </summary>
    public class SubMenuType : IMenuBuilder
    {
        /// <summary>
        /// The items are fixed at construction and have no setter. The four condition arrays stay
        /// null until the caller sets them.
        /// </summary>
        private MenuItemType[] _menuItems;
        private ENVisibleIf[] _visibleIf;
        private ENVisibleIfNot[] _visibleIfNot;
        private ENEnabledIf[] _enabledIf;
        private ENEnabledIfNot[] _enabledIfNot;

        public SubMenuType(MenuItemType[] menuItems)
        {
            _menuItems = menuItems;
        }

        public MenuItemType[] MenuItems
        {
            get { return _menuItems; }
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
