using System;
using System.Windows.Forms;

namespace Rewards
{
    /// <summary>
    /// Asks for the account that the stock-take adjustment is posted to, before the stock-take
    /// file is sent to QuickBooks. OK keeps it as CommonUtilities.AccountRefFullName.
    /// </summary>
    public class InventoryAdjustmentAccount : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelAccount;
        private System.Windows.Forms.TextBox textBoxAccount;
        private System.Windows.Forms.Button buttonOK;

        public InventoryAdjustmentAccount()
        {
            InitializeComponent();
            // The box opens with the account already stored, so pressing OK without typing keeps
            // the earlier value.
            textBoxAccount.Text = CommonUtilities.GetInstance().AccountRefFullName;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Only OK writes the value back. Closing the window another way leaves the stored
            // account as it was.
            CommonUtilities.GetInstance().AccountRefFullName = textBoxAccount.Text;
            Close();
        }

        private void InitializeComponent()
        {
            this.labelAccount = new System.Windows.Forms.Label();
            this.textBoxAccount = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelAccount
            // 
            this.labelAccount.AutoSize = true;
            this.labelAccount.Location = new System.Drawing.Point(14, 20);
            this.labelAccount.Name = "labelAccount";
            this.labelAccount.Text = "Adjustment account for the stock take :";
            // 
            // textBoxAccount
            // 
            this.textBoxAccount.Location = new System.Drawing.Point(17, 42);
            this.textBoxAccount.Name = "textBoxAccount";
            this.textBoxAccount.Size = new System.Drawing.Size(300, 21);
            this.textBoxAccount.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(242, 78);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // InventoryAdjustmentAccount
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(334, 116);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.textBoxAccount);
            this.Controls.Add(this.labelAccount);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InventoryAdjustmentAccount";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Inventory adjustment account";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
