// Part of the QuickBooks stand-in: plays the user in QuickBooks on the open company file (QB_COMPANY_FILE).
//   QBPlay menu "<menu text or event tag>" [<TxnType> <TxnID or RefNumber>]
//       clicks a subscribed menu item, with a transaction window of that type open, and delivers the
//       UIExtensionEvent to the subscriber's callback class.
//   QBPlay add-item <ItemType> "<Name>" [<Price>]
//       adds an item (ItemType: Inventory, InventoryAssembly, NonInventory, Service, OtherCharge, Discount)
//       and delivers the DataEvent (ListEvent, Add) to its data-event subscribers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Xml;
using Interop.QBXMLRP2;

namespace QBPlay
{
    static class Program
    {
        static int Main(string[] args)
        {
            try
            {
                XmlDocument company = null;
                QBEngine.Update(c => { company = c; return false; });
                switch (args.Length > 0 ? args[0].ToLowerInvariant() : "")
                {
                    case "menu" when args.Length == 2 || args.Length == 4: return Menu(company, args[1], args.Length == 4 ? args[2] : null, args.Length == 4 ? args[3] : null);
                    case "add-item" when args.Length == 3 || args.Length == 4: return AddItem(company, args[1], args[2], args.Length == 4 ? args[3] : "0");
                }
                Console.Error.WriteLine("usage: QBPlay menu \"<menu text>\" [<TxnType> <TxnID or RefNumber>] | add-item <ItemType> \"<Name>\" [<Price>]");
                return 2;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        static int Menu(XmlDocument company, string menu, string txnType, string txn)
        {
            XmlElement item = company.SelectNodes("/*/UIExtensionSubscriptionRet//MenuItem").Cast<XmlElement>()
                .FirstOrDefault(m => QBEngine.Text(m, "MenuText").Replace("&", "") == menu.Replace("&", "") || QBEngine.Text(m, "EventTag") == menu);
            if (item == null) throw new Exception("No subscribed menu item \"" + menu + "\".");
            XmlElement subscription = (XmlElement)item.SelectSingleNode("ancestor::UIExtensionSubscriptionRet");
            string window = "";
            if (txnType != null)
            {
                XmlElement open = company.SelectNodes("/*/" + txnType + "Ret").Cast<XmlElement>()
                    .FirstOrDefault(t => QBEngine.Text(t, "TxnID") == txn || QBEngine.Text(t, "RefNumber") == txn);
                if (open == null) throw new Exception("No " + txnType + " \"" + txn + "\" in the company file.");
                window = "<CurrentWindow><TxnType>" + txnType + "</TxnType><TxnID>" + QBEngine.Text(open, "TxnID") + "</TxnID></CurrentWindow>";
            }
            string body = "<UIExtensionEvent><SubscriberID/>" + Common(company) + "<EventTag>" + Escape(QBEngine.Text(item, "EventTag")) + "</EventTag>" + window + "</UIExtensionEvent>";
            return Send(company, new[] { subscription }, body, true);
        }

        static int AddItem(XmlDocument company, string type, string name, string price)
        {
            string kind = type.StartsWith("Item") ? type : "Item" + type;
            double p = double.Parse(price, CultureInfo.InvariantCulture);
            string money = p.ToString("0.00", CultureInfo.InvariantCulture), n = "<Name>" + Escape(name) + "</Name>";
            string fields = kind == "ItemInventory" || kind == "ItemInventoryAssembly" ? n + "<SalesDesc>" + Escape(name) + "</SalesDesc><SalesPrice>" + money + "</SalesPrice><PurchaseCost>0.00</PurchaseCost>"
                : kind == "ItemNonInventory" || kind == "ItemService" || kind == "ItemOtherCharge" ? n + "<SalesOrPurchase><Desc>" + Escape(name) + "</Desc><Price>" + money + "</Price></SalesOrPurchase>"
                : kind == "ItemDiscount" ? n + "<ItemDesc>" + Escape(name) + "</ItemDesc><DiscountRate>" + money + "</DiscountRate>"
                : null;
            if (fields == null) throw new Exception("Unknown item type " + type + ".");
            XmlDocument rs = new XmlDocument();
            rs.LoadXml(QBEngine.Process("<?xml version=\"1.0\"?><?qbxml version=\"7.0\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><" + kind + "AddRq><" + kind + "Add>" + fields + "</" + kind + "Add></" + kind + "AddRq></QBXMLMsgsRq></QBXML>"));
            XmlElement answer = (XmlElement)rs.SelectSingleNode("//" + kind + "AddRs");
            if (answer.GetAttribute("statusCode") != "0") throw new Exception(answer.GetAttribute("statusMessage"));
            string listId = QBEngine.Text(answer, kind + "Ret/ListID");
            Console.WriteLine("Added " + kind + " \"" + name + "\" with ListID " + listId + ".");
            string listType = kind;
            var subscribers = company.SelectNodes("/*/DataEventSubscriptionRet").Cast<XmlElement>().Where(s => s.SelectNodes("ListEventSubscription").Cast<XmlElement>().Any(l =>
                l.SelectNodes("ListEventType").Cast<XmlNode>().Any(t => t.InnerText.Trim() == listType) &&
                (l.SelectSingleNode("ListEventOperation") == null || l.SelectNodes("ListEventOperation").Cast<XmlNode>().Any(o => o.InnerText.Trim() == "Add")))).ToList();
            string body = "<DataEvent><SubscriberID/>" + Common(company) + "<ListEvent><ListEventType>" + listType + "</ListEventType><ListEventOperation>Add</ListEventOperation><ListID>" + listId + "</ListID></ListEvent></DataEvent>";
            return Send(company, subscribers, body, false);
        }

        // CompanyFilePath, HostInfo and EventTime, as every event carries them after its SubscriberID.
        static string Common(XmlDocument company)
        {
            XmlElement host = (XmlElement)company.SelectSingleNode("/*/HostRet");
            return "<CompanyFilePath>" + Escape(QBEngine.CompanyFile()) + "</CompanyFilePath><HostInfo>" + Tag("ProductName", host) + Tag("MajorVersion", host) + Tag("MinorVersion", host) + Tag("Country", host)
                + "</HostInfo><EventTime>" + DateTimeOffset.Now.ToString("yyyy-MM-dd'T'HH:mm:sszzz", CultureInfo.InvariantCulture) + "</EventTime>";
        }

        static int Send(XmlDocument company, IList<XmlElement> subscriptions, string body, bool mayStart)
        {
            if (subscriptions.Count == 0) { Console.WriteLine("No subscriber for this event."); return 1; }
            string version = company.SelectNodes("/*/HostRet/SupportedQBXMLVersion").Cast<XmlNode>().Last().InnerText.Trim();
            int failed = 0;
            foreach (XmlElement s in subscriptions)
            {
                string xml = "<?xml version=\"1.0\"?>\n<?qbxml version=\"" + version + "\"?>\n<QBXML><QBXMLEvents>" + body.Replace("<SubscriberID/>", Tag("SubscriberID", s)) + "</QBXMLEvents></QBXML>";
                string result = QBEvents.Deliver(QBEngine.Text(s, "COMCallbackInfo/CLSID"), QBEngine.Text(s, "COMCallbackInfo/ProgID"), xml, mayStart);
                Console.WriteLine(QBEngine.Text(s, "COMCallbackInfo/AppName") + ": " + result);
                Console.WriteLine(xml);
                if (!result.StartsWith("delivered")) failed++;
            }
            return failed == 0 ? 0 : 1;
        }

        static string Tag(string name, XmlElement from)
        {
            return "<" + name + ">" + Escape(QBEngine.Text(from, name)) + "</" + name + ">";
        }

        static string Escape(string s)
        {
            return SecurityElement.Escape(s);
        }
    }
}
