// Stand-in for QuickBooks itself: carries out qbXML request message sets on the open company file.
// The company file is one XML file (setting QB_COMPANY_FILE) whose root holds the stored ...Ret
// elements of every list and transaction, the data extension definitions and the event subscriptions.
// Queries return the stored Rets that match the request's filters; adds store a new Ret with new ids,
// EditSequence and times; mods change one after checking its EditSequence. The rules are generic
// (an XxxAdd becomes an XxxRet, XxxLineAdd an XxxLineRet) with the few QuickBooks rules the callers meet.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;

namespace Interop.QBXMLRP2
{
    public static class QBEngine
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly string[] ItemKinds = { "ItemService", "ItemNonInventory", "ItemOtherCharge", "ItemInventory", "ItemInventoryAssembly",
            "ItemSubtotal", "ItemDiscount", "ItemPayment", "ItemSalesTax", "ItemGroup" };
        static readonly string[] TxnKinds = { "Invoice", "SalesReceipt", "SalesOrder", "PurchaseOrder", "Bill", "Estimate", "ItemReceipt",
            "InventoryAdjustment", "ReceivePayment" };
        // Transactions QuickBooks numbers itself when the request gives no RefNumber.
        static readonly string[] NumberedKinds = { "Invoice", "SalesReceipt" };

        class QBError : Exception
        {
            public readonly int Code;
            public QBError(int code, string message) : base(message) { Code = code; }
        }

        // The open company file: the qbXML file named by the QB_COMPANY_FILE setting.
        public static string CompanyFile()
        {
            string file = Environment.GetEnvironmentVariable("QB_COMPANY_FILE");
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
                throw new COMException("Could not start QuickBooks: no company file is open (set QB_COMPANY_FILE).", unchecked((int)0x80040408));
            return Path.GetFullPath(file);
        }

        // Carries out one qbXML request message set and returns the response message set.
        public static string Process(string request)
        {
            XmlDocument rq = new XmlDocument();
            try { rq.LoadXml(request); }
            catch (XmlException e) { throw ParseError(e.Message); }
            XmlElement msgs = rq.DocumentElement == null ? null : rq.DocumentElement.SelectSingleNode("QBXMLMsgsRq|QBXMLSubscriptionMsgsRq") as XmlElement;
            // The request is not checked against the qbXML schema, so unknown or out-of-order
            // elements pass here, while QuickBooks rejects them with a parse error.
            if (rq.DocumentElement.Name != "QBXML" || msgs == null) throw ParseError("no QBXMLMsgsRq or QBXMLSubscriptionMsgsRq");

            XmlDocument rs = new XmlDocument();
            rs.AppendChild(rs.CreateXmlDeclaration("1.0", null, null));
            XmlElement rsMsgs = (XmlElement)rs.AppendChild(rs.CreateElement("QBXML")).AppendChild(rs.CreateElement(msgs.Name.Substring(0, msgs.Name.Length - 1) + "s"));
            Update(company =>
            {
                string before = company.OuterXml;
                var macros = new Dictionary<string, string>();
                foreach (XmlElement r in msgs.ChildNodes.OfType<XmlElement>())
                {
                    XmlElement answer = rs.CreateElement(r.Name.EndsWith("Rq") ? r.Name.Substring(0, r.Name.Length - 2) + "Rs" : r.Name + "Rs");
                    if (r.HasAttribute("requestID")) answer.SetAttribute("requestID", r.GetAttribute("requestID"));
                    int code = 0; string message = "Status OK";
                    try
                    {
                        foreach (XmlElement m in r.SelectNodes(".//*[@useMacro]"))
                            if (macros.ContainsKey(m.GetAttribute("useMacro"))) m.InnerText = macros[m.GetAttribute("useMacro")];
                        XmlNodeList rets = Handle(company, r, macros, ref code, ref message);
                        foreach (XmlNode n in rets) answer.AppendChild(rs.ImportNode(n, true));
                    }
                    catch (QBError e) { code = e.Code; message = e.Message; }
                    answer.SetAttribute("statusCode", code.ToString(Inv));
                    answer.SetAttribute("statusSeverity", code == 0 || code < 500 ? "Info" : code < 1000 ? "Warn" : "Error");
                    answer.SetAttribute("statusMessage", message);
                    rsMsgs.AppendChild(answer);
                    if (code >= 1000 && msgs.GetAttribute("onError") != "continueOnError") break;
                }
                return company.OuterXml != before;
            });
            return rs.OuterXml;
        }

        static COMException ParseError(string detail)
        {
            return new COMException("QuickBooks found an error when parsing the provided XML text stream: " + detail, unchecked((int)0x80040400));
        }

        // Loads the company file under a lock shared by every process, runs work on it and saves it
        // when work returns true.
        public static void Update(Func<XmlDocument, bool> work)
        {
            string file = CompanyFile(), lockFile = file + ".lock";
            FileStream held = null;
            for (int i = 0; held == null; i++)
            {
                try { held = new FileStream(lockFile, FileMode.CreateNew); }
                catch (IOException)
                {
                    if (File.Exists(lockFile) && DateTime.UtcNow - File.GetLastWriteTimeUtc(lockFile) > TimeSpan.FromSeconds(30)) File.Delete(lockFile);
                    if (i > 1500) throw new COMException("QuickBooks is busy: the company file stays locked.", unchecked((int)0x80040401));
                    Thread.Sleep(20);
                }
            }
            try
            {
                XmlDocument company = new XmlDocument();
                company.Load(file);
                if (work(company))
                {
                    company.Save(file + ".new");
                    // Replaced at once, so a reader never finds the file half written.
                    File.Replace(file + ".new", file, null);
                }
            }
            finally { held.Close(); File.Delete(lockFile); }
        }

        static XmlNodeList Handle(XmlDocument company, XmlElement r, Dictionary<string, string> macros, ref int code, ref string message)
        {
            string op = r.Name.EndsWith("Rq") ? r.Name.Substring(0, r.Name.Length - 2) : r.Name;
            XmlElement body = r[op] ?? r;
            XmlElement ret;
            switch (op)
            {
                case "SubscriptionDel":
                    string type = Text(body, "SubscriptionType") == "UI" ? "UIEvent" : Text(body, "SubscriptionType") == "Data" ? "DataEvent" : Text(body, "SubscriptionType");
                    var gone = Rets(company, type + "Subscription").Where(s => Text(s, "SubscriberID") == Text(body, "SubscriberID")).ToList();
                    if (gone.Count == 0) throw new QBError(3120, "Object \"" + Text(body, "SubscriberID") + "\" specified in the request cannot be found.");
                    gone.ForEach(s => company.DocumentElement.RemoveChild(s));
                    return Empty(company);
                case "UIExtensionSubscriptionAdd":
                case "UIEventSubscriptionAdd":
                case "DataEventSubscriptionAdd":
                    string kind = op.Substring(0, op.Length - 3);
                    if (Rets(company, kind).Any(s => Text(s, "SubscriberID") == Text(body, "SubscriberID")))
                        throw new QBError(3100, "A " + kind + " for subscriber \"" + Text(body, "SubscriberID") + "\" already exists.");
                    company.DocumentElement.AppendChild(Copy(company, body, kind + "Ret"));
                    return Empty(company);
                case "ListDisplayAdd":
                    // QuickBooks opens its new-list-entry window; the stand-in records that it did.
                    XmlElement window = company.CreateElement("ListDisplay");
                    window.SetAttribute("ListDisplayAddType", Text(body, "ListDisplayAddType"));
                    company.DocumentElement.AppendChild(window);
                    return Empty(company);
                case "DataExtDefAdd":
                    Require(body, op, "DataExtType");
                    if (Rets(company, "DataExtDef").Any(d => SameField(d, body)))
                        throw new QBError(3100, "The name \"" + Text(body, "DataExtName") + "\" of the list element is already in use.");
                    return One(company.DocumentElement.AppendChild(Copy(company, body, "DataExtDefRet")));
                case "DataExtMod":
                    return One(SetDataExt(company, body));
            }
            if (op.EndsWith("Query"))
                return Query(company, r, op.Substring(0, op.Length - 5), ref code, ref message);
            if (op.EndsWith("Add"))
            {
                ret = Add(company, body, op.Substring(0, op.Length - 3));
                string macro = body.GetAttribute("defMacro");
                if (macro != "") macros[macro] = Text(ret, "TxnID");
                return One(ret);
            }
            if (op.EndsWith("Mod"))
                return One(Mod(company, body, op.Substring(0, op.Length - 3)));
            throw new QBError(1030, "This request is not supported by this implementation.");
        }

        // ---- queries ----

        static XmlNodeList Query(XmlDocument company, XmlElement r, string kind, ref int code, ref string message)
        {
            XmlDocument result = new XmlDocument();
            XmlElement list = result.CreateElement("Rets");
            var wanted = r.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "ListID" || e.Name == "TxnID").ToList();
            bool activeOnly = wanted.Count == 0 && Text(r, "ActiveStatus") != "All";
            string from = Text(r, ".//FromModifiedDate"), to = Text(r, ".//ToModifiedDate");
            if (from != "" && to != "" && DateTimeOffset.Parse(from, Inv) > DateTimeOffset.Parse(to, Inv))
                throw new QBError(3030, "Invalid date range: From date is greater than To date.");
            bool lines = Text(r, "IncludeLineItems") == "true";
            var owners = r.SelectNodes("OwnerID").Cast<XmlNode>().Select(n => n.InnerText.Trim()).ToList();
            // MaxReturned and iterators are not read, so every matching Ret is returned at once;
            // QuickBooks returns at most MaxReturned and pages the rest through an iterator.
            foreach (XmlElement ret in Rets(company, kind))
            {
                if (r["SubscriberID"] != null && Text(ret, "SubscriberID") != Text(r, "SubscriberID")) continue;
                if (wanted.Count > 0 && !wanted.Any(w => Key(ret, w.Name).Equals(w.InnerText.Trim(), StringComparison.OrdinalIgnoreCase))) continue;
                if (activeOnly && ret["IsActive"] != null && Text(ret, "IsActive") != "true") continue;
                if ((from != "" || to != "") && !InRange(Text(ret, "TimeModified"), from, to)) continue;
                XmlElement copy = (XmlElement)list.AppendChild(result.ImportNode(ret, true));
                foreach (XmlElement c in copy.ChildNodes.OfType<XmlElement>().ToList())
                    if ((!lines && IsLine(c, "Ret")) || (c.Name == "DataExtRet" && !owners.Contains(Text(c, "OwnerID"))))
                        copy.RemoveChild(c);
            }
            var missing = wanted.Where(w => !Rets(company, kind).Any(ret => Key(ret, w.Name).Equals(w.InnerText.Trim(), StringComparison.OrdinalIgnoreCase))).ToList();
            if (missing.Count > 0) { code = 500; message = "The query request has not been fully completed. There was a required element (\"" + missing[0].InnerText + "\") that could not be found in QuickBooks."; }
            else if (list.ChildNodes.Count == 0) { code = 1; message = "A query request did not find a matching object in QuickBooks"; }
            return list.ChildNodes;
        }

        static bool InRange(string modified, string from, string to)
        {
            if (modified == "") return true;
            DateTimeOffset when = DateTimeOffset.Parse(modified, Inv);
            if (from != "" && when < DateTimeOffset.Parse(from, Inv)) return false;
            if (to != "" && when >= DateTimeOffset.Parse(to, Inv).AddDays(1)) return false;
            return true;
        }

        // ---- adds and mods ----

        static XmlElement Add(XmlDocument company, XmlElement add, string kind)
        {
            bool txn = TxnKinds.Contains(kind);
            XmlElement ret = Copy(company, add, kind + "Ret");
            ret.RemoveAttribute("defMacro");
            foreach (XmlElement e in ret.SelectNodes("LinkToTxnID")) ret.RemoveChild(e);
            string[] head = { txn ? "TxnID" : "ListID", "TimeCreated", "TimeModified", "EditSequence" };
            string[] values = { NewID(company), Now(), Now(), Seconds(0) };
            for (int i = head.Length - 1; i >= 0; i--) ret.PrependChild(Element(company, head[i], values[i]));
            if (!txn)
            {
                if (ret["Name"] == null) throw new QBError(3180, "There was an error when saving a " + kind + ". QuickBooks error message: a name is required.");
                string full = Text(ret, "Name");
                if (Rets(company, Family(kind)).Any(o => Text(o, "FullName").Equals(full, StringComparison.OrdinalIgnoreCase)))
                    throw new QBError(3100, "The name \"" + full + "\" of the list element is already in use.");
                Insert(ret, "FullName", full, "Name");
                Insert(ret, "IsActive", "true", "FullName");
            }
            else
            {
                if (kind == "InventoryAdjustment" || kind == "Invoice" || kind == "ReceivePayment" || kind == "ItemReceipt")
                    Require(ret, kind, kind == "InventoryAdjustment" ? "AccountRef" : kind == "ItemReceipt" ? "VendorRef" : "CustomerRef");
                if (ret["TxnDate"] == null) Insert(ret, "TxnDate", DateTime.Today.ToString("yyyy-MM-dd"), "EditSequence");
                if (ret["RefNumber"] == null && NumberedKinds.Contains(kind))
                    Insert(ret, "RefNumber", (Rets(company, kind).Select(o => { int n; return int.TryParse(Text(o, "RefNumber"), out n) ? n : 0; }).DefaultIfEmpty(0).Max() + 1).ToString(Inv), "TxnDate");
                if (kind == "Invoice" && ret["ARAccountRef"] == null)
                {
                    XmlElement ar = Rets(company, "Account").FirstOrDefault(a => Text(a, "AccountType") == "AccountsReceivable");
                    if (ar != null) Insert(ret, "ARAccountRef", null, "CustomerRef").AppendChild(Element(company, "FullName", Text(ar, "FullName")));
                }
                foreach (XmlElement line in Lines(ret)) line.PrependChild(Element(company, "TxnLineID", NewID(company)));
            }
            ResolveAll(company, ret, kind);
            if (txn && kind != "InventoryAdjustment" && kind != "ReceivePayment") Compute(company, ret, kind, ret.ChildNodes.OfType<XmlElement>());
            if (kind == "InventoryAdjustment") AdjustInventory(company, ret);
            if (kind == "ReceivePayment") ApplyPayment(company, ret);
            company.DocumentElement.AppendChild(ret);
            return ret;
        }

        static XmlElement Mod(XmlDocument company, XmlElement mod, string kind)
        {
            string idName = TxnKinds.Contains(kind) ? "TxnID" : "ListID";
            XmlElement ret = Rets(company, kind).FirstOrDefault(o => Text(o, idName) == Text(mod, idName));
            if (ret == null) throw new QBError(3000, "The given object ID \"" + Text(mod, idName) + "\" in the field \"" + idName + "\" is invalid.");
            if (Text(ret, "EditSequence") != Text(mod, "EditSequence"))
                throw new QBError(3200, "The provided edit sequence \"" + Text(mod, "EditSequence") + "\" is out-of-date.");
            var changed = new List<XmlElement>();
            foreach (XmlElement c in mod.ChildNodes.OfType<XmlElement>())
            {
                if (c.Name == idName || c.Name == "EditSequence" || IsLine(c, "Mod")) continue;
                XmlElement now = (XmlElement)company.ImportNode(c, true);
                if (ret[c.Name] != null) ret.ReplaceChild(now, ret[c.Name]); else ret.AppendChild(now);
                changed.Add(now);
            }
            // Lines of a list (item lines with group lines): those sent are kept by TxnLineID (-1 adds one), in the
            // order sent; those not sent are dropped. A group line sent by its TxnLineID alone stays as it is.
            foreach (var group in mod.ChildNodes.OfType<XmlElement>().Where(c => IsLine(c, "Mod")).GroupBy(c => c.Name.Replace("Group", "")))
            {
                string listName = group.Key.Substring(0, group.Key.Length - 3) + "Ret";
                var old = ret.ChildNodes.OfType<XmlElement>().Where(c => c.Name.Replace("Group", "") == listName).ToList();
                XmlNode marker = old.Count > 0 ? ret.InsertBefore(company.CreateComment(""), old[0]) : ret.AppendChild(company.CreateComment(""));
                foreach (XmlElement lm in group)
                {
                    string lineName = lm.Name.Substring(0, lm.Name.Length - 3) + "Ret";
                    XmlElement line = Text(lm, "TxnLineID") == "-1" ? Element(company, lineName, null) : old.FirstOrDefault(o => o.Name == lineName && Text(o, "TxnLineID") == Text(lm, "TxnLineID"));
                    if (line == null) throw new QBError(3000, "The given object ID \"" + Text(lm, "TxnLineID") + "\" in the field \"TxnLineID\" is invalid.");
                    if (line.ParentNode == null) line.AppendChild(Element(company, "TxnLineID", NewID(company)));
                    if (lm["Amount"] != null) { Remove(line, "Rate"); Remove(line, "Cost"); }
                    else if (lm["Quantity"] != null) Remove(line, "Amount");
                    foreach (XmlElement c in lm.ChildNodes.OfType<XmlElement>().Where(c => c.Name != "TxnLineID"))
                    {
                        XmlElement now = (XmlElement)company.ImportNode(c, true);
                        if (line[c.Name] != null) line.ReplaceChild(now, line[c.Name]); else line.AppendChild(now);
                    }
                    ret.InsertBefore(line, marker);
                    changed.Add(line);
                }
                foreach (XmlElement o in old) if (!changed.Contains(o)) ret.RemoveChild(o);
                ret.RemoveChild(marker);
            }
            if (mod["Name"] != null && ret["ParentRef"] == null && ret["FullName"] != null) Set(ret, "FullName", Text(mod, "Name"));
            foreach (XmlElement c in changed) ResolveAll(company, c, kind);
            if (idName == "TxnID") Compute(company, ret, kind, changed);
            Touch(ret);
            return ret;
        }

        // Sets a custom field value (DataExtRet) on a list entry or the company.
        static XmlElement SetDataExt(XmlDocument company, XmlElement body)
        {
            XmlElement def = Rets(company, "DataExtDef").FirstOrDefault(d => SameField(d, body));
            if (def == null) throw new QBError(3120, "Object \"" + Text(body, "DataExtName") + "\" specified in the request cannot be found.");
            XmlElement target = Text(body, "OtherDataExtType") == "Company" ? Rets(company, "Company").FirstOrDefault()
                : Rets(company, Text(body, ".//ListDataExtType")).FirstOrDefault(o => Text(o, "ListID") == Text(body, ".//ListObjRef/ListID"));
            if (target == null) throw new QBError(3120, "Object \"" + Text(body, ".//ListObjRef/ListID") + "\" specified in the request cannot be found.");
            XmlElement value = target.ChildNodes.OfType<XmlElement>().FirstOrDefault(d => d.Name == "DataExtRet" && SameField(d, body));
            if (value == null) value = (XmlElement)target.AppendChild(company.CreateElement("DataExtRet"));
            value.RemoveAll();
            foreach (string name in new[] { "OwnerID", "DataExtName", "DataExtType", "DataExtValue" })
                value.AppendChild(Element(company, name, name == "DataExtType" ? Text(def, name) : Text(body, name)));
            Touch(target);
            return value;
        }

        static bool SameField(XmlElement a, XmlElement b)
        {
            return Text(a, "OwnerID") == Text(b, "OwnerID") && Text(a, "DataExtName").Equals(Text(b, "DataExtName"), StringComparison.OrdinalIgnoreCase);
        }

        // Line amounts (quantity x rate, rate from the item) and an invoice's balance.
        static void Compute(XmlDocument company, XmlElement ret, string kind, IEnumerable<XmlElement> changed)
        {
            bool purchase = kind == "Bill" || kind == "ItemReceipt" || kind == "PurchaseOrder";
            string rateName = kind == "Bill" || kind == "ItemReceipt" ? "Cost" : "Rate";
            foreach (XmlElement line in Lines(ret).Where(l => changed.Contains(l)))
            {
                LinkLine(company, line);
                if (line["ItemRef"] == null) continue;
                XmlElement item = Rets(company, "Item").FirstOrDefault(i => Text(i, "ListID") == Text(line, "ItemRef/ListID"));
                if (line["Desc"] == null && item != null)
                    line.InsertAfter(Element(company, "Desc", Text(item, purchase ? "PurchaseDesc|SalesOrPurchase/Desc|SalesAndPurchase/PurchaseDesc|ItemDesc" : "SalesDesc|SalesOrPurchase/Desc|SalesAndPurchase/SalesDesc|ItemDesc")), line["ItemRef"]);
                double qty = Number(line, "Quantity", 1);
                if (line["Amount"] == null)
                {
                    if (line[rateName] == null && item != null)
                        line.AppendChild(Element(company, rateName, Money(purchase ? Number(item, "PurchaseCost|SalesOrPurchase/Price|SalesAndPurchase/PurchaseCost", 0) : Number(item, "SalesPrice|SalesOrPurchase/Price|SalesAndPurchase/SalesPrice|DiscountRate", 0))));
                    line.AppendChild(Element(company, "Amount", Money(qty * Number(line, rateName, 0))));
                }
                else if (line[rateName] == null && line["Quantity"] != null && qty != 0)
                    line.AppendChild(Element(company, rateName, Money(Number(line, "Amount", 0) / qty)));
            }
            if (kind == "Invoice")
            {
                Set(ret, "Subtotal", Money(Lines(ret).Sum(l => Number(l, "Amount|TotalAmount", 0))));
                Balance(ret);
            }
        }

        static void Balance(XmlElement invoice)
        {
            // Sales tax is left out of the balance here, while QuickBooks counts an invoice's
            // sales tax in its BalanceRemaining.
            Set(invoice, "BalanceRemaining", Money(Number(invoice, "Subtotal", 0) + Number(invoice, "AppliedAmount", 0)));
        }

        // A line linked to a purchase or sales order line receives or invoices that line's quantity.
        static void LinkLine(XmlDocument company, XmlElement line)
        {
            XmlElement link = line["LinkToTxn"];
            if (link == null) return;
            XmlElement order = company.DocumentElement.ChildNodes.OfType<XmlElement>().FirstOrDefault(o => o["TxnID"] != null && Text(o, "TxnID") == Text(link, "TxnID"));
            XmlElement orderLine = order == null ? null : Lines(order).FirstOrDefault(l => Text(l, "TxnLineID") == Text(link, "TxnLineID"));
            if (orderLine == null) throw new QBError(3120, "Object \"" + Text(link, "TxnID") + "\" specified in the request cannot be found.");
            line.RemoveChild(link);
            foreach (string copied in new[] { "ItemRef", "Desc", "Quantity" })
                if (line[copied] == null && orderLine[copied] != null) line.AppendChild(orderLine[copied].CloneNode(true));
            string done = order.Name == "PurchaseOrderRet" ? "ReceivedQuantity" : "Invoiced";
            Set(orderLine, done, Num(Number(orderLine, done, 0) + Number(line, "Quantity", 0)));
            bool full = Lines(order).All(l => l["ItemRef"] == null || Number(l, done, 0) >= Number(l, "Quantity", 0));
            Set(order, order.Name == "PurchaseOrderRet" ? "IsFullyReceived" : "IsFullyInvoiced", full ? "true" : "false");
            Touch(order);
        }

        static void AdjustInventory(XmlDocument company, XmlElement adjustment)
        {
            foreach (XmlElement line in Lines(adjustment))
            {
                XmlElement item = Rets(company, "Item").First(i => Text(i, "ListID") == Text(line, "ItemRef/ListID"));
                // Only NewQuantity is read, so an adjustment sent as QuantityDifference sets the
                // quantity on hand to 0 here, where QuickBooks adds the difference to it.
                Set(item, "QuantityOnHand", Num(Number(line, "QuantityAdjustment/NewQuantity", 0)));
                Remove(line, "QuantityAdjustment");
                Touch(item);
            }
        }

        // Applies a payment to the invoices it names, or (IsAutoApply) to the customer's oldest open invoices.
        static void ApplyPayment(XmlDocument company, XmlElement payment)
        {
            double left = Number(payment, "TotalAmount", 0);
            var targets = payment.SelectNodes("AppliedToTxnRet").Cast<XmlElement>().ToList();
            var invoices = Rets(company, "Invoice").Where(i => Text(i, "CustomerRef/ListID") == Text(payment, "CustomerRef/ListID")).OrderBy(i => Text(i, "TxnDate")).ToList();
            foreach (XmlElement applied in targets)
            {
                XmlElement invoice = invoices.FirstOrDefault(i => Text(i, "TxnID") == Text(applied, "TxnID"));
                Require(applied, "ReceivePayment", "TxnID");
                if (invoice == null) throw new QBError(3120, "Object \"" + Text(applied, "TxnID") + "\" specified in the request cannot be found.");
                Pay(invoice, Number(applied, "PaymentAmount", 0));
            }
            if (Text(payment, "IsAutoApply") == "true")
                foreach (XmlElement invoice in invoices.Where(i => Number(i, "BalanceRemaining", 0) > 0 && left > 0))
                {
                    double amount = Math.Min(left, Number(invoice, "BalanceRemaining", 0));
                    Pay(invoice, amount);
                    left -= amount;
                }
        }

        static void Pay(XmlElement invoice, double amount)
        {
            Set(invoice, "AppliedAmount", Money(Number(invoice, "AppliedAmount", 0) - amount));
            Balance(invoice);
            Touch(invoice);
        }

        // ---- references ----

        static void ResolveAll(XmlDocument company, XmlElement e, string ownerKind)
        {
            foreach (XmlElement r in e.SelectNodes("descendant-or-self::*[substring(name(), string-length(name()) - 2) = 'Ref']").Cast<XmlElement>().ToList())
            {
                var found = Resolve(company, r, ownerKind);
                r.RemoveAll();
                r.AppendChild(Element(company, "ListID", found.Item1));
                r.AppendChild(Element(company, "FullName", found.Item2));
            }
        }

        static Tuple<string, string> Resolve(XmlDocument company, XmlElement r, string ownerKind)
        {
            string kind = r.Name.Substring(0, r.Name.Length - 3);
            kind = kind.EndsWith("Account") ? "Account" : kind;
            string id = Text(r, "ListID"), name = Text(r, "FullName");
            XmlElement ret = Rets(company, kind).FirstOrDefault(o => id != "" ? Text(o, "ListID") == id : Key(o, "FullName").Equals(name, StringComparison.OrdinalIgnoreCase));
            if (ret == null)
                throw new QBError(3140, "There is an invalid reference to QuickBooks " + kind + " \"" + (id != "" ? id : name) + "\" in the " + ownerKind + ". QuickBooks error message: Invalid argument. The specified record does not exist in the list.");
            return Tuple.Create(Text(ret, "ListID"), Key(ret, "FullName"));
        }

        // A list entry's name: FullName, else Name (terms, payment methods), else Initial (sales reps).
        static string Key(XmlElement ret, string name)
        {
            return name != "FullName" ? Text(ret, name) : new[] { "FullName", "Name", "Initial" }.Select(n => Text(ret, n)).FirstOrDefault(t => t != "") ?? "";
        }

        // ---- helpers ----

        // The stored Rets of a kind: "Item" is every item kind, "Terms" both kinds of terms.
        static IEnumerable<XmlElement> Rets(XmlDocument company, string kind)
        {
            string[] names = kind == "Item" ? ItemKinds : kind == "Terms" ? new[] { "StandardTerms", "DateDrivenTerms" } : new[] { kind };
            return company.DocumentElement.ChildNodes.OfType<XmlElement>().Where(e => names.Any(n => e.Name == n + "Ret"));
        }

        static string Family(string kind)
        {
            return ItemKinds.Contains(kind) ? "Item" : kind;
        }

        static IEnumerable<XmlElement> Lines(XmlElement ret)
        {
            return ret.ChildNodes.OfType<XmlElement>().Where(c => IsLine(c, "Ret")).ToList();
        }

        // A transaction line or group line (ItemGroupLineRet, InvoiceLineGroupRet) of the kind that ends in end.
        static bool IsLine(XmlElement e, string end)
        {
            return e.Name.Replace("Group", "").EndsWith("Line" + end);
        }

        // Copies a request aggregate into the company file, renaming ...Add/...Mod aggregates to ...Ret.
        static XmlElement Copy(XmlDocument company, XmlElement from, string name)
        {
            XmlElement to = company.CreateElement(name);
            foreach (XmlNode c in from.ChildNodes)
            {
                XmlElement e = c as XmlElement;
                if (e == null) { if (c is XmlText) to.AppendChild(company.ImportNode(c, true)); continue; }
                bool aggregate = e.ChildNodes.OfType<XmlElement>().Any();
                to.AppendChild(aggregate && (e.Name.EndsWith("Add") || e.Name.EndsWith("Mod")) ? Copy(company, e, e.Name.Substring(0, e.Name.Length - 3) + "Ret") : Copy(company, e, e.Name));
            }
            foreach (XmlAttribute a in from.Attributes) if (a.Name != "useMacro") to.SetAttribute(a.Name, a.Value);
            return to;
        }

        static void Require(XmlElement e, string kind, params string[] names)
        {
            foreach (string n in names)
                if (e[n] == null) throw new QBError(3180, "There was an error when saving a " + kind + ". QuickBooks error message: " + n + " is required.");
        }

        static void Touch(XmlElement ret)
        {
            if (ret["EditSequence"] == null) return;
            Set(ret, "TimeModified", Now());
            long old;
            Set(ret, "EditSequence", Seconds(long.TryParse(Text(ret, "EditSequence"), out old) ? old : 0));
        }

        static string NewID(XmlDocument company)
        {
            return Counter(company, "NextID").ToString("X", Inv) + "-" + Seconds(0);
        }

        static long Counter(XmlDocument company, string name)
        {
            long n;
            if (!long.TryParse(company.DocumentElement.GetAttribute(name), out n)) n = 1;
            company.DocumentElement.SetAttribute(name, (n + 1).ToString(Inv));
            return n;
        }

        static string Seconds(long above)
        {
            return Math.Max(DateTimeOffset.UtcNow.ToUnixTimeSeconds(), above + 1).ToString(Inv);
        }

        static string Now() { return DateTimeOffset.Now.ToString("yyyy-MM-dd'T'HH:mm:sszzz", Inv); }
        static string Money(double d) { return d.ToString("0.00", Inv); }
        static string Num(double d) { return d.ToString("0.#####", Inv); }

        static double Number(XmlElement e, string paths, double otherwise)
        {
            foreach (string p in paths.Split('|'))
            {
                double d;
                if (double.TryParse(Text(e, p), NumberStyles.Float, Inv, out d)) return d;
            }
            return otherwise;
        }

        public static string Text(XmlNode e, string path)
        {
            XmlNode n = e.SelectSingleNode(path);
            return n == null ? "" : n.InnerText.Trim();
        }

        static XmlElement Element(XmlDocument doc, string name, string text)
        {
            XmlElement e = doc.CreateElement(name);
            if (text != null) e.InnerText = text;
            return e;
        }

        static XmlElement Insert(XmlElement ret, string name, string text, string after)
        {
            return (XmlElement)ret.InsertAfter(Element(ret.OwnerDocument, name, text), ret[after]);
        }

        static void Set(XmlElement e, string name, string text)
        {
            if (e[name] == null) e.AppendChild(Element(e.OwnerDocument, name, text)); else e[name].InnerText = text;
        }

        static void Remove(XmlElement e, string name)
        {
            if (e[name] != null) e.RemoveChild(e[name]);
        }

        static XmlNodeList One(XmlNode ret)
        {
            XmlDocument d = new XmlDocument();
            XmlElement list = d.CreateElement("Rets");
            list.AppendChild(d.ImportNode(ret, true));
            return list.ChildNodes;
        }

        static XmlNodeList Empty(XmlDocument company)
        {
            return company.CreateElement("Rets").ChildNodes;
        }
    }
}
