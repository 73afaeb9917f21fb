namespace Subscription_Framework.Menu
{
    /// <summary>
    /// What MenuSubscriptionManager.addMenuItem adds to a QuickBooks menu: one item (MenuItemType)
    /// or a submenu of items (SubMenuType).
    /// </summary>
    public interface IMenuBuilder
    {
    }
}
