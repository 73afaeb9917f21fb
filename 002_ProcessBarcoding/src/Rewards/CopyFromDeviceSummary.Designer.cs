using System.ComponentModel;

namespace Rewards
{
    partial class CopyFromDeviceSummary
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyFromDeviceSummary));
            this.labelHeader = new System.Windows.Forms.Label();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.labelSalesReceipt = new System.Windows.Forms.Label();
            this.labelInvoices = new System.Windows.Forms.Label();
            this.labelCustomer = new System.Windows.Forms.Label();
            this.labelItemReceipt = new System.Windows.Forms.Label();
            this.panelSummary = new System.Windows.Forms.Panel();
            this.labelSAtransactions = new System.Windows.Forms.Label();
            this.labelItemInvoicetransactions = new System.Windows.Forms.Label();
            this.labelItemReceipttrasactions = new System.Windows.Forms.Label();
            this.labelCustomerPayTransactions = new System.Windows.Forms.Label();
            this.labelcustomerRecords = new System.Windows.Forms.Label();
            this.labelInvTransactions = new System.Windows.Forms.Label();
            this.labelSalesReceiptTransactions = new System.Windows.Forms.Label();
            this.labelSAValue = new System.Windows.Forms.Label();
            this.labelItemInvoicesValue = new System.Windows.Forms.Label();
            this.labelItemReceiptValue = new System.Windows.Forms.Label();
            this.labelCustomerPaymentsValue = new System.Windows.Forms.Label();
            this.labelCustomerDetailsValue = new System.Windows.Forms.Label();
            this.labelInvoicesValue = new System.Windows.Forms.Label();
            this.labelSalesReceiptValue = new System.Windows.Forms.Label();
            this.labelhypen7 = new System.Windows.Forms.Label();
            this.labelhypen6 = new System.Windows.Forms.Label();
            this.labelhypen5 = new System.Windows.Forms.Label();
            this.labelhypen4 = new System.Windows.Forms.Label();
            this.labelhypen3 = new System.Windows.Forms.Label();
            this.labelhypen2 = new System.Windows.Forms.Label();
            this.labelhypen1 = new System.Windows.Forms.Label();
            this.labelCustomerPayments = new System.Windows.Forms.Label();
            this.labelStockAdjustments = new System.Windows.Forms.Label();
            this.labelItemInvoices = new System.Windows.Forms.Label();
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
            this.labelHeader.Size = new System.Drawing.Size(203, 14);
            this.labelHeader.TabIndex = 0;
            this.labelHeader.Text = "Copy From Handheld Summary :";
            // 
            // textBoxInfo
            // 
            this.textBoxInfo.BackColor = System.Drawing.Color.AliceBlue;
            this.textBoxInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxInfo.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxInfo.ForeColor = System.Drawing.Color.Black;
            this.textBoxInfo.Location = new System.Drawing.Point(17, 56);
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            this.textBoxInfo.Size = new System.Drawing.Size(401, 33);
            this.textBoxInfo.TabIndex = 2;
            this.textBoxInfo.Text = "The following have been downloaded from the handheld and added to QuickBooks:";
            // 
            // labelSalesReceipt
            // 
            this.labelSalesReceipt.AutoSize = true;
            this.labelSalesReceipt.Location = new System.Drawing.Point(30, 11);
            this.labelSalesReceipt.Name = "labelSalesReceipt";
            this.labelSalesReceipt.Size = new System.Drawing.Size(90, 13);
            this.labelSalesReceipt.TabIndex = 3;
            this.labelSalesReceipt.Text = "Sales Receipts";
            // 
            // labelInvoices
            // 
            this.labelInvoices.AutoSize = true;
            this.labelInvoices.Location = new System.Drawing.Point(30, 35);
            this.labelInvoices.Name = "labelInvoices";
            this.labelInvoices.Size = new System.Drawing.Size(59, 13);
            this.labelInvoices.TabIndex = 4;
            this.labelInvoices.Text = "Invoices ";
            // 
            // labelCustomer
            // 
            this.labelCustomer.AutoSize = true;
            this.labelCustomer.Location = new System.Drawing.Point(28, 62);
            this.labelCustomer.Name = "labelCustomer";
            this.labelCustomer.Size = new System.Drawing.Size(106, 13);
            this.labelCustomer.TabIndex = 5;
            this.labelCustomer.Text = "Customer Details";
            // 
            // labelItemReceipt
            // 
            this.labelItemReceipt.AutoSize = true;
            this.labelItemReceipt.Location = new System.Drawing.Point(30, 116);
            this.labelItemReceipt.Name = "labelItemReceipt";
            this.labelItemReceipt.Size = new System.Drawing.Size(86, 13);
            this.labelItemReceipt.TabIndex = 7;
            this.labelItemReceipt.Text = "Item Receipts";
            // 
            // panelSummary
            // 
            this.panelSummary.Controls.Add(this.labelSAtransactions);
            this.panelSummary.Controls.Add(this.labelItemInvoicetransactions);
            this.panelSummary.Controls.Add(this.labelItemReceipttrasactions);
            this.panelSummary.Controls.Add(this.labelCustomerPayTransactions);
            this.panelSummary.Controls.Add(this.labelcustomerRecords);
            this.panelSummary.Controls.Add(this.labelInvTransactions);
            this.panelSummary.Controls.Add(this.labelSalesReceiptTransactions);
            this.panelSummary.Controls.Add(this.labelSAValue);
            this.panelSummary.Controls.Add(this.labelItemInvoicesValue);
            this.panelSummary.Controls.Add(this.labelItemReceiptValue);
            this.panelSummary.Controls.Add(this.labelCustomerPaymentsValue);
            this.panelSummary.Controls.Add(this.labelCustomerDetailsValue);
            this.panelSummary.Controls.Add(this.labelInvoicesValue);
            this.panelSummary.Controls.Add(this.labelSalesReceiptValue);
            this.panelSummary.Controls.Add(this.labelhypen7);
            this.panelSummary.Controls.Add(this.labelhypen6);
            this.panelSummary.Controls.Add(this.labelhypen5);
            this.panelSummary.Controls.Add(this.labelhypen4);
            this.panelSummary.Controls.Add(this.labelhypen3);
            this.panelSummary.Controls.Add(this.labelhypen2);
            this.panelSummary.Controls.Add(this.labelhypen1);
            this.panelSummary.Controls.Add(this.labelCustomerPayments);
            this.panelSummary.Controls.Add(this.labelStockAdjustments);
            this.panelSummary.Controls.Add(this.labelItemInvoices);
            this.panelSummary.Controls.Add(this.labelSalesReceipt);
            this.panelSummary.Controls.Add(this.labelItemReceipt);
            this.panelSummary.Controls.Add(this.labelInvoices);
            this.panelSummary.Controls.Add(this.labelCustomer);
            this.panelSummary.Location = new System.Drawing.Point(55, 95);
            this.panelSummary.Name = "panelSummary";
            this.panelSummary.Size = new System.Drawing.Size(363, 217);
            this.panelSummary.TabIndex = 0;
            // 
            // labelSAtransactions
            // 
            this.labelSAtransactions.AutoSize = true;
            this.labelSAtransactions.Location = new System.Drawing.Point(225, 171);
            this.labelSAtransactions.Name = "labelSAtransactions";
            this.labelSAtransactions.Size = new System.Drawing.Size(76, 13);
            this.labelSAtransactions.TabIndex = 31;
            this.labelSAtransactions.Text = "transactions";
            // 
            // labelItemInvoicetransactions
            // 
            this.labelItemInvoicetransactions.AutoSize = true;
            this.labelItemInvoicetransactions.Location = new System.Drawing.Point(225, 143);
            this.labelItemInvoicetransactions.Name = "labelItemInvoicetransactions";
            this.labelItemInvoicetransactions.Size = new System.Drawing.Size(76, 13);
            this.labelItemInvoicetransactions.TabIndex = 30;
            this.labelItemInvoicetransactions.Text = "transactions";
            // 
            // labelItemReceipttrasactions
            // 
            this.labelItemReceipttrasactions.AutoSize = true;
            this.labelItemReceipttrasactions.Location = new System.Drawing.Point(225, 116);
            this.labelItemReceipttrasactions.Name = "labelItemReceipttrasactions";
            this.labelItemReceipttrasactions.Size = new System.Drawing.Size(76, 13);
            this.labelItemReceipttrasactions.TabIndex = 29;
            this.labelItemReceipttrasactions.Text = "transactions";
            // 
            // labelCustomerPayTransactions
            // 
            this.labelCustomerPayTransactions.AutoSize = true;
            this.labelCustomerPayTransactions.Location = new System.Drawing.Point(225, 88);
            this.labelCustomerPayTransactions.Name = "labelCustomerPayTransactions";
            this.labelCustomerPayTransactions.Size = new System.Drawing.Size(76, 13);
            this.labelCustomerPayTransactions.TabIndex = 28;
            this.labelCustomerPayTransactions.Text = "transactions";
            // 
            // labelcustomerRecords
            // 
            this.labelcustomerRecords.AutoSize = true;
            this.labelcustomerRecords.Location = new System.Drawing.Point(225, 62);
            this.labelcustomerRecords.Name = "labelcustomerRecords";
            this.labelcustomerRecords.Size = new System.Drawing.Size(50, 13);
            this.labelcustomerRecords.TabIndex = 27;
            this.labelcustomerRecords.Text = "records";
            // 
            // labelInvTransactions
            // 
            this.labelInvTransactions.AutoSize = true;
            this.labelInvTransactions.Location = new System.Drawing.Point(225, 35);
            this.labelInvTransactions.Name = "labelInvTransactions";
            this.labelInvTransactions.Size = new System.Drawing.Size(76, 13);
            this.labelInvTransactions.TabIndex = 26;
            this.labelInvTransactions.Text = "transactions";
            // 
            // labelSalesReceiptTransactions
            // 
            this.labelSalesReceiptTransactions.AutoSize = true;
            this.labelSalesReceiptTransactions.Location = new System.Drawing.Point(225, 11);
            this.labelSalesReceiptTransactions.Name = "labelSalesReceiptTransactions";
            this.labelSalesReceiptTransactions.Size = new System.Drawing.Size(76, 13);
            this.labelSalesReceiptTransactions.TabIndex = 25;
            this.labelSalesReceiptTransactions.Text = "transactions";
            // 
            // labelSAValue
            // 
            this.labelSAValue.AutoSize = true;
            this.labelSAValue.Location = new System.Drawing.Point(205, 171);
            this.labelSAValue.Name = "labelSAValue";
            this.labelSAValue.Size = new System.Drawing.Size(14, 13);
            this.labelSAValue.TabIndex = 24;
            this.labelSAValue.Text = "0";
            // 
            // labelItemInvoicesValue
            // 
            this.labelItemInvoicesValue.AutoSize = true;
            this.labelItemInvoicesValue.Location = new System.Drawing.Point(205, 143);
            this.labelItemInvoicesValue.Name = "labelItemInvoicesValue";
            this.labelItemInvoicesValue.Size = new System.Drawing.Size(14, 13);
            this.labelItemInvoicesValue.TabIndex = 23;
            this.labelItemInvoicesValue.Text = "0";
            // 
            // labelItemReceiptValue
            // 
            this.labelItemReceiptValue.AutoSize = true;
            this.labelItemReceiptValue.Location = new System.Drawing.Point(205, 116);
            this.labelItemReceiptValue.Name = "labelItemReceiptValue";
            this.labelItemReceiptValue.Size = new System.Drawing.Size(14, 13);
            this.labelItemReceiptValue.TabIndex = 22;
            this.labelItemReceiptValue.Text = "0";
            // 
            // labelCustomerPaymentsValue
            // 
            this.labelCustomerPaymentsValue.AutoSize = true;
            this.labelCustomerPaymentsValue.Location = new System.Drawing.Point(205, 88);
            this.labelCustomerPaymentsValue.Name = "labelCustomerPaymentsValue";
            this.labelCustomerPaymentsValue.Size = new System.Drawing.Size(14, 13);
            this.labelCustomerPaymentsValue.TabIndex = 21;
            this.labelCustomerPaymentsValue.Text = "0";
            // 
            // labelCustomerDetailsValue
            // 
            this.labelCustomerDetailsValue.AutoSize = true;
            this.labelCustomerDetailsValue.Location = new System.Drawing.Point(205, 62);
            this.labelCustomerDetailsValue.Name = "labelCustomerDetailsValue";
            this.labelCustomerDetailsValue.Size = new System.Drawing.Size(14, 13);
            this.labelCustomerDetailsValue.TabIndex = 20;
            this.labelCustomerDetailsValue.Text = "0";
            // 
            // labelInvoicesValue
            // 
            this.labelInvoicesValue.AutoSize = true;
            this.labelInvoicesValue.Location = new System.Drawing.Point(205, 35);
            this.labelInvoicesValue.Name = "labelInvoicesValue";
            this.labelInvoicesValue.Size = new System.Drawing.Size(14, 13);
            this.labelInvoicesValue.TabIndex = 19;
            this.labelInvoicesValue.Text = "0";
            // 
            // labelSalesReceiptValue
            // 
            this.labelSalesReceiptValue.AutoSize = true;
            this.labelSalesReceiptValue.Location = new System.Drawing.Point(205, 11);
            this.labelSalesReceiptValue.Name = "labelSalesReceiptValue";
            this.labelSalesReceiptValue.Size = new System.Drawing.Size(14, 13);
            this.labelSalesReceiptValue.TabIndex = 18;
            this.labelSalesReceiptValue.Text = "0";
            // 
            // labelhypen7
            // 
            this.labelhypen7.AutoSize = true;
            this.labelhypen7.Location = new System.Drawing.Point(167, 171);
            this.labelhypen7.Name = "labelhypen7";
            this.labelhypen7.Size = new System.Drawing.Size(12, 13);
            this.labelhypen7.TabIndex = 17;
            this.labelhypen7.Text = "-";
            // 
            // labelhypen6
            // 
            this.labelhypen6.AutoSize = true;
            this.labelhypen6.Location = new System.Drawing.Point(167, 143);
            this.labelhypen6.Name = "labelhypen6";
            this.labelhypen6.Size = new System.Drawing.Size(12, 13);
            this.labelhypen6.TabIndex = 16;
            this.labelhypen6.Text = "-";
            // 
            // labelhypen5
            // 
            this.labelhypen5.AutoSize = true;
            this.labelhypen5.Location = new System.Drawing.Point(167, 116);
            this.labelhypen5.Name = "labelhypen5";
            this.labelhypen5.Size = new System.Drawing.Size(12, 13);
            this.labelhypen5.TabIndex = 15;
            this.labelhypen5.Text = "-";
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
            // labelCustomerPayments
            // 
            this.labelCustomerPayments.AutoSize = true;
            this.labelCustomerPayments.Location = new System.Drawing.Point(28, 88);
            this.labelCustomerPayments.Name = "labelCustomerPayments";
            this.labelCustomerPayments.Size = new System.Drawing.Size(123, 13);
            this.labelCustomerPayments.TabIndex = 10;
            this.labelCustomerPayments.Text = "Customer Payments";
            // 
            // labelStockAdjustments
            // 
            this.labelStockAdjustments.AutoSize = true;
            this.labelStockAdjustments.Location = new System.Drawing.Point(30, 171);
            this.labelStockAdjustments.Name = "labelStockAdjustments";
            this.labelStockAdjustments.Size = new System.Drawing.Size(114, 13);
            this.labelStockAdjustments.TabIndex = 9;
            this.labelStockAdjustments.Text = "Stock Adjustments";
            // 
            // labelItemInvoices
            // 
            this.labelItemInvoices.AutoSize = true;
            this.labelItemInvoices.Location = new System.Drawing.Point(30, 143);
            this.labelItemInvoices.Name = "labelItemInvoices";
            this.labelItemInvoices.Size = new System.Drawing.Size(86, 13);
            this.labelItemInvoices.TabIndex = 8;
            this.labelItemInvoices.Text = "Item Invoices";
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(171, 327);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 9;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // CopyFromDeviceSummary
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(430, 377);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.panelSummary);
            this.Controls.Add(this.textBoxInfo);
            this.Controls.Add(this.labelHeader);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CopyFromDeviceSummary";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Copy from Handheld summary";
            this.Load += new System.EventHandler(this.CopyFromDeviceSummary_Load);
            this.panelSummary.ResumeLayout(false);
            this.panelSummary.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.TextBox textBoxInfo;
        private System.Windows.Forms.Label labelSalesReceipt;
        private System.Windows.Forms.Label labelInvoices;
        private System.Windows.Forms.Label labelCustomer;
        private System.Windows.Forms.Label labelItemReceipt;
        private System.Windows.Forms.Panel panelSummary;
        private System.Windows.Forms.Label labelItemInvoices;
        private System.Windows.Forms.Label labelStockAdjustments;
        private System.Windows.Forms.Label labelCustomerPayments;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label labelhypen1;
        private System.Windows.Forms.Label labelhypen4;
        private System.Windows.Forms.Label labelhypen3;
        private System.Windows.Forms.Label labelhypen2;
        private System.Windows.Forms.Label labelItemInvoicesValue;
        private System.Windows.Forms.Label labelItemReceiptValue;
        private System.Windows.Forms.Label labelCustomerPaymentsValue;
        private System.Windows.Forms.Label labelCustomerDetailsValue;
        private System.Windows.Forms.Label labelInvoicesValue;
        private System.Windows.Forms.Label labelSalesReceiptValue;
        private System.Windows.Forms.Label labelhypen7;
        private System.Windows.Forms.Label labelhypen6;
        private System.Windows.Forms.Label labelhypen5;
        private System.Windows.Forms.Label labelSAtransactions;
        private System.Windows.Forms.Label labelItemInvoicetransactions;
        private System.Windows.Forms.Label labelItemReceipttrasactions;
        private System.Windows.Forms.Label labelCustomerPayTransactions;
        private System.Windows.Forms.Label labelcustomerRecords;
        private System.Windows.Forms.Label labelInvTransactions;
        private System.Windows.Forms.Label labelSalesReceiptTransactions;
        private System.Windows.Forms.Label labelSAValue;
    }
}
