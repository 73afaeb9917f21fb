/*
 * Holds a sales order and its lines as plain strings so XmlSerializer can read and write them. The
 * order owns a collection of lines, which is serialized under the wrapper element
 * QBSalesOrderLineAdd. The two date getters check their stored text and return null when it isn't
 * a usable date. XmlSerializer skips null strings, so a bad date drops out of the XML instead of
 * being sent. Quantities, flags and IDs are never parsed or checked here.
 */
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel;


namespace Rewards.QuickBooks
{
    public class QBSalesOrder
    {
        private string m_QBTxnID;
        private string m_TxnNumber;
        private string m_QBCustomerRefListID;
        private string m_QBCustomerRefFullName;
        private string m_TxnDate;
        private string m_RefNumber;
        private string m_DueDate;
        /// <summary>
        /// Flags are kept as text exactly as received; no code here interprets them.
        /// </summary>
        private string m_IsManuallyClosed;
        private string m_IsFullyInvoiced;
        private string m_Memo;
        /// <summary>
        /// Filled in the constructor so a new order starts with an empty list. The setter can still
        /// replace it, null included.
        /// </summary>
        private Collection<QBSalesOrderLine> m_QBSalesOrderLine;

        public QBSalesOrder()
        {
            m_QBSalesOrderLine = new Collection<QBSalesOrderLine>();
        }
        public string QBTxnID
        {
            get { return this.m_QBTxnID; }
            set { this.m_QBTxnID = value; }
        }
        public string TxnNumber
        {
            get { return this.m_TxnNumber; }
            set { this.m_TxnNumber = value; }
        }
        public string QBCustomerRefListID
        {
            get { return this.m_QBCustomerRefListID; }
            set { this.m_QBCustomerRefListID = value; }
        }
        public string QBCustomerRefFullName
        {
            get { return this.m_QBCustomerRefFullName; }
            set { this.m_QBCustomerRefFullName = value; }
        }
        public string TxnDate
        {
            get
            {
                try
                {
                    // Convert.ToDateTime(null) gives DateTime.MinValue, so an unset date comes
                    // back as null. Text such as "abc" throws and is caught, also giving null. A
                    // valid date is returned as the original text, not reformatted, and parsing
                    // uses the current culture.
                    if (Convert.ToDateTime(this.m_TxnDate) <= DateTime.MinValue)
                    {
                        return null;
                    }
                    else
                    {
                        return this.m_TxnDate;
                    }
                }
                catch
                {
                    return null;
                }
            }
            // The setter stores raw text, and the check happens only on each read.
            set { this.m_TxnDate = value; }
        }
        public string RefNumber
        {
            get { return this.m_RefNumber; }
            set { this.m_RefNumber = value; }
        }
        public string DueDate
        {
            get
            {
                try
                {
                    // Applies the same null rules as TxnDate to the due date.
                    if (Convert.ToDateTime(this.m_DueDate) <= DateTime.MinValue)
                    {
                        return null;
                    }
                    else
                    {
                        return this.m_DueDate;
                    }
                }
                catch
                {
                    return null;
                }
            }
            set { this.m_DueDate = value; }
        }
        public string IsManuallyClosed
        {
            get { return this.m_IsManuallyClosed; }
            set { this.m_IsManuallyClosed = value; }
        }
        public string IsFullyInvoiced
        {
            get { return this.m_IsFullyInvoiced; }
            set { this.m_IsFullyInvoiced = value; }
        }
        public string Memo
        {
            get { return m_Memo; }
            set { m_Memo = value; }
        }
        /// <summary>
        /// Each item inside the wrapper is written with the default element name, the type name
        /// QBSalesOrderLine.
        /// </summary>
        [XmlArray("QBSalesOrderLineAdd")]
        public Collection<QBSalesOrderLine> QBSalesOrderLine
        {
            get { return this.m_QBSalesOrderLine; }
            set { this.m_QBSalesOrderLine = value; }
        }
    }

    /// <summary>
    /// Holds one order line. Values stay as strings, so any numeric meaning is left to the code
    /// that fills or reads them.
    /// </summary>
    public class QBSalesOrderLine
    {
        private string m_TxnLineID;
        private string m_ItemRefFullName;
        private string m_Quantity;
        /// <summary>
        /// Kept beside Quantity but never compared with or subtracted from it in this class.
        /// </summary>
        private string m_DespatchedQty;
        private string m_IsManuallyClosed;
        private string m_Desc;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild lines when reading
        /// XML.
        /// </summary>
        public QBSalesOrderLine() { }

        public string TxnLineID
        {
            get { return this.m_TxnLineID; }
            set { this.m_TxnLineID = value; }
        }
        public string ItemRefFullName
        {
            get { return this.m_ItemRefFullName; }
            set { this.m_ItemRefFullName = value; }
        }
        public string Desc
        {
            get { return this.m_Desc; }
            set { this.m_Desc = value; }
        }
        public string Quantity
        {
            get { return this.m_Quantity; }
            set { this.m_Quantity = value; }
        }
        public string DespatchedQty
        {
            get { return this.m_DespatchedQty; }
            set { this.m_DespatchedQty = value; }
        }
        public string IsManuallyClosed
        {
            get { return this.m_IsManuallyClosed; }
            set { this.m_IsManuallyClosed = value; }
        }

    }

}
