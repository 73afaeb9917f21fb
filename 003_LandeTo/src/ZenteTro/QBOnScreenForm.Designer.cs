namespace ZenteTro
{
    partial class QBOnScreenForm
    {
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ZenteTro.QBOnScreenForm));
            this.imgIcons = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnPause = new System.Windows.Forms.ToolStripButton();
            this.btnStart = new System.Windows.Forms.ToolStripButton();
            this.btnProperties = new System.Windows.Forms.ToolStripButton();
            this.lblBarcode = new System.Windows.Forms.Label();
            this.tlpBarcode = new System.Windows.Forms.ToolTip(this.components);
            this.lblTxnNumber = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.picStatus = new System.Windows.Forms.PictureBox();
            this.picLoading = new System.Windows.Forms.PictureBox();
            this.imgErorIcon = new System.Windows.Forms.ImageList(this.components);
            this.pnlPause = new System.Windows.Forms.Panel();
            this.picBtnPlay = new System.Windows.Forms.PictureBox();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLoading)).BeginInit();
            this.pnlPause.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picBtnPlay)).BeginInit();
            this.SuspendLayout();
            // 
            // imgIcons
            // 
            this.imgIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgIcons.ImageStream")));
            this.imgIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imgIcons.Images.SetKeyName(0, "ico_status_ok.jpg");
            this.imgIcons.Images.SetKeyName(1, "ico_status_error.jpg");
            this.imgIcons.Images.SetKeyName(2, "ico_status_alert.jpg");
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnPause,
            this.btnStart,
            this.btnProperties});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(211, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnPause
            // 
            this.btnPause.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnPause.Image = ((System.Drawing.Image)(resources.GetObject("btnPause.Image")));
            this.btnPause.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(23, 22);
            this.btnPause.Text = "Pause";
            this.btnPause.Click += new System.EventHandler(this.btnPause_Click);
            // 
            // btnStart
            // 
            this.btnStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnStart.Image = ((System.Drawing.Image)(resources.GetObject("btnStart.Image")));
            this.btnStart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(23, 22);
            this.btnStart.Text = "Run";
            this.btnStart.Visible = false;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnProperties
            // 
            this.btnProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnProperties.Image = ((System.Drawing.Image)(resources.GetObject("btnProperties.Image")));
            this.btnProperties.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnProperties.Name = "btnProperties";
            this.btnProperties.Size = new System.Drawing.Size(23, 22);
            this.btnProperties.Text = "Properties";
            this.btnProperties.Click += new System.EventHandler(this.btnProperties_Click);
            // 
            // lblBarcode
            // 
            this.lblBarcode.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblBarcode.ImageIndex = 0;
            this.lblBarcode.Location = new System.Drawing.Point(30, 70);
            this.lblBarcode.Name = "lblBarcode";
            this.lblBarcode.Size = new System.Drawing.Size(180, 25);
            this.lblBarcode.TabIndex = 2;
            this.lblBarcode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblTxnNumber
            // 
            this.lblTxnNumber.Location = new System.Drawing.Point(3, 29);
            this.lblTxnNumber.Name = "lblTxnNumber";
            this.lblTxnNumber.Size = new System.Drawing.Size(206, 27);
            this.lblTxnNumber.TabIndex = 3;
            // 
            // panel1
            // 
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Location = new System.Drawing.Point(0, 61);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(208, 1);
            this.panel1.TabIndex = 4;
            // 
            // picStatus
            // 
            this.picStatus.Location = new System.Drawing.Point(2, 70);
            this.picStatus.Name = "picStatus";
            this.picStatus.Size = new System.Drawing.Size(24, 24);
            this.picStatus.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picStatus.TabIndex = 5;
            this.picStatus.TabStop = false;
            // 
            // picLoading
            // 
            this.picLoading.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picLoading.Image = ((System.Drawing.Image)(resources.GetObject("picLoading.Image")));
            this.picLoading.Location = new System.Drawing.Point(2, 70);
            this.picLoading.Name = "picLoading";
            this.picLoading.Size = new System.Drawing.Size(24, 24);
            this.picLoading.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picLoading.TabIndex = 6;
            this.picLoading.TabStop = false;
            // 
            // imgErorIcon
            // 
            this.imgErorIcon.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgErorIcon.ImageStream")));
            this.imgErorIcon.TransparentColor = System.Drawing.Color.Transparent;
            this.imgErorIcon.Images.SetKeyName(0, "ico_status_error.jpg");
            // 
            // pnlPause
            // 
            this.pnlPause.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlPause.BackgroundImage")));
            this.pnlPause.Controls.Add(this.picBtnPlay);
            this.pnlPause.Location = new System.Drawing.Point(0, 1);
            this.pnlPause.Name = "pnlPause";
            this.pnlPause.Size = new System.Drawing.Size(211, 95);
            this.pnlPause.TabIndex = 9;
            this.pnlPause.Visible = false;
            // 
            // picBtnPlay
            // 
            this.picBtnPlay.Image = ((System.Drawing.Image)(resources.GetObject("picBtnPlay.Image")));
            this.picBtnPlay.Location = new System.Drawing.Point(83, 38);
            this.picBtnPlay.Name = "picBtnPlay";
            this.picBtnPlay.Size = new System.Drawing.Size(48, 48);
            this.picBtnPlay.TabIndex = 8;
            this.picBtnPlay.TabStop = false;
            this.picBtnPlay.Click += new System.EventHandler(this.picBtnPlay_Click);
            // 
            // QBOnScreenForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(211, 97);
            this.Controls.Add(this.pnlPause);
            this.Controls.Add(this.picStatus);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.lblTxnNumber);
            this.Controls.Add(this.lblBarcode);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.picLoading);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QBOnScreenForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Midi Barcode Scanner";
            this.TopMost = true;
            this.Deactivate += new System.EventHandler(this.QBOnScreenForm_Deactivate);
            this.Load += new System.EventHandler(this.QBOnScreenForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.QBOnScreenForm_FormClosing);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLoading)).EndInit();
            this.pnlPause.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picBtnPlay)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ImageList imgIcons;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnPause;
        private System.Windows.Forms.ToolStripButton btnStart;
        private System.Windows.Forms.ToolStripButton btnProperties;
        private System.Windows.Forms.Label lblBarcode;
        private System.Windows.Forms.ToolTip tlpBarcode;
        private System.Windows.Forms.Label lblTxnNumber;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox picStatus;
        private System.Windows.Forms.PictureBox picLoading;
        private System.Windows.Forms.ImageList imgErorIcon;
        private System.Windows.Forms.Panel pnlPause;
        private System.Windows.Forms.PictureBox picBtnPlay;
    }
}
