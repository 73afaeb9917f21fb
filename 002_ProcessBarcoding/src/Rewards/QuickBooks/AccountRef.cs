/*
 * Names an account by list ID, full name or both. XmlSerializer writes it as the root element
 * AccountRef with no namespace.
 */
using System.Xml.Serialization;

namespace Rewards.QuickBooks
{
    [XmlRoot("AccountRef", Namespace = "", IsNullable = false)]
    public class AccountRef
    {
        private string m_ListID;
        private string m_FullName;

        public AccountRef()
        { }

        public AccountRef(string listID, string fullName)
        {
            // An empty string leaves the field null, so XmlSerializer omits that element instead
            // of writing an empty one.
            if (listID != string.Empty)
                m_ListID = listID;
            if (fullName != string.Empty)
                m_FullName = fullName;
        }

        public AccountRef(string fullName)
        {
            if (fullName != string.Empty)
                m_FullName = fullName;
        }

        public string ListID
        {
            get { return m_ListID; }
            set { m_ListID = value; }
        }

        public string FullName
        {
            get { return m_FullName; }
            set { m_FullName = value; }
        }
    }
}
