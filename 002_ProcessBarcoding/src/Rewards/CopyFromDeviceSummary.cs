/*
 * Shows how many records of each of seven kinds came from the handheld. The caller sets the string
 * count properties, and the Load handler copies them into the matching value labels. Because the
 * copy happens only on Load, a count set after the form has loaded stays hidden until Load runs
 * again. GetInstance hands out one shared instance kept in a static field, and the OK button
 * simply closes the form.
 */
using System;
using System.Windows.Forms;

namespace Rewards
{
    public partial class CopyFromDeviceSummary : Form
    {
        /// <summary>
        /// Created on the first GetInstance call. Nothing here clears it when the form closes, so
        /// later calls return the same object.
        /// </summary>
        private static CopyFromDeviceSummary m_CopyFromDeviceSummary;
        /// <summary>
        /// Counts are held as text and default to "0", which matches the designer's initial label
        /// text, so a category the caller never sets still shows 0.
        /// </summary>
        private string m_SalesReceipts = "0";
        private string m_Invoices = "0";
        private string m_CustomerDetails = "0";
        private string m_CustomerPayments = "0";
        private string m_ItemReceipts = "0";
        private string m_ItemInvoices = "0";
        private string m_StockAdjustments = "0";

        public CopyFromDeviceSummary()
        {
            InitializeComponent();
        }

        public string SalesReceipts
        {
            get { return m_SalesReceipts; }
            set { m_SalesReceipts = value; }
        }

        public string Invoices
        {
            get { return m_Invoices; }
            set { m_Invoices = value; }
        }

        public string CustomerDetails
        {
            get { return m_CustomerDetails; }
            set { m_CustomerDetails = value; }
        }

        public string CustomerPayments
        {
            get { return m_CustomerPayments; }
            set { m_CustomerPayments = value; }
        }

        public string ItemReceipts
        {
            get { return m_ItemReceipts; }
            set { m_ItemReceipts = value; }
        }

        public string ItemInvoices
        {
            get { return m_ItemInvoices; }
            set { m_ItemInvoices = value; }
        }

        public string StockAdjustments
        {
            get { return m_StockAdjustments; }
            set { m_StockAdjustments = value; }
        }

        #region GetInstance
        /// <summary>
        /// Builds the instance only when the static field is null; otherwise it returns the stored
        /// one.
        /// </summary>
        public static CopyFromDeviceSummary GetInstance()
        {
            if (m_CopyFromDeviceSummary == null)
                m_CopyFromDeviceSummary = new CopyFromDeviceSummary();
            return m_CopyFromDeviceSummary;
        }
        #endregion

        #region "buttonOK_Click"
        private void buttonOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #endregion

        /// <summary>
        /// Copies every property into its value label in one pass, showing each string as given
        /// without number formatting.
        /// </summary>
        private void CopyFromDeviceSummary_Load(object sender, EventArgs e)
        {
            labelCustomerDetailsValue.Text = CustomerDetails;
            labelCustomerPaymentsValue.Text = CustomerPayments;
            labelSalesReceiptValue.Text = SalesReceipts;
            labelInvoicesValue.Text = Invoices;
            labelItemReceiptValue.Text = ItemReceipts;
            labelItemInvoicesValue.Text = ItemInvoices;
            labelSAValue.Text = StockAdjustments;
        }
    }
}
