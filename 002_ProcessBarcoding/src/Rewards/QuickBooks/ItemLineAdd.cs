namespace Rewards.QuickBooks
{
    /// <summary>
    /// One line of an ItemReceiptAdd. The properties are declared in qbXML element order, because
    /// the serialized text is sent as it is.
    /// </summary>
    public class ItemLineAdd
    {
        private BarcodeInvoices.ItemRef m_ItemRef = new BarcodeInvoices.ItemRef();
        private string m_Desc;
        private string m_Quantity;
        private LinkToTxn m_LinkToTxn = new LinkToTxn();

        public BarcodeInvoices.ItemRef ItemRef
        {
            get { return m_ItemRef; }
            set { m_ItemRef = value; }
        }
        public string Desc
        {
            get { return m_Desc; }
            set { m_Desc = value; }
        }
        public string Quantity
        {
            get { return m_Quantity; }
            set { m_Quantity = value; }
        }
        public LinkToTxn LinkToTxn
        {
            get { return m_LinkToTxn; }
            set { m_LinkToTxn = value; }
        }
    }

    /// <summary>
    /// The purchase or sales order line that a receipt or invoice line comes from.
    /// </summary>
    public class LinkToTxn
    {
        private string m_TxnID;
        private string m_TxnLineID;

        public string TxnID
        {
            get { return m_TxnID; }
            set { m_TxnID = value; }
        }
        public string TxnLineID
        {
            get { return m_TxnLineID; }
            set { m_TxnLineID = value; }
        }
    }
}
