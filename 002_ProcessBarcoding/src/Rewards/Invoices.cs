using System;
using System.Windows.Forms;
using BarcodeInvoices;

namespace Rewards
{
    /// <summary>
    /// The Invoices window: one invoice with its lines, added to the open QuickBooks company file
    /// through InvoiceEntry. The outcome and QuickBooks' messages are shown below the lines.
    /// </summary>
    public class Invoices : System.Windows.Forms.Form
    {
        private static Invoices m_Invoices;
        /// <summary>
        /// Numbers the requests sent from this window, for the requestID.
        /// </summary>
        private int m_RowCount = 0;
        private System.Windows.Forms.Label labelCustomer;
        private System.Windows.Forms.TextBox textBoxCustomer;
        private System.Windows.Forms.Label labelClass;
        private System.Windows.Forms.TextBox textBoxClass;
        private System.Windows.Forms.Label labelTxnDate;
        private System.Windows.Forms.DateTimePicker dateTimePickerTxnDate;
        private System.Windows.Forms.Label labelPONumber;
        private System.Windows.Forms.TextBox textBoxPONumber;
        private System.Windows.Forms.Label labelFOB;
        private System.Windows.Forms.TextBox textBoxFOB;
        private System.Windows.Forms.DataGridView dataGridViewLines;
        private System.Windows.Forms.DataGridViewTextBoxColumn colItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDesc;
        private System.Windows.Forms.DataGridViewTextBoxColumn colQuantity;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRate;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAmount;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.TextBox textBoxStatus;

        public Invoices()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns the same window on every call and creates it on the first.
        /// </summary>
        public static Invoices GetInstance()
        {
            if (m_Invoices == null)
                m_Invoices = new Invoices();
            return m_Invoices;
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            InvoiceEntry invoice = new InvoiceEntry();
            invoice.CustomerRef = new CustomerRef();
            invoice.CustomerRef.FullName = Given(textBoxCustomer.Text);
            // ClassRef is created only when the class box has text, so a blank class leaves it
            // unset rather than sending an empty reference.
            if (Given(textBoxClass.Text) != null)
            {
                invoice.ClassRef = new ClassRef();
                invoice.ClassRef.FullName = textBoxClass.Text;
            }
            // Only the date part is sent: a four-digit year, then a two-digit month and day. For
            // example, month 3, day 7 gives -03-07 after the year.
            invoice.TxnDate = dateTimePickerTxnDate.Value.ToString("yyyy-MM-dd");
            invoice.PONumber = Given(textBoxPONumber.Text);
            invoice.FOB = Given(textBoxFOB.Text);
            foreach (DataGridViewRow row in dataGridViewLines.Rows)
            {
                // The blank row the grid keeps for typing a new line is not an invoice line.
                if (row.IsNewRow)
                    continue;
                InvoiceLineAdd line = new InvoiceLineAdd();
                line.ItemRef = new ItemRef();
                // Cells are read by index in column order: Item, Description, Quantity, Rate,
                // Amount. Changing the column order in AddRange changes which field each cell
                // fills.
                line.ItemRef.FullName = Given(row.Cells[0].Value);
                line.Desc = Given(row.Cells[1].Value);
                line.Quantity = Given(row.Cells[2].Value);
                line.Rate = Given(row.Cells[3].Value);
                line.Amount = Given(row.Cells[4].Value);
                invoice.InvoiceLineAdd.Add(line);
            }
            string statusMessage = string.Empty;
            string requestText = string.Empty;
            this.Cursor = Cursors.WaitCursor;
            // ++m_RowCount makes the first request from this window 1 and the next 2, and failed
            // attempts are counted too.
            bool added = invoice.ExportToQuickBooks(ref statusMessage, ref requestText, ++m_RowCount, CommonUtilities.ApplicationName);
            this.Cursor = Cursors.Default;
            if (added)
                textBoxStatus.Text = "The invoice was added to QuickBooks.";
            else
                textBoxStatus.Text = "The invoice could not be added to QuickBooks." + statusMessage;
        }

        /// <summary>
        /// An empty value is left out of the request.
        /// </summary>
        private static string Given(object value)
        {
            // A whitespace-only value counts as empty. Otherwise the trimmed text is returned, so
            // " 5 " becomes "5".
            if (value == null || value.ToString().Trim() == string.Empty)
                return null;
            return value.ToString().Trim();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.labelCustomer = new System.Windows.Forms.Label();
            this.textBoxCustomer = new System.Windows.Forms.TextBox();
            this.labelClass = new System.Windows.Forms.Label();
            this.textBoxClass = new System.Windows.Forms.TextBox();
            this.labelTxnDate = new System.Windows.Forms.Label();
            this.dateTimePickerTxnDate = new System.Windows.Forms.DateTimePicker();
            this.labelPONumber = new System.Windows.Forms.Label();
            this.textBoxPONumber = new System.Windows.Forms.TextBox();
            this.labelFOB = new System.Windows.Forms.Label();
            this.textBoxFOB = new System.Windows.Forms.TextBox();
            this.dataGridViewLines = new System.Windows.Forms.DataGridView();
            this.colItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.textBoxStatus = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLines)).BeginInit();
            this.SuspendLayout();
            // 
            // labelCustomer
            // 
            this.labelCustomer.AutoSize = true;
            this.labelCustomer.Location = new System.Drawing.Point(14, 18);
            this.labelCustomer.Name = "labelCustomer";
            this.labelCustomer.Text = "Customer :";
            // 
            // textBoxCustomer
            // 
            this.textBoxCustomer.Location = new System.Drawing.Point(110, 15);
            this.textBoxCustomer.Name = "textBoxCustomer";
            this.textBoxCustomer.Size = new System.Drawing.Size(220, 21);
            this.textBoxCustomer.TabIndex = 0;
            // 
            // labelClass
            // 
            this.labelClass.AutoSize = true;
            this.labelClass.Location = new System.Drawing.Point(350, 18);
            this.labelClass.Name = "labelClass";
            this.labelClass.Text = "Class :";
            // 
            // textBoxClass
            // 
            this.textBoxClass.Location = new System.Drawing.Point(420, 15);
            this.textBoxClass.Name = "textBoxClass";
            this.textBoxClass.Size = new System.Drawing.Size(180, 21);
            this.textBoxClass.TabIndex = 1;
            // 
            // labelTxnDate
            // 
            this.labelTxnDate.AutoSize = true;
            this.labelTxnDate.Location = new System.Drawing.Point(14, 48);
            this.labelTxnDate.Name = "labelTxnDate";
            this.labelTxnDate.Text = "Date :";
            // 
            // dateTimePickerTxnDate
            // 
            this.dateTimePickerTxnDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePickerTxnDate.Location = new System.Drawing.Point(110, 45);
            this.dateTimePickerTxnDate.Name = "dateTimePickerTxnDate";
            this.dateTimePickerTxnDate.Size = new System.Drawing.Size(120, 21);
            this.dateTimePickerTxnDate.TabIndex = 2;
            // 
            // labelPONumber
            // 
            this.labelPONumber.AutoSize = true;
            this.labelPONumber.Location = new System.Drawing.Point(350, 48);
            this.labelPONumber.Name = "labelPONumber";
            this.labelPONumber.Text = "P.O. No. :";
            // 
            // textBoxPONumber
            // 
            this.textBoxPONumber.Location = new System.Drawing.Point(420, 45);
            this.textBoxPONumber.Name = "textBoxPONumber";
            this.textBoxPONumber.Size = new System.Drawing.Size(180, 21);
            this.textBoxPONumber.TabIndex = 3;
            // 
            // labelFOB
            // 
            this.labelFOB.AutoSize = true;
            this.labelFOB.Location = new System.Drawing.Point(14, 78);
            this.labelFOB.Name = "labelFOB";
            this.labelFOB.Text = "FOB :";
            // 
            // textBoxFOB
            // 
            this.textBoxFOB.Location = new System.Drawing.Point(110, 75);
            this.textBoxFOB.Name = "textBoxFOB";
            this.textBoxFOB.Size = new System.Drawing.Size(220, 21);
            this.textBoxFOB.TabIndex = 4;
            // 
            // dataGridViewLines
            // 
            this.dataGridViewLines.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewLines.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colItem,
            this.colDesc,
            this.colQuantity,
            this.colRate,
            this.colAmount});
            this.dataGridViewLines.Location = new System.Drawing.Point(17, 110);
            this.dataGridViewLines.Name = "dataGridViewLines";
            this.dataGridViewLines.Size = new System.Drawing.Size(583, 200);
            this.dataGridViewLines.TabIndex = 5;
            // 
            // colItem
            // 
            this.colItem.HeaderText = "Item";
            this.colItem.Name = "colItem";
            // 
            // colDesc
            // 
            this.colDesc.HeaderText = "Description";
            this.colDesc.Name = "colDesc";
            // 
            // colQuantity
            // 
            this.colQuantity.HeaderText = "Quantity";
            this.colQuantity.Name = "colQuantity";
            // 
            // colRate
            // 
            this.colRate.HeaderText = "Rate";
            this.colRate.Name = "colRate";
            // 
            // colAmount
            // 
            this.colAmount.HeaderText = "Amount";
            this.colAmount.Name = "colAmount";
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(380, 320);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(130, 23);
            this.buttonAdd.TabIndex = 6;
            this.buttonAdd.Text = "&Add to QuickBooks";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(525, 320);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 7;
            this.buttonClose.Text = "&Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // textBoxStatus
            // 
            this.textBoxStatus.Location = new System.Drawing.Point(17, 355);
            this.textBoxStatus.Multiline = true;
            this.textBoxStatus.Name = "textBoxStatus";
            this.textBoxStatus.ReadOnly = true;
            this.textBoxStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxStatus.Size = new System.Drawing.Size(583, 60);
            this.textBoxStatus.TabIndex = 8;
            // 
            // Invoices
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(617, 430);
            this.Controls.Add(this.textBoxStatus);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.dataGridViewLines);
            this.Controls.Add(this.textBoxFOB);
            this.Controls.Add(this.labelFOB);
            this.Controls.Add(this.textBoxPONumber);
            this.Controls.Add(this.labelPONumber);
            this.Controls.Add(this.dateTimePickerTxnDate);
            this.Controls.Add(this.labelTxnDate);
            this.Controls.Add(this.textBoxClass);
            this.Controls.Add(this.labelClass);
            this.Controls.Add(this.textBoxCustomer);
            this.Controls.Add(this.labelCustomer);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Invoices";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Invoices";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewLines)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
