using Interop.QBFC8;

namespace Subscription_Framework.Menu
{
    /// <summary>
    /// A submenu of items, shown under the application's name, with its own display
    /// conditions; the caller sets the four condition arrays.
    /// </summary>
    public class SubMenuType : IMenuBuilder
    {
        public SubMenuType(MenuItemType[] menuItems)
        {
            MenuItems = menuItems;
        }

        public MenuItemType[] MenuItems { get; private set; }
        public ENVisibleIf[] VisibleIf { get; set; }
        public ENVisibleIfNot[] VisibleIfNot { get; set; }
        public ENEnabledIf[] EnabledIf { get; set; }
        public ENEnabledIfNot[] EnabledIfNot { get; set; }
    }
}
