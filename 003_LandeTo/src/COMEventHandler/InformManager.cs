using System;
using System.Xml;
using Session_Framework;

namespace COMEventHandler
{
    public delegate void QBExtensionEventHandler(object sender, QBExtensionEventArgs e);
    public delegate void QBDataEventHandler(object sender, QBDataEventArgs e);

    /// <summary>
    /// Reads the qbXML event messages QuickBooks sends (QBXMLEvents) and hands each to the handlers
    /// of its kind: a chosen menu item (UIExtensionEvent) or a list change (DataEvent).
    /// </summary>
    internal static class InformManager
    {
        private static QBExtensionEventHandler uiExtensionEvents;
        private static QBDataEventHandler dataEvents;

        public static void SubscribeToQBUIExtensionEvents(QBExtensionEventHandler handler)
        {
            uiExtensionEvents += handler;
        }

        public static void SubscribeToQBDataEvents(QBDataEventHandler handler)
        {
            dataEvents += handler;
        }

        /// <summary>
        /// Bad XML is logged and rethrown as EventArgumentException before any handler runs. Each
        /// kind is checked on its own, so a message holding both fires the UI handlers first, then
        /// the data handlers, each with a null sender.
        /// </summary>
        public static void inform(string eventXML)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(eventXML);
            }
            catch (XmlException ex)
            {
                Logger.getInstance().logError("InformManager.inform", ex.Message);
                throw new EventArgumentException("The QuickBooks event could not be read", ex);
            }

            XmlNode uiEvent = doc.SelectSingleNode("/QBXML/QBXMLEvents/UIExtensionEvent");
            // With no subscriber the event is dropped silently.
            if (uiEvent != null && uiExtensionEvents != null)
                uiExtensionEvents(null, new QBExtensionEventArgs(uiEvent));

            XmlNode dataEvent = doc.SelectSingleNode("/QBXML/QBXMLEvents/DataEvent");
            if (dataEvent != null && dataEvents != null)
                dataEvents(null, new QBDataEventArgs(dataEvent));
        }

        /// <summary>
        /// Returns null when the node is null or the path matches nothing, so a missing element
        /// differs from empty text.
        /// </summary>
        internal static string Text(XmlNode node, string path)
        {
            XmlNode found = node == null ? null : node.SelectSingleNode(path);
            return found == null ? null : found.InnerText;
        }
    }

    /// <summary>
    /// A menu item chosen in QuickBooks: its event tag and the window that was open. Asking for the
    /// transaction of a window that is not one throws.
    /// </summary>
    public class QBExtensionEventArgs : EventArgs
    {
        private readonly string eventTag;
        private readonly string companyFilePath;
        private readonly XmlNode currentWindow;

        public QBExtensionEventArgs(XmlNode uiEvent)
        {
            eventTag = InformManager.Text(uiEvent, "EventTag");
            companyFilePath = InformManager.Text(uiEvent, "CompanyFilePath");
            currentWindow = uiEvent.SelectSingleNode("CurrentWindow");
        }

        public string EventTag
        {
            get { return eventTag; }
        }

        public string CompanyFilePath
        {
            get { return companyFilePath; }
        }

        public string TxnType
        {
            get { return WindowValue("TxnType"); }
        }

        public string TxnID
        {
            get { return WindowValue("TxnID"); }
        }

        private string WindowValue(string name)
        {
            if (currentWindow == null)
                throw new NoCurrentWindowException();
            // The ".//" prefix matches the first element of that name at any depth under
            // CurrentWindow.
            string value = InformManager.Text(currentWindow, ".//" + name);
            // A window that lacks the element counts as a non-transaction window.
            if (value == null)
                throw new NotTransactionTypeException();
            return value;
        }
    }

    /// <summary>
    /// A change to a QuickBooks list (ListEvent): which list and the ListID. Asking
    /// these of a transaction event throws NotListTypeException.
    /// </summary>
    public class QBDataEventArgs : EventArgs
    {
        private readonly XmlNode listEvent;

        public QBDataEventArgs(XmlNode dataEvent)
        {
            // Null when the data event holds no ListEvent; the getters treat that as not a list
            // event.
            listEvent = dataEvent.SelectSingleNode(".//ListEvent");
        }

        public Interop.QBFC8.ENListEventType ListEventType
        {
            get
            {
                if (listEvent == null)
                    throw new NotListTypeException();
                try
                {
                    // Enum names carry a "let" prefix, so element text X parses as letX. A missing
                    // element leaves just "let" and fails like any other unknown name.
                    return (Interop.QBFC8.ENListEventType)Enum.Parse(typeof(Interop.QBFC8.ENListEventType), "let" + InformManager.Text(listEvent, "ListEventType"));
                }
                catch (ArgumentException ex)
                {
                    throw new EventArgumentException("Unknown ListEventType", ex);
                }
            }
        }

        public string ListID
        {
            get
            {
                if (listEvent == null)
                    throw new NotListTypeException();
                // Null when ListID is absent; this getter does not throw for that.
                return InformManager.Text(listEvent, "ListID");
            }
        }
    }
}
