using System;
using System.Windows.Forms;
using COMEventHandler;
using Session_Framework;

namespace ZenteTro
{
    /// <summary>
    /// Receives the QuickBooks events of the running program: a chosen menu item runs the matching
    /// QBMenuBuilder item, and an item added to a QuickBooks list is handed to the form waiting for it.
    /// It also holds the Midi database ID of the open company file.
    /// </summary>
    internal class GlobalQBEventHandler
    {
        private static GlobalQBEventHandler singletonInstance;
        private readonly QBMenuBuilder menu = new QBMenuBuilder();
        private string companyFileMidiID;
        private QBExtensionEventArgs currentMenuEvent;

        public static GlobalQBEventHandler SingletonInstance
        {
            get
            {
                if (singletonInstance == null)
                    singletonInstance = new GlobalQBEventHandler();
                return singletonInstance;
            }
        }

        private GlobalQBEventHandler()
        {
            companyFileMidiID = string.Empty;
        }

        /// <summary>
        /// CompanyID of the company file in the Midi database (empty until ConnectToMidi finds it), found
        /// again for the company of each menu event.
        /// </summary>
        public string CompanyFileMidiID
        {
            get { return companyFileMidiID; }
            internal set { companyFileMidiID = value; }
        }

        /// <summary>
        /// The menu event being handled: the menu actions read the open window from it.
        /// </summary>
        public QBExtensionEventArgs CurrentMenuEvent
        {
            get { return currentMenuEvent; }
        }

        public void HandleMenuEvents(object sender, QBExtensionEventArgs e)
        {
            Logger.getInstance().logInfo("GlobalQBEventHandler.HandleMenuEvents", "Menu event " + e.EventTag);
            foreach (ToolStripItem item in menu.WelteviaOfficeMenu.DropDownItems)
            {
                if (Math.Abs(item.Text.GetHashCode()).ToString() == e.EventTag)
                {
                    currentMenuEvent = e;
                    Program.ConnectToMidi(e.CompanyFilePath ?? "");
                    item.PerformClick();
                }
            }
        }

        public void HandleDataEvents(object sender, QBDataEventArgs e)
        {
            Logger.getInstance().logInfo("GlobalQBEventHandler.HandleDataEvents", "List event " + e.ListID);
            foreach (Form form in Application.OpenForms)
            {
                if (form is LandeTo.WaitingForUserItemEntryForm)
                    ((LandeTo.WaitingForUserItemEntryForm)form).ItemEntered(e.ListEventType, e.ListID);
            }
        }
    }
}
