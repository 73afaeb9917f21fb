/*
 * Registers, lists and removes QuickBooks menu extensions for one subscriber GUID, sending every
 * request through the SessionManager. The constructor checks that the SDK version is at least 3.0
 * and that the GUID is set, then opens a pending subscription request set. addMenuItem queues one
 * add request per call into that pending set, subscribe sends the whole set and opens a fresh one,
 * and clearMenuSet throws queued items away. getMenuSubscriptionList and deleteMenuSubscriptions
 * build their own one-off requests. Failures are logged and rethrown, mostly as
 * MenuSubscriptionException.
 */
using System;
using System.Collections.Generic;
using Interop.QBFC8;
using Session_Framework;

namespace Subscription_Framework.Menu
{
    public class MenuSubscriptionManager {
        private Guid _classId;
        private string _progId;
        /// <summary>
        /// Fetched once at construction from SessionManager.getInstance; every request this class
        /// makes goes through it.
        /// </summary>
        private Session_Framework.SessionManager sessionMgr = Session_Framework.SessionManager.getInstance();
        /// <summary>
        /// Pending set that addMenuItem fills and subscribe sends; it stays null only until the
        /// constructor's clearMenuSet call succeeds.
        /// </summary>
        private ISubscriptionMsgSetRequest _menuSet = null;
        /// <summary>
        /// Subscriber ID, always sent in the braced "B" format; the constructor rejects Guid.Empty.
        /// </summary>
        private Guid _guid = Guid.Empty;

        /// <summary>
        /// Private, so no instance can exist without a subscriber ID.
        /// </summary>
        private MenuSubscriptionManager() {}

        /// <summary>
        /// Chains with a null ProgID, then stores the CLSID; addMenuItem uses the CLSID whenever it
        /// is not Guid.Empty.
        /// </summary>
        public MenuSubscriptionManager(Guid subscriberId, Guid classId)
            : this(subscriberId, null)
        {
            _classId = classId;
        }

        public MenuSubscriptionManager(Guid subscriberId, string progId)
        {
            _guid = subscriberId;
            _progId = progId;
            try
            {
                // Versions below 3.0 are rejected before the GUID is even checked.
                if (sessionMgr.QBsdkVersion < 3.0)
                {
                    Logger.getInstance().logError("MenuSubscriptionManager.MenuSubscriptionManager",
                        "Backend is too old to support subscriptions!");
                    throw new MenuSubscriptionException("Opps! Your backend does not support subscriptions!");
                }
                if (_guid == Guid.Empty)
                {
                    Logger.getInstance().logError("MenuSubscriptionManager.MenuSubscriptionManager",
                        "A GUID for the application was not provided and is mandatory");
                    throw new MenuSubscriptionException("Opps! No GUID for the application was found!");
                }
              
                // Opens the first pending set, so addMenuItem can append to it straight away.
                clearMenuSet();
            }catch(Exception e) {
                // Every failure, including the two exceptions thrown above, is logged as critical
                // and rethrown, so construction fails as a whole.
                Logger.getInstance().logCritical("MenuSubscriptionManager.MenuSubscriptionManager", e.Message);
                throw e;
            }
            
        }

        #region Public Methods
        /* Return a Response List */
        public IResponseList getMenuSubscriptionList()
        {

            // Builds a separate request rather than using _menuSet, so queued menu items are
            // neither sent nor cleared by this query.
            try
            {
                ISubscriptionMsgSetRequest request = sessionMgr.getSubscriptionMsgSetRequest();
                IUIExtensionSubscriptionQuery extensionQuery = request.AppendUIExtensionSubscriptionQueryRq();
                extensionQuery.SubscriberID.SetValue(_guid.ToString("B"));

                // doSubscriptionRequests returning true is treated as failure.
                if (sessionMgr.doSubscriptionRequests(ref request))
                    throw new MenuSubscriptionException("Error: Unable to retrieve the menu subscription list");

                // The responses are read back from the session after the request has run, not
                // taken from the call's return value.
                IResponseList responseList = sessionMgr.getSubscriptionResponseList();
                if (responseList == null)
                {
                    Logger.getInstance().logCritical("MenuSubscriptionManager.getMenuSubscriptionList",
                        "Unable to retrieve the menu subscription list (null)");
                    throw new MenuSubscriptionException("Error: Unable to retrieve the menu subscription list");
                }

                return responseList;
            }
            catch(Exception e) {
                Logger.getInstance().logCritical("MenuSubscriptionManager.getMenuSubscriptionList", e.Message);
                throw e;
            }
        }

        public void deleteMenuSubscriptions()
        {
            try
            {
                // Only the first response is checked; a non-zero status there makes the method
                // return quietly without deleting anything.
                IResponseList responseList = getMenuSubscriptionList();
                IResponse response = responseList.GetAt(0);
                if (response.StatusCode != 0)
                    return;

                ISubscriptionMsgSetRequest request = sessionMgr.getSubscriptionMsgSetRequest();
                ISubscriptionDel subscriptionDel = request.AppendSubscriptionDelRq();
                subscriptionDel.SubscriberID.SetValue(_guid.ToString("B"));
                // No single menu is named, only the subscriber and the UI extension type.
                subscriptionDel.SubscriptionType.SetValue(ENSubscriptionType.stUIExtension);

                if (sessionMgr.doSubscriptionRequests(ref request))
                    throw new MenuSubscriptionException("Error encountered while attempting to delete the Menu Subscriptions!");
            }
            catch(Exception e) {
                Logger.getInstance().logCritical("MenuSubscriptionManager.deleteMenuSubscriptions", e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Queues one UIExtensionSubscriptionAdd request into _menuSet without sending it, so
        /// subscribe must be called afterwards. It returns true or throws, and unlike the other
        /// public methods it does not log its errors as critical.
        /// </summary>
        public bool addMenuItem(ENAddToMenu menuName, IMenuBuilder menu)
        {

            if (menu == null)
            {
                Logger.getInstance().logError("MenuSubscriptionManager.addMenuItem",
                    "You must supply some form of menu object!");
                throw new MenuSubscriptionException("Error: You must supply some form of menu object!");
            }

            IUIExtensionSubscriptionAdd extensionAdd = _menuSet.AppendUIExtensionSubscriptionAddRq();
            extensionAdd.SubscriberID.SetValue(_guid.ToString("B"));

            // Application name
            extensionAdd.COMCallbackInfo.AppName.SetValue(sessionMgr.AppName);

            // The name of the class for the COM callback
            // get the class name or prog name
            if (_classId != Guid.Empty)
                extensionAdd.COMCallbackInfo.ORProgCLSID.CLSID.SetValue(_classId.ToString("B"));
            else if (_progId != null)
                extensionAdd.COMCallbackInfo.ORProgCLSID.ProgID.SetValue(_progId);
            else
            {
                // Reached when no CLSID was stored and the ProgID is null, e.g. the Guid
                // constructor given Guid.Empty as class ID.
                Logger.getInstance().logError("MenuSubscriptionManager.addMenuItem",
                    "Either the COM classID or COM progID must be provided!");
                throw new MenuSubscriptionException("Error: Either the COM classID or COM progID must be provided!");
            }

            // Menu
            extensionAdd.MenuExtensionSubscription.AddToMenu.SetValue(menuName);

            // create the menu list
            // need to know which type of menu
            if (menu is MenuItemType)
            {
                // A single item carries its text, event tag and four condition lists; each
                // condition array must be non-null, though it may be empty.
                MenuItemType imenu = (MenuItemType)menu;

                extensionAdd.MenuExtensionSubscription.ORMenuSubmenu.MenuItem.MenuText.SetValue(imenu.MenuText);
                extensionAdd.MenuExtensionSubscription.ORMenuSubmenu.MenuItem.EventTag.SetValue(imenu.EventTag);
                for(int i = 0; i < imenu.VisibleIf.Length; i++)
                    extensionAdd.MenuExtensionSubscription.ORMenuSubmenu.MenuItem.DisplayCondition.VisibleIfList.Add(imenu.VisibleIf[i]);
                for (int i = 0; i< imenu.VisibleIfNot.Length; i++)
                    extensionAdd.MenuExtensionSubscription.ORMenuSubmenu.MenuItem.DisplayCondition.VisibleIfNotList.Add(imenu.VisibleIfNot[i]);
                for (int i = 0; i < imenu.EnabledIf.Length; i++)
                    extensionAdd.MenuExtensionSubscription.ORMenuSubmenu.MenuItem.DisplayCondition.EnabledIfList.Add(imenu.EnabledIf[i]);
                for (int i = 0; i < imenu.EnabledIfNot.Length; i++)
                    extensionAdd.MenuExtensionSubscription.ORMenuSubmenu.MenuItem.DisplayCondition.EnabledIfNotList.Add(imenu.EnabledIfNot[i]);
            }
            else
            {
                // Any other IMenuBuilder is cast to SubMenuType, so a builder of a third type
                // throws InvalidCastException here.
                SubMenuType submenu = (SubMenuType)menu;
                for(int i = 0; i < submenu.VisibleIf.Length; i++)
                    extensionAdd.MenuExtensionSubscription.ORMenuSubmenu.Submenu.DisplayCondition.VisibleIfList.Add(submenu.VisibleIf[i]);
                for (int i = 0; i < submenu.VisibleIfNot.Length; i++)
                    extensionAdd.MenuExtensionSubscription.ORMenuSubmenu.Submenu.DisplayCondition.VisibleIfNotList.Add(submenu.VisibleIfNot[i]);
                for (int i = 0; i < submenu.EnabledIf.Length; i++)
                    extensionAdd.MenuExtensionSubscription.ORMenuSubmenu.Submenu.DisplayCondition.EnabledIfList.Add(submenu.EnabledIf[i]);
                for (int i = 0; i < submenu.EnabledIfNot.Length; i++)
                    extensionAdd.MenuExtensionSubscription.ORMenuSubmenu.Submenu.DisplayCondition.EnabledIfNotList.Add(submenu.EnabledIfNot[i]);
                for (int i = 0; i < submenu.MenuItems.Length; i++)
                {
                    // Each child item becomes its own entry in the submenu's item list, in array
                    // order, with its own text, tag and conditions.
                    IMenuItem iMenuItem = extensionAdd.MenuExtensionSubscription.ORMenuSubmenu.Submenu.MenuItemList.Append();
                    iMenuItem.MenuText.SetValue(submenu.MenuItems[i].MenuText);
                    iMenuItem.EventTag.SetValue(submenu.MenuItems[i].EventTag);
                    for (int j = 0; j < submenu.MenuItems[i].VisibleIf.Length; j++)
                        iMenuItem.DisplayCondition.VisibleIfList.Add(submenu.MenuItems[i].VisibleIf[j]);
                    for (int j = 0; j < submenu.MenuItems[i].VisibleIfNot.Length; j++)
                        iMenuItem.DisplayCondition.VisibleIfNotList.Add(submenu.MenuItems[i].VisibleIfNot[j]);
                    for (int j = 0; j < submenu.MenuItems[i].EnabledIf.Length; j++)  
                        iMenuItem.DisplayCondition.EnabledIfList.Add(submenu.MenuItems[i].EnabledIf[j]);
                    for (int j = 0; j < submenu.MenuItems[i].EnabledIfNot.Length; j++) 
                        iMenuItem.DisplayCondition.EnabledIfNotList.Add(submenu.MenuItems[i].EnabledIfNot[j]);
                }
            }

            return true;
        }

        /// <summary>
        /// Sends in one batch every add request queued since the constructor or the last
        /// clearMenuSet or subscribe call.
        /// </summary>
        public void subscribe()
        {
            try
            {

                if (_menuSet == null)
                {
                    Logger.getInstance().logCritical("MenuSubscriptionManager.subscribe",
                        "You must setup menus before attempting to subscribe!");
                    throw new MenuSubscriptionException("Error: you must setup menus before attempting to subscribe!");
                }
                // Passed by ref, so the session manager may replace the set this field holds.
                if (sessionMgr.doSubscriptionRequests(ref _menuSet))
                    throw new MenuSubscriptionException("Error encountered while attempting to perform Menu Subscription!");

                // Reached only on success, so after a failure the queued items stay in _menuSet
                // and a later subscribe sends them again.
                clearMenuSet();
            }
            catch(Exception e) {
                Logger.getInstance().logCritical("MenuSubscriptionManager.subscribe", e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Replaces the pending set with a new one from the session, dropping anything addMenuItem
        /// queued; callers can use it to reset without subscribing.
        /// </summary>
        public void clearMenuSet()
        {
            try
            {
                _menuSet = sessionMgr.getSubscriptionMsgSetRequest();
            }
            catch(Exception e) {
                Logger.getInstance().logCritical("MenuSubscriptionManager.clearMenuSet", e.Message);
                throw e;
            }
        }
    #endregion

   }
}
