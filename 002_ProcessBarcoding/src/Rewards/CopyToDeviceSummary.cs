/*
 * Shows a dialog that reports how many customer, item, purchase order and sales order entries were
 * copied to the handheld. A caller sets the four count properties and then shows the form. Its
 * Load handler copies those counts into the value labels, and OK closes the form. GetInstance
 * hands out one shared instance, so counts set through it stay on that object.
 */
using System;
using System.Windows.Forms;

namespace Rewards
{
    public class CopyToDeviceSummary : System.Windows.Forms.Form
    {
        /// <summary>
        /// Filled on the first GetInstance call and never cleared afterwards, so every later call
        /// returns this same object.
        /// </summary>
        private static CopyToDeviceSummary m_CopyToDeviceSummary;
        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.TextBox textBoxInfo;
        private System.Windows.Forms.Label labelItemDetails;
        private System.Windows.Forms.Label labelPurchaseOrders;
        private System.Windows.Forms.Label labelCustomer;
        private System.Windows.Forms.Panel panelSummary;
        private System.Windows.Forms.Label labelNote;
        private System.Windows.Forms.Label labelSalesOrders;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label labelhypen1;
        private System.Windows.Forms.Label labelhypen4;
        private System.Windows.Forms.Label labelhypen3;
        private System.Windows.Forms.Label labelhypen2;
        private System.Windows.Forms.Label labelSOValue;
        private System.Windows.Forms.Label labelPOValue;
        private System.Windows.Forms.Label labelItemValue;
        private System.Windows.Forms.Label labelCustomerValue;
        private System.Windows.Forms.Label labelSOTransactions;
        private System.Windows.Forms.Label labelcustomerRecords;
        private System.Windows.Forms.Label labelItemTransactions;
        private System.Windows.Forms.Label labelPOTransactions;
        /// <summary>
        /// Counts are held as strings and shown as they are, with no parsing. They start at "0" so
        /// a row reads zero if the caller never sets it.
        /// </summary>
        private string m_Customers = "0";
        private string m_Items = "0";
        private string m_PurchaseOrders = "0";
        private string m_SalesOrders = "0";

        private System.ComponentModel.IContainer components = null;

        public CopyToDeviceSummary()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public string Customers
        {
            get
            {
                return m_Customers;
            }
            set
            {
                m_Customers = value;
            }
        }

        public string Items
        {
            get
            {
                return m_Items;
            }
            set
            {
                m_Items = value;
            }
        }

        public string PurchaseOrders
        {
            get
            {
                return m_PurchaseOrders;
            }
            set
            {
                m_PurchaseOrders = value;
            }
        }

        public string SalesOrders
        {
            get
            {
                return m_SalesOrders;
            }
            set
            {
                m_SalesOrders = value;
            }
        }

        /// <summary>
        /// Builds the form only when no instance exists yet. Otherwise it returns the existing one
        /// unchanged.
        /// </summary>
        public static CopyToDeviceSummary GetInstance()
        {
            if (m_CopyToDeviceSummary == null)
                m_CopyToDeviceSummary = new CopyToDeviceSummary();
            return m_CopyToDeviceSummary;
        }

        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Load fires before the form is first shown, so the counts must be set before Show or
        /// ShowDialog. For example, Customers = "12" makes the first row read "Customer details -
        /// 12 records".
        /// </summary>
        private void CopyToDeviceSummary_Load(object sender, System.EventArgs e)
        {
            labelCustomerValue.Text = Customers;
            labelItemValue.Text = Items;
            labelSOValue.Text = SalesOrders;
            labelPOValue.Text = PurchaseOrders;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components stays null unless container-tracked components are added, so the check
            // avoids calling Dispose on null.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each panel row places a name at x 32, a hyphen at 167, the count at 205 and a unit word
        /// at 225. All four share one y value so they line up.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyToDeviceSummary));
            this.labelHeader = new System.Windows.Forms.Label();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.labelItemDetails = new System.Windows.Forms.Label();
            this.labelPurchaseOrders = new System.Windows.Forms.Label();
            this.labelCustomer = new System.Windows.Forms.Label();
            this.panelSummary = new System.Windows.Forms.Panel();
            this.labelSOTransactions = new System.Windows.Forms.Label();
            this.labelcustomerRecords = new System.Windows.Forms.Label();
            this.labelItemTransactions = new System.Windows.Forms.Label();
            this.labelPOTransactions = new System.Windows.Forms.Label();
            this.labelSOValue = new System.Windows.Forms.Label();
            this.labelPOValue = new System.Windows.Forms.Label();
            this.labelItemValue = new System.Windows.Forms.Label();
            this.labelCustomerValue = new System.Windows.Forms.Label();
            this.labelhypen4 = new System.Windows.Forms.Label();
            this.labelhypen3 = new System.Windows.Forms.Label();
            this.labelhypen2 = new System.Windows.Forms.Label();
            this.labelhypen1 = new System.Windows.Forms.Label();
            this.labelSalesOrders = new System.Windows.Forms.Label();
            this.labelNote = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panelSummary.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelHeader
            // 
            this.labelHeader.AutoSize = true;
            this.labelHeader.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHeader.Location = new System.Drawing.Point(14, 29);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(187, 14);
            this.labelHeader.TabIndex = 0;
            this.labelHeader.Text = "Copy to Handheld Summary :";
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.BackColor = System.Drawing.Color.AliceBlue;
            this.textBoxInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxInfo.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxInfo.ForeColor = System.Drawing.Color.Black;
            this.textBoxInfo.Location = new System.Drawing.Point(21, 116);
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.Size = new System.Drawing.Size(323, 33);
            this.textBoxInfo.TabIndex = 2;
            this.textBoxInfo.Text = "To view them open Midi on the handheld or select Settings and update lists.";
            // 
            // labelItemDetails
            // 
            this.labelItemDetails.AutoSize = true;
            this.labelItemDetails.Location = new System.Drawing.Point(32, 35);
            this.labelItemDetails.Name = "labelItemDetails";
            this.labelItemDetails.Size = new System.Drawing.Size(75, 13);
            this.labelItemDetails.TabIndex = 3;
            this.labelItemDetails.Text = "Item details";
            // 
            // labelPurchaseOrders
            // 
            this.labelPurchaseOrders.AutoSize = true;
            this.labelPurchaseOrders.Location = new System.Drawing.Point(32, 62);
            this.labelPurchaseOrders.Name = "labelPurchaseOrders";
            this.labelPurchaseOrders.Size = new System.Drawing.Size(100, 13);
            this.labelPurchaseOrders.TabIndex = 4;
            this.labelPurchaseOrders.Text = "Purchase orders";
            // 
            // labelCustomer
            // 
            this.labelCustomer.AutoSize = true;
            this.labelCustomer.Location = new System.Drawing.Point(32, 11);
            this.labelCustomer.Name = "labelCustomer";
            this.labelCustomer.Size = new System.Drawing.Size(104, 13);
            this.labelCustomer.TabIndex = 5;
            this.labelCustomer.Text = "Customer details";
            // 
            // panelSummary
            // 
            this.panelSummary.Controls.Add(this.labelSOTransactions);
            this.panelSummary.Controls.Add(this.labelcustomerRecords);
            this.panelSummary.Controls.Add(this.textBoxInfo);
            this.panelSummary.Controls.Add(this.labelItemTransactions);
            this.panelSummary.Controls.Add(this.labelPOTransactions);
            this.panelSummary.Controls.Add(this.labelSOValue);
            this.panelSummary.Controls.Add(this.labelPOValue);
            this.panelSummary.Controls.Add(this.labelItemValue);
            this.panelSummary.Controls.Add(this.labelCustomerValue);
            this.panelSummary.Controls.Add(this.labelhypen4);
            this.panelSummary.Controls.Add(this.labelhypen3);
            this.panelSummary.Controls.Add(this.labelhypen2);
            this.panelSummary.Controls.Add(this.labelhypen1);
            this.panelSummary.Controls.Add(this.labelSalesOrders);
            this.panelSummary.Controls.Add(this.labelItemDetails);
            this.panelSummary.Controls.Add(this.labelPurchaseOrders);
            this.panelSummary.Controls.Add(this.labelCustomer);
            this.panelSummary.Location = new System.Drawing.Point(55, 95);
            this.panelSummary.Name = "panelSummary";
            this.panelSummary.Size = new System.Drawing.Size(363, 169);
            this.panelSummary.TabIndex = 0;
            // 
            // labelSOTransactions
            // 
            this.labelSOTransactions.AutoSize = true;
            this.labelSOTransactions.Location = new System.Drawing.Point(225, 88);
            this.labelSOTransactions.Name = "labelSOTransactions";
            this.labelSOTransactions.Size = new System.Drawing.Size(76, 13);
            this.labelSOTransactions.TabIndex = 28;
            this.labelSOTransactions.Text = "transactions";
            // 
            // labelcustomerRecords
            // 
            this.labelcustomerRecords.AutoSize = true;
            this.labelcustomerRecords.Location = new System.Drawing.Point(225, 11);
            this.labelcustomerRecords.Name = "labelcustomerRecords";
            this.labelcustomerRecords.Size = new System.Drawing.Size(50, 13);
            this.labelcustomerRecords.TabIndex = 27;
            this.labelcustomerRecords.Text = "records";
            // 
            // labelItemTransactions
            // 
            this.labelItemTransactions.AutoSize = true;
            this.labelItemTransactions.Location = new System.Drawing.Point(225, 35);
            this.labelItemTransactions.Name = "labelItemTransactions";
            this.labelItemTransactions.Size = new System.Drawing.Size(50, 13);
            this.labelItemTransactions.TabIndex = 26;
            this.labelItemTransactions.Text = "records";
            // 
            // labelPOTransactions
            // 
            this.labelPOTransactions.AutoSize = true;
            this.labelPOTransactions.Location = new System.Drawing.Point(225, 62);
            this.labelPOTransactions.Name = "labelPOTransactions";
            this.labelPOTransactions.Size = new System.Drawing.Size(76, 13);
            this.labelPOTransactions.TabIndex = 25;
            this.labelPOTransactions.Text = "transactions";
            // 
            // labelSOValue
            // 
            this.labelSOValue.AutoSize = true;
            this.labelSOValue.Location = new System.Drawing.Point(205, 88);
            this.labelSOValue.Name = "labelSOValue";
            this.labelSOValue.Size = new System.Drawing.Size(14, 13);
            this.labelSOValue.TabIndex = 21;
            this.labelSOValue.Text = "0";
            // 
            // labelPOValue
            // 
            this.labelPOValue.AutoSize = true;
            this.labelPOValue.Location = new System.Drawing.Point(205, 62);
            this.labelPOValue.Name = "labelPOValue";
            this.labelPOValue.Size = new System.Drawing.Size(14, 13);
            this.labelPOValue.TabIndex = 20;
            this.labelPOValue.Text = "0";
            // 
            // labelItemValue
            // 
            this.labelItemValue.AutoSize = true;
            this.labelItemValue.Location = new System.Drawing.Point(205, 35);
            this.labelItemValue.Name = "labelItemValue";
            this.labelItemValue.Size = new System.Drawing.Size(14, 13);
            this.labelItemValue.TabIndex = 19;
            this.labelItemValue.Text = "0";
            // 
            // labelCustomerValue
            // 
            this.labelCustomerValue.AutoSize = true;
            this.labelCustomerValue.Location = new System.Drawing.Point(205, 11);
            this.labelCustomerValue.Name = "labelCustomerValue";
            this.labelCustomerValue.Size = new System.Drawing.Size(14, 13);
            this.labelCustomerValue.TabIndex = 18;
            this.labelCustomerValue.Text = "0";
            // 
            // labelhypen4
            // 
            this.labelhypen4.AutoSize = true;
            this.labelhypen4.Location = new System.Drawing.Point(167, 88);
            this.labelhypen4.Name = "labelhypen4";
            this.labelhypen4.Size = new System.Drawing.Size(12, 13);
            this.labelhypen4.TabIndex = 14;
            this.labelhypen4.Text = "-";
            // 
            // labelhypen3
            // 
            this.labelhypen3.AutoSize = true;
            this.labelhypen3.Location = new System.Drawing.Point(167, 62);
            this.labelhypen3.Name = "labelhypen3";
            this.labelhypen3.Size = new System.Drawing.Size(12, 13);
            this.labelhypen3.TabIndex = 13;
            this.labelhypen3.Text = "-";
            // 
            // labelhypen2
            // 
            this.labelhypen2.AutoSize = true;
            this.labelhypen2.Location = new System.Drawing.Point(167, 35);
            this.labelhypen2.Name = "labelhypen2";
            this.labelhypen2.Size = new System.Drawing.Size(12, 13);
            this.labelhypen2.TabIndex = 12;
            this.labelhypen2.Text = "-";
            // 
            // labelhypen1
            // 
            this.labelhypen1.AutoSize = true;
            this.labelhypen1.Location = new System.Drawing.Point(167, 11);
            this.labelhypen1.Name = "labelhypen1";
            this.labelhypen1.Size = new System.Drawing.Size(12, 13);
            this.labelhypen1.TabIndex = 11;
            this.labelhypen1.Text = "-";
            // 
            // labelSalesOrders
            // 
            this.labelSalesOrders.AutoSize = true;
            this.labelSalesOrders.Location = new System.Drawing.Point(32, 88);
            this.labelSalesOrders.Name = "labelSalesOrders";
            this.labelSalesOrders.Size = new System.Drawing.Size(79, 13);
            this.labelSalesOrders.TabIndex = 10;
            this.labelSalesOrders.Text = "Sales orders";
            // 
            // labelNote
            // 
            this.labelNote.AutoSize = true;
            this.labelNote.Location = new System.Drawing.Point(52, 64);
            this.labelNote.Name = "labelNote";
            this.labelNote.Size = new System.Drawing.Size(330, 13);
            this.labelNote.TabIndex = 9;
            this.labelNote.Text = "The following have been copied to the handheld device :";
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(188, 279);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 9;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // CopyToDeviceSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(430, 321);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.panelSummary);
            this.Controls.Add(this.labelHeader);
            this.Controls.Add(this.labelNote);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CopyToDeviceSummary";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Copy to handheld summary";
            this.Load += new System.EventHandler(this.CopyToDeviceSummary_Load);
            this.panelSummary.ResumeLayout(false);
            this.panelSummary.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
