// Stand-in for QuickBooks' QBFC8 object model (Interop.QBFC8): one proxy plays every request, return, list and value
// object of the interfaces over an element of the qbXML text, reading and writing the elements its members name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml;

namespace Interop.QBFC8
{
    class Node : RealProxy, IRemotingTypeInfo
    {
        // qbXML order of the child elements the project writes; any other element goes after them, in the order written.
        static readonly List<string> Order = ("SubscriberID COMCallbackInfo AppName ProgID CLSID DeliveryPolicy TrackLostEvents " +
            "DeliverOwnEvents ListEventSubscription ListEventType ListEventOperation MenuExtensionSubscription " +
            "CompanyFileEventSubscription AddToMenu MenuText EventTag MenuItem Submenu SubscriptionType " +
            "TxnID EditSequence TxnLineID ListID FullName ItemRef Desc Quantity Amount " +
            "IncludeLineItems OwnerID DataExtName DataExtType AssignToObject ListDataExtType ListObjRef OtherDataExtType DataExtValue").Split(' ').ToList();

        const int Element = 0, List = 1, Item = 2, Detail = 3;
        readonly Node up;      // the node whose element holds this one while it is not written yet
        readonly string name;  // this element's name under up; for a list, its items' names (an OR list's choices, |-separated); null: up's own element
        readonly bool rs;      // read from an answer: a missing aggregate or list is null
        readonly int kind;     // Item: got from a list, so an OR choice member is this element or null (appended: becomes the one first asked for); Detail: a response's Detail
        XmlElement el;

        Node(XmlElement el, Node up, string name, bool rs, int kind) : base(typeof(IQBBase))
        {
            this.el = el; this.up = up; this.name = name; this.rs = rs; this.kind = kind;
        }

        public string TypeName { get; set; }
        public bool CanCastTo(Type fromType, object o) { return fromType.IsInterface; }
        object Proxy { get { return GetTransparentProxy(); } }

        internal static object MsgSet(string root, short major, short minor)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", null, null));
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + major + "." + minor + "\""));
            XmlElement set = (XmlElement)doc.AppendChild(doc.CreateElement("QBXML")).AppendChild(doc.CreateElement(root));
            if (root == "QBXMLMsgsRq") set.SetAttribute("onError", "stopOnError");
            return new Node(set, null, null, false, Element).Proxy;
        }

        internal static string Xml(object set)
        {
            return ((Node)RemotingServices.GetRealProxy(set)).el.OwnerDocument.OuterXml;
        }

        internal static object Response(string xml)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            return new Node(Children(doc.DocumentElement).First(), null, null, true, Element).Proxy;
        }

        static IEnumerable<XmlElement> Children(XmlNode e) { return e.ChildNodes.OfType<XmlElement>(); }

        XmlElement El(bool make)
        {
            if (el != null || up == null) return el;
            XmlElement p = up.El(make);
            if (p == null || name == null) return el = p;
            el = Children(p).FirstOrDefault(c => c.Name == name);
            return el == null && make ? el = Insert(p, name) : el;
        }

        static XmlElement Insert(XmlElement p, string name)
        {
            int rank = Rank(name);
            return (XmlElement)p.InsertBefore(p.OwnerDocument.CreateElement(name), Children(p).FirstOrDefault(c => Rank(c.Name) > rank));
        }

        static int Rank(string name)
        {
            int i = Order.IndexOf(name);
            return i < 0 ? int.MaxValue : i;
        }

        // A list's items: its elements of those names; a response's: all its elements.
        List<XmlElement> Items()
        {
            XmlElement p = (kind == List ? up : this).El(false);
            if (p == null) return new List<XmlElement>();
            return Children(p).Where(c => kind != List || name.Split('|').Contains(c.Name)).ToList();
        }

        static bool IsList(Type t) { return t.Name.Split('`')[0].EndsWith("List"); }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            try
            {
                return new ReturnMessage(Call((MethodInfo)call.MethodBase, call.Args), null, 0, call.LogicalCallContext, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e is TargetInvocationException ? e.InnerException : e, call);
            }
        }

        object Call(MethodInfo m, object[] a)
        {
            string n = m.Name;
            Type t = m.ReturnType;
            if (m.DeclaringType == typeof(object))
                return n == "Equals" ? ReferenceEquals(a[0], Proxy) : n == "GetHashCode" ? System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this) : (object)(El(false)?.OuterXml ?? name);
            if (kind == Detail && !IsList(m.DeclaringType))
                return new Node(Children(el).First(), null, null, rs, Element).Call(m, a);
            switch (n)
            {
                case "IsSet": return El(false) != null;
                case "IsEmpty": return El(false) == null || el.InnerText.Length == 0;
                case "GetValue": return Parse(El(false)?.InnerText, t);
                case "SetValue": El(true).InnerText = Format(a[0], m.DeclaringType); return null;
                case "SetAttribute": El(true).SetAttribute((string)a[0], (string)a[1]); return null;
                case "get_Count": return Items().Count;
                case "GetAt": return Wrap(Items()[(int)a[0]]);
                case "Add": Insert(up.El(true), name).InnerText = Format(a[0], null); return null;
                case "Append": return name.Contains('|') ? new Node(null, up, null, rs, Item).Proxy : Wrap(Insert(up.El(true), name));
                case "get_Attributes": return Proxy;
                case "ToResponseSet": return Response("<QBXML><QBXMLMsgsRs/></QBXML>");
            }
            if (n.StartsWith("Append")) // AppendXxxRq: an Add or Mod request writes its fields in an <Xxx> inside <XxxRq>
            {
                XmlElement rq = Insert(El(true), n.Substring(6));
                string inner = rq.Name.Substring(0, rq.Name.Length - 2);
                if ((inner.EndsWith("Add") || inner.EndsWith("Mod")) && inner != "ListDisplayAdd")
                    rq = (XmlElement)rq.AppendChild(rq.OwnerDocument.CreateElement(inner));
                return new Node(rq, null, null, false, Element).Proxy;
            }
            string x = n.Substring(4); // get_X
            if (x.StartsWith("Status")) return Parse(El(false).GetAttribute("s" + x.Substring(1)), t);
            if (x == "ResponseList") return new Node(El(false), null, null, rs, Detail).Proxy;
            if (x == "Detail") return Children(El(false)).Any() ? new Node(el, null, null, rs, Detail).Proxy : null;
            if (x == "ortype")
                return t.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => El(false) != null && Children(el).Any(c => c.Name == Strip(f.Name)))
                    .Select(f => f.GetValue(null)).FirstOrDefault() ?? Enum.ToObject(t, -1);
            if (kind == Item && m.DeclaringType.Name.StartsWith("IOR")) // the OR choice this list item is, or null
                return (el ?? (el = Insert(up.El(true), x))).Name == x ? new Node(el, null, null, rs, Element).Proxy : null;
            if (x.StartsWith("OR") && char.IsUpper(x[2]) && !IsList(t) || x == "ListDataExt")
                return new Node(null, this, null, rs, Element).Proxy;
            if (IsList(t))
            {
                Type each = t.IsGenericType ? t.GetGenericArguments()[0] : null;
                string item = x.EndsWith("List") ? x.Substring(0, x.Length - 4) : x;
                Node list = new Node(null, this, each != null && each.Name.StartsWith("IOR") ? string.Join("|", each.GetProperties().Select(p => p.Name)) : item, rs, List);
                return rs && list.Items().Count == 0 ? null : list.Proxy;
            }
            Node child = new Node(null, this, x, rs, Element);
            return rs && !(t.Name.StartsWith("IQB") && t.Name.Contains("Type")) && child.El(false) == null ? null : child.Proxy;
        }

        object Wrap(XmlElement e)
        {
            return new Node(e, null, null, rs, Item).Proxy;
        }

        static string Strip(string enumName)
        {
            return enumName.Substring(enumName.TakeWhile(char.IsLower).Count());
        }

        static object Parse(string s, Type t)
        {
            if (t == typeof(string)) return s;
            if (string.IsNullOrEmpty(s)) return t.IsValueType ? Activator.CreateInstance(t) : null;
            return Convert.ChangeType(s.Trim(), t, CultureInfo.InvariantCulture);
        }

        // Amounts have two decimals in qbXML, quantities and prices up to five; an enum value is its name without the prefix.
        static string Format(object v, Type declaring)
        {
            if (v is bool) return (bool)v ? "true" : "false";
            if (v is double) return ((double)v).ToString(declaring == typeof(IQBAmountType) ? "0.00" : "0.#####", CultureInfo.InvariantCulture);
            if (v is Enum) return Strip(v.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).First(f => f.GetValue(null).Equals(v)).Name);
            return Convert.ToString(v, CultureInfo.InvariantCulture);
        }
    }
}
