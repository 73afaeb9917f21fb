using System.Data.SqlClient;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Interop.QBXMLRP2;

namespace Rewards
{
    partial class Rewards
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Rewards));
            this.msfile = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.qbToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.custToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.itemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.invoicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolExit = new System.Windows.Forms.ToolStripMenuItem();
            this.AdminToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DatabaseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.installBarcodeReaderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeBarcodeReaderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutLordaVexToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutRewardsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlmain = new System.Windows.Forms.Panel();
            this.pnlQbsync = new System.Windows.Forms.Panel();
            this.pnlCustomer = new System.Windows.Forms.Panel();
            this.pnlItem = new System.Windows.Forms.Panel();
            this.pnlItemDetails = new System.Windows.Forms.Panel();
            this.panelAbout = new System.Windows.Forms.Panel();
            this.labelQBFile = new System.Windows.Forms.Label();
            this.textBoxQBFileName = new System.Windows.Forms.TextBox();
            this.btnConnect = new System.Windows.Forms.Button();
            this.linkLblQBConnect = new System.Windows.Forms.LinkLabel();
            this.btnUpdateQBLists = new System.Windows.Forms.Button();
            this.lbllastsync = new System.Windows.Forms.Label();
            this.lblbtnEnable = new System.Windows.Forms.Label();
            this.btnViewlogs = new System.Windows.Forms.Button();
            this.btnSyncDevice = new System.Windows.Forms.Button();
            this.linklblHandheld = new System.Windows.Forms.LinkLabel();
            this.linLblInstallScanner = new System.Windows.Forms.LinkLabel();
            this.panelLoad = new System.Windows.Forms.Panel();
            this.pictureBoxLoad1 = new System.Windows.Forms.PictureBox();
            this.pnlSyncHandle = new System.Windows.Forms.Panel();
            this.labelDeviceStatus = new System.Windows.Forms.Label();
            this.lblStatus = new System.Windows.Forms.Label();
            this.gbCopytoDevice = new System.Windows.Forms.GroupBox();
            this.chkPurchaseOrder = new System.Windows.Forms.CheckBox();
            this.chkSalesOrder = new System.Windows.Forms.CheckBox();
            this.groupBoxTransType = new System.Windows.Forms.GroupBox();
            this.rdoTranAll = new System.Windows.Forms.RadioButton();
            this.rdoTranLastDay = new System.Windows.Forms.RadioButton();
            this.rdoTranLastWeek = new System.Windows.Forms.RadioButton();
            this.rdoTranLastMonth = new System.Windows.Forms.RadioButton();
            this.rdoTranLastYear = new System.Windows.Forms.RadioButton();
            this.btnCopytoDevice = new System.Windows.Forms.Button();
            this.btnCopyFromDevice = new System.Windows.Forms.Button();
            this.pnlViewLogs = new System.Windows.Forms.Panel();
            this.gvViewLoges = new System.Windows.Forms.DataGridView();
            this.labelCustType = new System.Windows.Forms.Label();
            this.cbCustomerType = new System.Windows.Forms.ComboBox();
            this.labelSearchBy = new System.Windows.Forms.Label();
            this.cbSerchleast = new System.Windows.Forms.ComboBox();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.dtSerch = new System.Windows.Forms.DateTimePicker();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnClare = new System.Windows.Forms.Button();
            this.chkAllFoundOnHandheld = new System.Windows.Forms.CheckBox();
            this.gvCustomerName = new System.Windows.Forms.DataGridView();
            this.gvPoints = new System.Windows.Forms.DataGridView();
            this.colPointDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPointType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPointRef = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPointValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colPointBalance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.labelLastName = new System.Windows.Forms.Label();
            this.txtLastName = new System.Windows.Forms.TextBox();
            this.labelCustomerType = new System.Windows.Forms.Label();
            this.txtCustomerType = new System.Windows.Forms.TextBox();
            this.labelAccountno = new System.Windows.Forms.Label();
            this.txtAccountno = new System.Windows.Forms.TextBox();
            this.labelBalance = new System.Windows.Forms.Label();
            this.txtBalance = new System.Windows.Forms.TextBox();
            this.labelPhone = new System.Windows.Forms.Label();
            this.txtPhone = new System.Windows.Forms.TextBox();
            this.labelAltPhone = new System.Windows.Forms.Label();
            this.txtAltPhone = new System.Windows.Forms.TextBox();
            this.labelFax = new System.Windows.Forms.Label();
            this.txtFax = new System.Windows.Forms.TextBox();
            this.labelEmail = new System.Windows.Forms.Label();
            this.lblEmail = new System.Windows.Forms.Label();
            this.labelAddress = new System.Windows.Forms.Label();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.txtAddress1 = new System.Windows.Forms.TextBox();
            this.txtAddress2 = new System.Windows.Forms.TextBox();
            this.labelAddress3 = new System.Windows.Forms.Label();
            this.txtAddress3 = new System.Windows.Forms.TextBox();
            this.labelState = new System.Windows.Forms.Label();
            this.txtState = new System.Windows.Forms.TextBox();
            this.labelPostalCode = new System.Windows.Forms.Label();
            this.txtPostalCode = new System.Windows.Forms.TextBox();
            this.labelCountry = new System.Windows.Forms.Label();
            this.txtCountry = new System.Windows.Forms.TextBox();
            this.labelDirectDebit = new System.Windows.Forms.Label();
            this.txtDirectDebit = new System.Windows.Forms.TextBox();
            this.labelCreditCard = new System.Windows.Forms.Label();
            this.txtCreditCard = new System.Windows.Forms.TextBox();
            this.labelAmexDinner = new System.Windows.Forms.Label();
            this.txtAmexDinner = new System.Windows.Forms.TextBox();
            this.chkIsHandeled = new System.Windows.Forms.CheckBox();
            this.lblhidedate = new System.Windows.Forms.Label();
            this.panelCustLoad = new System.Windows.Forms.Panel();
            this.pictureBoxCust1 = new System.Windows.Forms.PictureBox();
            this.dgvitem = new System.Windows.Forms.DataGridView();
            this.labelItemName = new System.Windows.Forms.Label();
            this.txtItemName = new System.Windows.Forms.TextBox();
            this.labelDiscription = new System.Windows.Forms.Label();
            this.txtDiscription = new System.Windows.Forms.TextBox();
            this.labelRate = new System.Windows.Forms.Label();
            this.txtRate = new System.Windows.Forms.TextBox();
            this.labelItemType = new System.Windows.Forms.Label();
            this.textBoxItemType = new System.Windows.Forms.TextBox();
            this.labelBarcode = new System.Windows.Forms.Label();
            this.textBoxBarcode = new System.Windows.Forms.TextBox();
            this.chkItemIsInactive = new System.Windows.Forms.CheckBox();
            this.chkSubmit = new System.Windows.Forms.CheckBox();
            this.cbSubmitOF = new System.Windows.Forms.ComboBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labelProductName = new System.Windows.Forms.Label();
            this.labelProductNameValue = new System.Windows.Forms.Label();
            this.labelBuildNumber = new System.Windows.Forms.Label();
            this.labelBuildNumbervalue = new System.Windows.Forms.Label();
            this.buttonLicenseInfo = new System.Windows.Forms.Button();
            this.linkLabelBuy = new System.Windows.Forms.LinkLabel();
            this.linkLabelSupport = new System.Windows.Forms.LinkLabel();
            this.linkLabelZed = new System.Windows.Forms.LinkLabel();
            this.colClientID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colErrorMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTimeOfError = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCustomerListID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCustomerName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colBalance = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCustomerHandheld = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colPoints = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colItemList = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.QBListID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.IsActive = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FullName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSalesDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SalesPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAmountsIncTax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DateCreated = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DateModified = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colItemHandheld = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colBarcode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.backgroundWorkerCustLoad = new System.ComponentModel.BackgroundWorker();
            this.msfile.SuspendLayout();
            this.pnlmain.SuspendLayout();
            this.pnlQbsync.SuspendLayout();
            this.pnlCustomer.SuspendLayout();
            this.pnlItem.SuspendLayout();
            this.pnlItemDetails.SuspendLayout();
            this.panelAbout.SuspendLayout();
            this.panelLoad.SuspendLayout();
            this.pnlSyncHandle.SuspendLayout();
            this.gbCopytoDevice.SuspendLayout();
            this.groupBoxTransType.SuspendLayout();
            this.pnlViewLogs.SuspendLayout();
            this.panelCustLoad.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvViewLoges)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCustomerName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvPoints)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvitem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoad1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCust1)).BeginInit();
            this.SuspendLayout();
            // 
            // msfile
            // 
            this.msfile.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.AdminToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.msfile.Location = new System.Drawing.Point(0, 0);
            this.msfile.Name = "msfile";
            this.msfile.Size = new System.Drawing.Size(784, 24);
            this.msfile.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.qbToolStripMenuItem,
            this.custToolStripMenuItem,
            this.itemToolStripMenuItem,
            this.invoicesToolStripMenuItem,
            this.exitToolExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "&File";
            this.fileToolStripMenuItem.Click += new System.EventHandler(this.fileToolStripMenuItem_Click);
            // 
            // qbToolStripMenuItem
            // 
            this.qbToolStripMenuItem.Name = "qbToolStripMenuItem";
            this.qbToolStripMenuItem.Text = "&QuickBooks";
            this.qbToolStripMenuItem.Click += new System.EventHandler(this.qbToolStripMenuItem_Click);
            // 
            // custToolStripMenuItem
            // 
            this.custToolStripMenuItem.Name = "custToolStripMenuItem";
            this.custToolStripMenuItem.Text = "&Customers";
            this.custToolStripMenuItem.Click += new System.EventHandler(this.custToolStripMenuItem_Click);
            // 
            // itemToolStripMenuItem
            // 
            this.itemToolStripMenuItem.Name = "itemToolStripMenuItem";
            this.itemToolStripMenuItem.Text = "&Items";
            this.itemToolStripMenuItem.Click += new System.EventHandler(this.itemToolStripMenuItem_Click);
            // 
            // invoicesToolStripMenuItem
            // 
            this.invoicesToolStripMenuItem.Name = "invoicesToolStripMenuItem";
            this.invoicesToolStripMenuItem.Text = "In&voices";
            this.invoicesToolStripMenuItem.Click += new System.EventHandler(this.invoicesToolStripMenuItem_Click);
            // 
            // exitToolExit
            // 
            this.exitToolExit.Name = "exitToolExit";
            this.exitToolExit.Text = "E&xit";
            this.exitToolExit.Click += new System.EventHandler(this.exitToolExit_Click);
            // 
            // AdminToolStripMenuItem
            // 
            this.AdminToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DatabaseToolStripMenuItem,
            this.installBarcodeReaderToolStripMenuItem,
            this.removeBarcodeReaderToolStripMenuItem});
            this.AdminToolStripMenuItem.Name = "AdminToolStripMenuItem";
            this.AdminToolStripMenuItem.Text = "&Admin";
            // 
            // DatabaseToolStripMenuItem
            // 
            this.DatabaseToolStripMenuItem.Name = "DatabaseToolStripMenuItem";
            this.DatabaseToolStripMenuItem.Text = "&Database";
            this.DatabaseToolStripMenuItem.Click += new System.EventHandler(this.DatabaseToolStripMenuItem_Click);
            // 
            // installBarcodeReaderToolStripMenuItem
            // 
            this.installBarcodeReaderToolStripMenuItem.Name = "installBarcodeReaderToolStripMenuItem";
            this.installBarcodeReaderToolStripMenuItem.Text = "&Install Barcode Reader";
            this.installBarcodeReaderToolStripMenuItem.Click += new System.EventHandler(this.installBarcodeReaderToolStripMenuItem_Click);
            // 
            // removeBarcodeReaderToolStripMenuItem
            // 
            this.removeBarcodeReaderToolStripMenuItem.Name = "removeBarcodeReaderToolStripMenuItem";
            this.removeBarcodeReaderToolStripMenuItem.Text = "&Remove Barcode Reader";
            this.removeBarcodeReaderToolStripMenuItem.Click += new System.EventHandler(this.removeBarcodeReaderToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutLordaVexToolStripMenuItem,
            this.aboutRewardsToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "&Help";
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click);
            // 
            // aboutLordaVexToolStripMenuItem
            // 
            this.aboutLordaVexToolStripMenuItem.Name = "aboutLordaVexToolStripMenuItem";
            this.aboutLordaVexToolStripMenuItem.Text = "&About LordaVex";
            this.aboutLordaVexToolStripMenuItem.Click += new System.EventHandler(this.aboutLordaVexToolStripMenuItem_Click);
            // 
            // aboutRewardsToolStripMenuItem
            // 
            this.aboutRewardsToolStripMenuItem.Name = "aboutRewardsToolStripMenuItem";
            this.aboutRewardsToolStripMenuItem.Text = "About &Rewards";
            this.aboutRewardsToolStripMenuItem.Click += new System.EventHandler(this.aboutRewardsToolStripMenuItem_Click);
            // 
            // pnlmain
            // 
            this.pnlmain.Controls.Add(this.panelAbout);
            this.pnlmain.Controls.Add(this.pnlItemDetails);
            this.pnlmain.Controls.Add(this.pnlItem);
            this.pnlmain.Controls.Add(this.pnlCustomer);
            this.pnlmain.Controls.Add(this.pnlQbsync);
            this.pnlmain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlmain.Name = "pnlmain";
            this.pnlmain.TabIndex = 0;
            // 
            // pnlQbsync
            // 
            this.pnlQbsync.Controls.Add(this.pnlViewLogs);
            this.pnlQbsync.Controls.Add(this.pnlSyncHandle);
            this.pnlQbsync.Controls.Add(this.panelLoad);
            this.pnlQbsync.Controls.Add(this.linLblInstallScanner);
            this.pnlQbsync.Controls.Add(this.linklblHandheld);
            this.pnlQbsync.Controls.Add(this.btnSyncDevice);
            this.pnlQbsync.Controls.Add(this.btnViewlogs);
            this.pnlQbsync.Controls.Add(this.lblbtnEnable);
            this.pnlQbsync.Controls.Add(this.lbllastsync);
            this.pnlQbsync.Controls.Add(this.btnUpdateQBLists);
            this.pnlQbsync.Controls.Add(this.linkLblQBConnect);
            this.pnlQbsync.Controls.Add(this.btnConnect);
            this.pnlQbsync.Controls.Add(this.textBoxQBFileName);
            this.pnlQbsync.Controls.Add(this.labelQBFile);
            this.pnlQbsync.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlQbsync.Name = "pnlQbsync";
            this.pnlQbsync.TabIndex = 0;
            // 
            // pnlCustomer
            // 
            this.pnlCustomer.Controls.Add(this.panelCustLoad);
            this.pnlCustomer.Controls.Add(this.lblhidedate);
            this.pnlCustomer.Controls.Add(this.chkIsHandeled);
            this.pnlCustomer.Controls.Add(this.txtAmexDinner);
            this.pnlCustomer.Controls.Add(this.labelAmexDinner);
            this.pnlCustomer.Controls.Add(this.txtCreditCard);
            this.pnlCustomer.Controls.Add(this.labelCreditCard);
            this.pnlCustomer.Controls.Add(this.txtDirectDebit);
            this.pnlCustomer.Controls.Add(this.labelDirectDebit);
            this.pnlCustomer.Controls.Add(this.txtCountry);
            this.pnlCustomer.Controls.Add(this.labelCountry);
            this.pnlCustomer.Controls.Add(this.txtPostalCode);
            this.pnlCustomer.Controls.Add(this.labelPostalCode);
            this.pnlCustomer.Controls.Add(this.txtState);
            this.pnlCustomer.Controls.Add(this.labelState);
            this.pnlCustomer.Controls.Add(this.txtAddress3);
            this.pnlCustomer.Controls.Add(this.labelAddress3);
            this.pnlCustomer.Controls.Add(this.txtAddress2);
            this.pnlCustomer.Controls.Add(this.txtAddress1);
            this.pnlCustomer.Controls.Add(this.txtAddress);
            this.pnlCustomer.Controls.Add(this.labelAddress);
            this.pnlCustomer.Controls.Add(this.lblEmail);
            this.pnlCustomer.Controls.Add(this.labelEmail);
            this.pnlCustomer.Controls.Add(this.txtFax);
            this.pnlCustomer.Controls.Add(this.labelFax);
            this.pnlCustomer.Controls.Add(this.txtAltPhone);
            this.pnlCustomer.Controls.Add(this.labelAltPhone);
            this.pnlCustomer.Controls.Add(this.txtPhone);
            this.pnlCustomer.Controls.Add(this.labelPhone);
            this.pnlCustomer.Controls.Add(this.txtBalance);
            this.pnlCustomer.Controls.Add(this.labelBalance);
            this.pnlCustomer.Controls.Add(this.txtAccountno);
            this.pnlCustomer.Controls.Add(this.labelAccountno);
            this.pnlCustomer.Controls.Add(this.txtCustomerType);
            this.pnlCustomer.Controls.Add(this.labelCustomerType);
            this.pnlCustomer.Controls.Add(this.txtLastName);
            this.pnlCustomer.Controls.Add(this.labelLastName);
            this.pnlCustomer.Controls.Add(this.txtName);
            this.pnlCustomer.Controls.Add(this.labelName);
            this.pnlCustomer.Controls.Add(this.gvCustomerName);
            this.pnlCustomer.Controls.Add(this.gvPoints);
            this.pnlCustomer.Controls.Add(this.chkAllFoundOnHandheld);
            this.pnlCustomer.Controls.Add(this.btnClare);
            this.pnlCustomer.Controls.Add(this.btnRefresh);
            this.pnlCustomer.Controls.Add(this.btnSearch);
            this.pnlCustomer.Controls.Add(this.dtSerch);
            this.pnlCustomer.Controls.Add(this.txtSearch);
            this.pnlCustomer.Controls.Add(this.cbSerchleast);
            this.pnlCustomer.Controls.Add(this.labelSearchBy);
            this.pnlCustomer.Controls.Add(this.cbCustomerType);
            this.pnlCustomer.Controls.Add(this.labelCustType);
            this.pnlCustomer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlCustomer.Name = "pnlCustomer";
            this.pnlCustomer.TabIndex = 1;
            this.pnlCustomer.Visible = false;
            // 
            // pnlItem
            // 
            this.pnlItem.Controls.Add(this.dgvitem);
            this.pnlItem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlItem.Name = "pnlItem";
            this.pnlItem.TabIndex = 2;
            this.pnlItem.Visible = false;
            // 
            // pnlItemDetails
            // 
            this.pnlItemDetails.Controls.Add(this.btnCancel);
            this.pnlItemDetails.Controls.Add(this.btnOk);
            this.pnlItemDetails.Controls.Add(this.cbSubmitOF);
            this.pnlItemDetails.Controls.Add(this.chkSubmit);
            this.pnlItemDetails.Controls.Add(this.chkItemIsInactive);
            this.pnlItemDetails.Controls.Add(this.textBoxBarcode);
            this.pnlItemDetails.Controls.Add(this.labelBarcode);
            this.pnlItemDetails.Controls.Add(this.textBoxItemType);
            this.pnlItemDetails.Controls.Add(this.labelItemType);
            this.pnlItemDetails.Controls.Add(this.txtRate);
            this.pnlItemDetails.Controls.Add(this.labelRate);
            this.pnlItemDetails.Controls.Add(this.txtDiscription);
            this.pnlItemDetails.Controls.Add(this.labelDiscription);
            this.pnlItemDetails.Controls.Add(this.txtItemName);
            this.pnlItemDetails.Controls.Add(this.labelItemName);
            this.pnlItemDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlItemDetails.Name = "pnlItemDetails";
            this.pnlItemDetails.TabIndex = 3;
            this.pnlItemDetails.Visible = false;
            // 
            // panelAbout
            // 
            this.panelAbout.Controls.Add(this.linkLabelZed);
            this.panelAbout.Controls.Add(this.linkLabelSupport);
            this.panelAbout.Controls.Add(this.linkLabelBuy);
            this.panelAbout.Controls.Add(this.buttonLicenseInfo);
            this.panelAbout.Controls.Add(this.labelBuildNumbervalue);
            this.panelAbout.Controls.Add(this.labelBuildNumber);
            this.panelAbout.Controls.Add(this.labelProductNameValue);
            this.panelAbout.Controls.Add(this.labelProductName);
            this.panelAbout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAbout.Name = "panelAbout";
            this.panelAbout.TabIndex = 4;
            this.panelAbout.Visible = false;
            // 
            // labelQBFile
            // 
            this.labelQBFile.AutoSize = true;
            this.labelQBFile.Location = new System.Drawing.Point(20, 20);
            this.labelQBFile.Name = "labelQBFile";
            this.labelQBFile.Text = "QuickBooks company file :";
            // 
            // textBoxQBFileName
            // 
            this.textBoxQBFileName.Location = new System.Drawing.Point(20, 40);
            this.textBoxQBFileName.Name = "textBoxQBFileName";
            this.textBoxQBFileName.ReadOnly = true;
            this.textBoxQBFileName.Size = new System.Drawing.Size(400, 21);
            this.textBoxQBFileName.TabIndex = 1;
            // 
            // btnConnect
            // 
            this.btnConnect.Location = new System.Drawing.Point(430, 39);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new System.Drawing.Size(100, 23);
            this.btnConnect.TabIndex = 2;
            this.btnConnect.Text = "Connect";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
            // 
            // linkLblQBConnect
            // 
            this.linkLblQBConnect.AutoSize = true;
            this.linkLblQBConnect.Location = new System.Drawing.Point(540, 44);
            this.linkLblQBConnect.Name = "linkLblQBConnect";
            this.linkLblQBConnect.TabIndex = 3;
            this.linkLblQBConnect.TabStop = true;
            this.linkLblQBConnect.Text = "How to connect to QuickBooks?";
            this.linkLblQBConnect.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLblQBConnect_LinkClicked);
            // 
            // btnUpdateQBLists
            // 
            this.btnUpdateQBLists.Location = new System.Drawing.Point(20, 80);
            this.btnUpdateQBLists.Name = "btnUpdateQBLists";
            this.btnUpdateQBLists.Size = new System.Drawing.Size(130, 23);
            this.btnUpdateQBLists.TabIndex = 4;
            this.btnUpdateQBLists.Text = "Update lists";
            this.btnUpdateQBLists.UseVisualStyleBackColor = true;
            this.btnUpdateQBLists.Click += new System.EventHandler(this.btnUpdateQBLists_Click);
            this.btnUpdateQBLists.MouseMove += new System.Windows.Forms.MouseEventHandler(this.btnSynclists_MouseMove);
            this.btnUpdateQBLists.MouseLeave += new System.EventHandler(this.btnSynclists_MouseLeave);
            // 
            // lbllastsync
            // 
            this.lbllastsync.AutoSize = true;
            this.lbllastsync.Location = new System.Drawing.Point(160, 85);
            this.lbllastsync.Name = "lbllastsync";
            this.lbllastsync.Text = "Last Updated :";
            // 
            // lblbtnEnable
            // 
            this.lblbtnEnable.AutoSize = true;
            this.lblbtnEnable.ForeColor = System.Drawing.Color.Maroon;
            this.lblbtnEnable.Location = new System.Drawing.Point(160, 105);
            this.lblbtnEnable.Name = "lblbtnEnable";
            this.lblbtnEnable.Text = "You have updated list today";
            this.lblbtnEnable.Visible = false;
            // 
            // btnViewlogs
            // 
            this.btnViewlogs.Location = new System.Drawing.Point(20, 130);
            this.btnViewlogs.Name = "btnViewlogs";
            this.btnViewlogs.Size = new System.Drawing.Size(130, 23);
            this.btnViewlogs.TabIndex = 7;
            this.btnViewlogs.Text = "View logs";
            this.btnViewlogs.UseVisualStyleBackColor = true;
            this.btnViewlogs.Click += new System.EventHandler(this.btnViewlogs_Click);
            // 
            // btnSyncDevice
            // 
            this.btnSyncDevice.Location = new System.Drawing.Point(20, 170);
            this.btnSyncDevice.Name = "btnSyncDevice";
            this.btnSyncDevice.Size = new System.Drawing.Size(130, 23);
            this.btnSyncDevice.TabIndex = 8;
            this.btnSyncDevice.Text = "Handheld";
            this.btnSyncDevice.UseVisualStyleBackColor = true;
            this.btnSyncDevice.Click += new System.EventHandler(this.btnSyncDevice_Click);
            // 
            // linklblHandheld
            // 
            this.linklblHandheld.AutoSize = true;
            this.linklblHandheld.Location = new System.Drawing.Point(20, 205);
            this.linklblHandheld.Name = "linklblHandheld";
            this.linklblHandheld.TabIndex = 9;
            this.linklblHandheld.TabStop = true;
            this.linklblHandheld.Text = "How to sync the handheld?";
            this.linklblHandheld.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linklblHandheld_LinkClicked);
            // 
            // linLblInstallScanner
            // 
            this.linLblInstallScanner.AutoSize = true;
            this.linLblInstallScanner.Location = new System.Drawing.Point(20, 230);
            this.linLblInstallScanner.Name = "linLblInstallScanner";
            this.linLblInstallScanner.TabIndex = 10;
            this.linLblInstallScanner.TabStop = true;
            this.linLblInstallScanner.Text = "How to install the barcode scanner?";
            this.linLblInstallScanner.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linLblInstallScanner_LinkClicked);
            // 
            // panelLoad
            // 
            this.panelLoad.Controls.Add(this.pictureBoxLoad1);
            this.panelLoad.Location = new System.Drawing.Point(560, 80);
            this.panelLoad.Name = "panelLoad";
            this.panelLoad.Size = new System.Drawing.Size(200, 30);
            this.panelLoad.TabIndex = 11;
            this.panelLoad.Visible = false;
            // 
            // pictureBoxLoad1
            // 
            this.pictureBoxLoad1.Image = global::Rewards.Properties.Resources.loading2;
            this.pictureBoxLoad1.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxLoad1.Name = "pictureBoxLoad1";
            this.pictureBoxLoad1.Size = new System.Drawing.Size(200, 30);
            this.pictureBoxLoad1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxLoad1.TabStop = false;
            this.pictureBoxLoad1.Visible = false;
            // 
            // pnlSyncHandle
            // 
            this.pnlSyncHandle.Controls.Add(this.gbCopytoDevice);
            this.pnlSyncHandle.Controls.Add(this.lblStatus);
            this.pnlSyncHandle.Controls.Add(this.labelDeviceStatus);
            this.pnlSyncHandle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlSyncHandle.Location = new System.Drawing.Point(320, 120);
            this.pnlSyncHandle.Name = "pnlSyncHandle";
            this.pnlSyncHandle.Size = new System.Drawing.Size(450, 225);
            this.pnlSyncHandle.TabIndex = 12;
            // 
            // labelDeviceStatus
            // 
            this.labelDeviceStatus.AutoSize = true;
            this.labelDeviceStatus.Location = new System.Drawing.Point(10, 10);
            this.labelDeviceStatus.Name = "labelDeviceStatus";
            this.labelDeviceStatus.Text = "Handheld status :";
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(120, 10);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Text = "Not Connected";
            // 
            // gbCopytoDevice
            // 
            this.gbCopytoDevice.Controls.Add(this.btnCopyFromDevice);
            this.gbCopytoDevice.Controls.Add(this.btnCopytoDevice);
            this.gbCopytoDevice.Controls.Add(this.groupBoxTransType);
            this.gbCopytoDevice.Controls.Add(this.chkSalesOrder);
            this.gbCopytoDevice.Controls.Add(this.chkPurchaseOrder);
            this.gbCopytoDevice.Location = new System.Drawing.Point(10, 35);
            this.gbCopytoDevice.Name = "gbCopytoDevice";
            this.gbCopytoDevice.Size = new System.Drawing.Size(425, 180);
            this.gbCopytoDevice.TabIndex = 2;
            this.gbCopytoDevice.TabStop = false;
            this.gbCopytoDevice.Text = "Handheld";
            // 
            // chkPurchaseOrder
            // 
            this.chkPurchaseOrder.AutoSize = true;
            this.chkPurchaseOrder.Location = new System.Drawing.Point(15, 25);
            this.chkPurchaseOrder.Name = "chkPurchaseOrder";
            this.chkPurchaseOrder.TabIndex = 0;
            this.chkPurchaseOrder.Text = "Purchase orders";
            this.chkPurchaseOrder.UseVisualStyleBackColor = true;
            this.chkPurchaseOrder.CheckedChanged += new System.EventHandler(this.chkPurchaseOrder_CheckedChanged);
            // 
            // chkSalesOrder
            // 
            this.chkSalesOrder.AutoSize = true;
            this.chkSalesOrder.Location = new System.Drawing.Point(15, 50);
            this.chkSalesOrder.Name = "chkSalesOrder";
            this.chkSalesOrder.TabIndex = 1;
            this.chkSalesOrder.Text = "Sales orders";
            this.chkSalesOrder.UseVisualStyleBackColor = true;
            this.chkSalesOrder.CheckedChanged += new System.EventHandler(this.chkSalesOrder_CheckedChanged);
            // 
            // groupBoxTransType
            // 
            this.groupBoxTransType.Controls.Add(this.rdoTranLastYear);
            this.groupBoxTransType.Controls.Add(this.rdoTranLastMonth);
            this.groupBoxTransType.Controls.Add(this.rdoTranLastWeek);
            this.groupBoxTransType.Controls.Add(this.rdoTranLastDay);
            this.groupBoxTransType.Controls.Add(this.rdoTranAll);
            this.groupBoxTransType.Enabled = false;
            this.groupBoxTransType.Location = new System.Drawing.Point(160, 15);
            this.groupBoxTransType.Name = "groupBoxTransType";
            this.groupBoxTransType.Size = new System.Drawing.Size(250, 110);
            this.groupBoxTransType.TabIndex = 2;
            this.groupBoxTransType.TabStop = false;
            this.groupBoxTransType.Text = "Transactions of";
            // 
            // rdoTranAll
            // 
            this.rdoTranAll.AutoSize = true;
            this.rdoTranAll.Location = new System.Drawing.Point(15, 20);
            this.rdoTranAll.Name = "rdoTranAll";
            this.rdoTranAll.TabIndex = 0;
            this.rdoTranAll.TabStop = true;
            this.rdoTranAll.Text = "All";
            this.rdoTranAll.UseVisualStyleBackColor = true;
            // 
            // rdoTranLastDay
            // 
            this.rdoTranLastDay.AutoSize = true;
            this.rdoTranLastDay.Location = new System.Drawing.Point(15, 45);
            this.rdoTranLastDay.Name = "rdoTranLastDay";
            this.rdoTranLastDay.TabIndex = 1;
            this.rdoTranLastDay.TabStop = true;
            this.rdoTranLastDay.Text = "Last day";
            this.rdoTranLastDay.UseVisualStyleBackColor = true;
            // 
            // rdoTranLastWeek
            // 
            this.rdoTranLastWeek.AutoSize = true;
            this.rdoTranLastWeek.Location = new System.Drawing.Point(15, 70);
            this.rdoTranLastWeek.Name = "rdoTranLastWeek";
            this.rdoTranLastWeek.TabIndex = 2;
            this.rdoTranLastWeek.TabStop = true;
            this.rdoTranLastWeek.Text = "Last week";
            this.rdoTranLastWeek.UseVisualStyleBackColor = true;
            // 
            // rdoTranLastMonth
            // 
            this.rdoTranLastMonth.AutoSize = true;
            this.rdoTranLastMonth.Location = new System.Drawing.Point(130, 20);
            this.rdoTranLastMonth.Name = "rdoTranLastMonth";
            this.rdoTranLastMonth.TabIndex = 3;
            this.rdoTranLastMonth.TabStop = true;
            this.rdoTranLastMonth.Text = "Last month";
            this.rdoTranLastMonth.UseVisualStyleBackColor = true;
            // 
            // rdoTranLastYear
            // 
            this.rdoTranLastYear.AutoSize = true;
            this.rdoTranLastYear.Location = new System.Drawing.Point(130, 45);
            this.rdoTranLastYear.Name = "rdoTranLastYear";
            this.rdoTranLastYear.TabIndex = 4;
            this.rdoTranLastYear.TabStop = true;
            this.rdoTranLastYear.Text = "Last year";
            this.rdoTranLastYear.UseVisualStyleBackColor = true;
            // 
            // btnCopytoDevice
            // 
            this.btnCopytoDevice.Location = new System.Drawing.Point(15, 140);
            this.btnCopytoDevice.Name = "btnCopytoDevice";
            this.btnCopytoDevice.Size = new System.Drawing.Size(180, 23);
            this.btnCopytoDevice.TabIndex = 3;
            this.btnCopytoDevice.Text = "Copy to handheld";
            this.btnCopytoDevice.UseVisualStyleBackColor = true;
            this.btnCopytoDevice.Click += new System.EventHandler(this.btnCopytoDevice_Click);
            // 
            // btnCopyFromDevice
            // 
            this.btnCopyFromDevice.Location = new System.Drawing.Point(215, 140);
            this.btnCopyFromDevice.Name = "btnCopyFromDevice";
            this.btnCopyFromDevice.Size = new System.Drawing.Size(180, 23);
            this.btnCopyFromDevice.TabIndex = 4;
            this.btnCopyFromDevice.Text = "Copy from handheld";
            this.btnCopyFromDevice.UseVisualStyleBackColor = true;
            this.btnCopyFromDevice.Click += new System.EventHandler(this.btnCopyFromDevice_Click);
            // 
            // pnlViewLogs
            // 
            this.pnlViewLogs.Controls.Add(this.gvViewLoges);
            this.pnlViewLogs.Location = new System.Drawing.Point(20, 360);
            this.pnlViewLogs.Name = "pnlViewLogs";
            this.pnlViewLogs.Size = new System.Drawing.Size(750, 190);
            this.pnlViewLogs.TabIndex = 13;
            // 
            // gvViewLoges
            // 
            this.gvViewLoges.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colClientID,
            this.colErrorMessage,
            this.colTimeOfError});
            this.gvViewLoges.AllowUserToAddRows = false;
            this.gvViewLoges.AllowUserToDeleteRows = false;
            this.gvViewLoges.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvViewLoges.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gvViewLoges.Name = "gvViewLoges";
            this.gvViewLoges.ReadOnly = true;
            this.gvViewLoges.TabIndex = 0;
            this.gvViewLoges.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gvViewLoges_ColumnHeaderMouseClick);
            this.gvViewLoges.ColumnHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.gvViewLoges_ColumnHeaderMouseDoubleClick);
            // 
            // labelCustType
            // 
            this.labelCustType.AutoSize = true;
            this.labelCustType.Location = new System.Drawing.Point(20, 15);
            this.labelCustType.Name = "labelCustType";
            this.labelCustType.Text = "Customer type :";
            // 
            // cbCustomerType
            // 
            this.cbCustomerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCustomerType.FormattingEnabled = true;
            this.cbCustomerType.Location = new System.Drawing.Point(120, 12);
            this.cbCustomerType.Name = "cbCustomerType";
            this.cbCustomerType.Size = new System.Drawing.Size(180, 21);
            this.cbCustomerType.TabIndex = 1;
            this.cbCustomerType.SelectedIndexChanged += new System.EventHandler(this.cbCustomerType_SelectedIndexChanged);
            // 
            // labelSearchBy
            // 
            this.labelSearchBy.AutoSize = true;
            this.labelSearchBy.Location = new System.Drawing.Point(20, 45);
            this.labelSearchBy.Name = "labelSearchBy";
            this.labelSearchBy.Text = "Search by :";
            // 
            // cbSerchleast
            // 
            this.cbSerchleast.Items.AddRange(new object[] {
            "None",
            "First name",
            "Last name",
            "FullName",
            "Name",
            "Rewards program number",
            "Date of Expiry",
            "Active Rewards",
            "Modified from",
            "Outstanding Balance"});
            this.cbSerchleast.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSerchleast.FormattingEnabled = true;
            this.cbSerchleast.Location = new System.Drawing.Point(120, 42);
            this.cbSerchleast.Name = "cbSerchleast";
            this.cbSerchleast.Size = new System.Drawing.Size(180, 21);
            this.cbSerchleast.TabIndex = 3;
            this.cbSerchleast.SelectedIndexChanged += new System.EventHandler(this.cbSerchleast_SelectedIndexChanged);
            // 
            // txtSearch
            // 
            this.txtSearch.Location = new System.Drawing.Point(310, 42);
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(150, 21);
            this.txtSearch.TabIndex = 4;
            // 
            // dtSerch
            // 
            this.dtSerch.Enabled = false;
            this.dtSerch.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtSerch.Location = new System.Drawing.Point(310, 42);
            this.dtSerch.Name = "dtSerch";
            this.dtSerch.Size = new System.Drawing.Size(150, 21);
            this.dtSerch.TabIndex = 5;
            this.dtSerch.Visible = false;
            this.dtSerch.CloseUp += new System.EventHandler(this.dtSerch_CloseUp);
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(470, 41);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(80, 23);
            this.btnSearch.TabIndex = 6;
            this.btnSearch.Text = "Search";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(560, 41);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(80, 23);
            this.btnRefresh.TabIndex = 7;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnClare
            // 
            this.btnClare.Location = new System.Drawing.Point(650, 41);
            this.btnClare.Name = "btnClare";
            this.btnClare.Size = new System.Drawing.Size(80, 23);
            this.btnClare.TabIndex = 8;
            this.btnClare.Text = "Clear";
            this.btnClare.UseVisualStyleBackColor = true;
            this.btnClare.Click += new System.EventHandler(this.btnClare_Click);
            // 
            // chkAllFoundOnHandheld
            // 
            this.chkAllFoundOnHandheld.AutoSize = true;
            this.chkAllFoundOnHandheld.Location = new System.Drawing.Point(20, 72);
            this.chkAllFoundOnHandheld.Name = "chkAllFoundOnHandheld";
            this.chkAllFoundOnHandheld.TabIndex = 9;
            this.chkAllFoundOnHandheld.Text = "Put all found customers on the handheld";
            this.chkAllFoundOnHandheld.UseVisualStyleBackColor = true;
            this.chkAllFoundOnHandheld.Visible = false;
            this.chkAllFoundOnHandheld.CheckedChanged += new System.EventHandler(this.chkAllFoundOnHandheld_CheckedChanged);
            // 
            // gvCustomerName
            // 
            this.gvCustomerName.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCustomerListID,
            this.colCustomerName,
            this.colBalance,
            this.colCustomerHandheld,
            this.colPoints});
            this.gvCustomerName.AllowUserToAddRows = false;
            this.gvCustomerName.AllowUserToDeleteRows = false;
            this.gvCustomerName.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvCustomerName.Location = new System.Drawing.Point(20, 95);
            this.gvCustomerName.MultiSelect = false;
            this.gvCustomerName.Name = "gvCustomerName";
            this.gvCustomerName.ReadOnly = true;
            this.gvCustomerName.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gvCustomerName.Size = new System.Drawing.Size(360, 250);
            this.gvCustomerName.TabIndex = 10;
            this.gvCustomerName.SelectionChanged += new System.EventHandler(this.gvCustomerName_SelectionChanged);
            // 
            // gvPoints: the selected customer's points history
            // 
            this.gvPoints.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colPointDate,
            this.colPointType,
            this.colPointRef,
            this.colPointValue,
            this.colPointBalance});
            this.gvPoints.AllowUserToAddRows = false;
            this.gvPoints.AllowUserToDeleteRows = false;
            this.gvPoints.AutoGenerateColumns = false;
            this.gvPoints.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gvPoints.Location = new System.Drawing.Point(20, 355);
            this.gvPoints.Name = "gvPoints";
            this.gvPoints.ReadOnly = true;
            this.gvPoints.Size = new System.Drawing.Size(360, 190);
            this.gvPoints.TabIndex = 11;
            this.colPointDate.DataPropertyName = "Date";
            this.colPointDate.HeaderText = "Date";
            this.colPointDate.Name = "colPointDate";
            this.colPointType.DataPropertyName = "Type";
            this.colPointType.HeaderText = "Type";
            this.colPointType.Name = "colPointType";
            this.colPointRef.DataPropertyName = "QBRefNumber";
            this.colPointRef.HeaderText = "Number";
            this.colPointRef.Name = "colPointRef";
            this.colPointValue.DataPropertyName = "PointsValue";
            this.colPointValue.HeaderText = "Points";
            this.colPointValue.Name = "colPointValue";
            this.colPointBalance.DataPropertyName = "ModifiedBalance";
            this.colPointBalance.HeaderText = "Balance";
            this.colPointBalance.Name = "colPointBalance";
            // 
            // labelName
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(400, 93);
            this.labelName.Name = "labelName";
            this.labelName.Text = "Name :";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(510, 90);
            this.txtName.Name = "txtName";
            this.txtName.ReadOnly = true;
            this.txtName.Size = new System.Drawing.Size(220, 21);
            this.txtName.TabIndex = 12;
            // 
            // labelLastName
            // 
            this.labelLastName.AutoSize = true;
            this.labelLastName.Location = new System.Drawing.Point(400, 115);
            this.labelLastName.Name = "labelLastName";
            this.labelLastName.Text = "Last name :";
            // 
            // txtLastName
            // 
            this.txtLastName.Location = new System.Drawing.Point(510, 112);
            this.txtLastName.Name = "txtLastName";
            this.txtLastName.ReadOnly = true;
            this.txtLastName.Size = new System.Drawing.Size(220, 21);
            this.txtLastName.TabIndex = 14;
            // 
            // labelCustomerType
            // 
            this.labelCustomerType.AutoSize = true;
            this.labelCustomerType.Location = new System.Drawing.Point(400, 137);
            this.labelCustomerType.Name = "labelCustomerType";
            this.labelCustomerType.Text = "Customer type :";
            // 
            // txtCustomerType
            // 
            this.txtCustomerType.Location = new System.Drawing.Point(510, 134);
            this.txtCustomerType.Name = "txtCustomerType";
            this.txtCustomerType.ReadOnly = true;
            this.txtCustomerType.Size = new System.Drawing.Size(220, 21);
            this.txtCustomerType.TabIndex = 16;
            // 
            // labelAccountno
            // 
            this.labelAccountno.AutoSize = true;
            this.labelAccountno.Location = new System.Drawing.Point(400, 159);
            this.labelAccountno.Name = "labelAccountno";
            this.labelAccountno.Text = "Rewards number :";
            // 
            // txtAccountno
            // 
            this.txtAccountno.Location = new System.Drawing.Point(510, 156);
            this.txtAccountno.Name = "txtAccountno";
            this.txtAccountno.ReadOnly = true;
            this.txtAccountno.Size = new System.Drawing.Size(220, 21);
            this.txtAccountno.TabIndex = 18;
            // 
            // labelBalance
            // 
            this.labelBalance.AutoSize = true;
            this.labelBalance.Location = new System.Drawing.Point(400, 181);
            this.labelBalance.Name = "labelBalance";
            this.labelBalance.Text = "Balance :";
            // 
            // txtBalance
            // 
            this.txtBalance.Location = new System.Drawing.Point(510, 178);
            this.txtBalance.Name = "txtBalance";
            this.txtBalance.ReadOnly = true;
            this.txtBalance.Size = new System.Drawing.Size(220, 21);
            this.txtBalance.TabIndex = 20;
            // 
            // labelPhone
            // 
            this.labelPhone.AutoSize = true;
            this.labelPhone.Location = new System.Drawing.Point(400, 203);
            this.labelPhone.Name = "labelPhone";
            this.labelPhone.Text = "Phone :";
            // 
            // txtPhone
            // 
            this.txtPhone.Location = new System.Drawing.Point(510, 200);
            this.txtPhone.Name = "txtPhone";
            this.txtPhone.ReadOnly = true;
            this.txtPhone.Size = new System.Drawing.Size(220, 21);
            this.txtPhone.TabIndex = 22;
            // 
            // labelAltPhone
            // 
            this.labelAltPhone.AutoSize = true;
            this.labelAltPhone.Location = new System.Drawing.Point(400, 225);
            this.labelAltPhone.Name = "labelAltPhone";
            this.labelAltPhone.Text = "Alt. phone :";
            // 
            // txtAltPhone
            // 
            this.txtAltPhone.Location = new System.Drawing.Point(510, 222);
            this.txtAltPhone.Name = "txtAltPhone";
            this.txtAltPhone.ReadOnly = true;
            this.txtAltPhone.Size = new System.Drawing.Size(220, 21);
            this.txtAltPhone.TabIndex = 24;
            // 
            // labelFax
            // 
            this.labelFax.AutoSize = true;
            this.labelFax.Location = new System.Drawing.Point(400, 247);
            this.labelFax.Name = "labelFax";
            this.labelFax.Text = "Fax :";
            // 
            // txtFax
            // 
            this.txtFax.Location = new System.Drawing.Point(510, 244);
            this.txtFax.Name = "txtFax";
            this.txtFax.ReadOnly = true;
            this.txtFax.Size = new System.Drawing.Size(220, 21);
            this.txtFax.TabIndex = 26;
            // 
            // labelEmail
            // 
            this.labelEmail.AutoSize = true;
            this.labelEmail.Location = new System.Drawing.Point(400, 269);
            this.labelEmail.Name = "labelEmail";
            this.labelEmail.Text = "Email :";
            // 
            // lblEmail
            // 
            this.lblEmail.AutoSize = true;
            this.lblEmail.Location = new System.Drawing.Point(510, 269);
            this.lblEmail.Name = "lblEmail";
            this.lblEmail.Text = "";
            // 
            // labelAddress
            // 
            this.labelAddress.AutoSize = true;
            this.labelAddress.Location = new System.Drawing.Point(400, 291);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Text = "Address :";
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new System.Drawing.Point(510, 288);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.ReadOnly = true;
            this.txtAddress.Size = new System.Drawing.Size(220, 21);
            this.txtAddress.TabIndex = 30;
            // 
            // txtAddress1
            // 
            this.txtAddress1.Location = new System.Drawing.Point(510, 310);
            this.txtAddress1.Name = "txtAddress1";
            this.txtAddress1.ReadOnly = true;
            this.txtAddress1.Size = new System.Drawing.Size(220, 21);
            this.txtAddress1.TabIndex = 31;
            // 
            // txtAddress2
            // 
            this.txtAddress2.Location = new System.Drawing.Point(510, 332);
            this.txtAddress2.Name = "txtAddress2";
            this.txtAddress2.ReadOnly = true;
            this.txtAddress2.Size = new System.Drawing.Size(220, 21);
            this.txtAddress2.TabIndex = 32;
            // 
            // labelAddress3
            // 
            this.labelAddress3.AutoSize = true;
            this.labelAddress3.Location = new System.Drawing.Point(400, 357);
            this.labelAddress3.Name = "labelAddress3";
            this.labelAddress3.Text = "City :";
            // 
            // txtAddress3
            // 
            this.txtAddress3.Location = new System.Drawing.Point(510, 354);
            this.txtAddress3.Name = "txtAddress3";
            this.txtAddress3.ReadOnly = true;
            this.txtAddress3.Size = new System.Drawing.Size(220, 21);
            this.txtAddress3.TabIndex = 34;
            // 
            // labelState
            // 
            this.labelState.AutoSize = true;
            this.labelState.Location = new System.Drawing.Point(400, 379);
            this.labelState.Name = "labelState";
            this.labelState.Text = "State :";
            // 
            // txtState
            // 
            this.txtState.Location = new System.Drawing.Point(510, 376);
            this.txtState.Name = "txtState";
            this.txtState.ReadOnly = true;
            this.txtState.Size = new System.Drawing.Size(220, 21);
            this.txtState.TabIndex = 36;
            // 
            // labelPostalCode
            // 
            this.labelPostalCode.AutoSize = true;
            this.labelPostalCode.Location = new System.Drawing.Point(400, 401);
            this.labelPostalCode.Name = "labelPostalCode";
            this.labelPostalCode.Text = "Postal code :";
            // 
            // txtPostalCode
            // 
            this.txtPostalCode.Location = new System.Drawing.Point(510, 398);
            this.txtPostalCode.Name = "txtPostalCode";
            this.txtPostalCode.ReadOnly = true;
            this.txtPostalCode.Size = new System.Drawing.Size(220, 21);
            this.txtPostalCode.TabIndex = 38;
            // 
            // labelCountry
            // 
            this.labelCountry.AutoSize = true;
            this.labelCountry.Location = new System.Drawing.Point(400, 423);
            this.labelCountry.Name = "labelCountry";
            this.labelCountry.Text = "Country :";
            // 
            // txtCountry
            // 
            this.txtCountry.Location = new System.Drawing.Point(510, 420);
            this.txtCountry.Name = "txtCountry";
            this.txtCountry.ReadOnly = true;
            this.txtCountry.Size = new System.Drawing.Size(220, 21);
            this.txtCountry.TabIndex = 40;
            // 
            // labelDirectDebit
            // 
            this.labelDirectDebit.AutoSize = true;
            this.labelDirectDebit.Location = new System.Drawing.Point(400, 445);
            this.labelDirectDebit.Name = "labelDirectDebit";
            this.labelDirectDebit.Text = "Direct debit :";
            // 
            // txtDirectDebit
            // 
            this.txtDirectDebit.Location = new System.Drawing.Point(510, 442);
            this.txtDirectDebit.Name = "txtDirectDebit";
            this.txtDirectDebit.Size = new System.Drawing.Size(220, 21);
            this.txtDirectDebit.TabIndex = 42;
            this.txtDirectDebit.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtDirectDebit_KeyPress);
            // 
            // labelCreditCard
            // 
            this.labelCreditCard.AutoSize = true;
            this.labelCreditCard.Location = new System.Drawing.Point(400, 467);
            this.labelCreditCard.Name = "labelCreditCard";
            this.labelCreditCard.Text = "Credit card :";
            // 
            // txtCreditCard
            // 
            this.txtCreditCard.Location = new System.Drawing.Point(510, 464);
            this.txtCreditCard.Name = "txtCreditCard";
            this.txtCreditCard.Size = new System.Drawing.Size(220, 21);
            this.txtCreditCard.TabIndex = 44;
            this.txtCreditCard.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCreditCard_KeyPress);
            // 
            // labelAmexDinner
            // 
            this.labelAmexDinner.AutoSize = true;
            this.labelAmexDinner.Location = new System.Drawing.Point(400, 489);
            this.labelAmexDinner.Name = "labelAmexDinner";
            this.labelAmexDinner.Text = "Amex / Diners :";
            // 
            // txtAmexDinner
            // 
            this.txtAmexDinner.Location = new System.Drawing.Point(510, 486);
            this.txtAmexDinner.Name = "txtAmexDinner";
            this.txtAmexDinner.Size = new System.Drawing.Size(220, 21);
            this.txtAmexDinner.TabIndex = 46;
            this.txtAmexDinner.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtAmexDinner_KeyPress);
            // 
            // chkIsHandeled
            // 
            this.chkIsHandeled.AutoSize = true;
            this.chkIsHandeled.Location = new System.Drawing.Point(510, 510);
            this.chkIsHandeled.Name = "chkIsHandeled";
            this.chkIsHandeled.TabIndex = 47;
            this.chkIsHandeled.Text = "On the handheld";
            this.chkIsHandeled.UseVisualStyleBackColor = true;
            this.chkIsHandeled.Click += new System.EventHandler(this.chkIsHandeled_Click);
            // 
            // lblhidedate
            // 
            this.lblhidedate.AutoSize = true;
            this.lblhidedate.Location = new System.Drawing.Point(400, 538);
            this.lblhidedate.Name = "lblhidedate";
            this.lblhidedate.Text = "";
            this.lblhidedate.Visible = false;
            // 
            // panelCustLoad
            // 
            this.panelCustLoad.Controls.Add(this.pictureBoxCust1);
            this.panelCustLoad.Location = new System.Drawing.Point(100, 250);
            this.panelCustLoad.Name = "panelCustLoad";
            this.panelCustLoad.Size = new System.Drawing.Size(200, 30);
            this.panelCustLoad.TabIndex = 49;
            this.panelCustLoad.Visible = false;
            // 
            // pictureBoxCust1
            // 
            this.pictureBoxCust1.Image = global::Rewards.Properties.Resources.loading21;
            this.pictureBoxCust1.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxCust1.Name = "pictureBoxCust1";
            this.pictureBoxCust1.Size = new System.Drawing.Size(200, 30);
            this.pictureBoxCust1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxCust1.TabStop = false;
            this.pictureBoxCust1.Visible = false;
            // 
            // dgvitem
            // 
            this.dgvitem.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colItemList,
            this.QBListID,
            this.IsActive,
            this.Name,
            this.FullName,
            this.colSalesDescription,
            this.SalesPrice,
            this.colAmountsIncTax,
            this.DateCreated,
            this.DateModified,
            this.Type,
            this.colItemHandheld,
            this.colBarcode});
            this.dgvitem.AllowUserToAddRows = false;
            this.dgvitem.AllowUserToDeleteRows = false;
            this.dgvitem.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvitem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvitem.MultiSelect = false;
            this.dgvitem.Name = "dgvitem";
            this.dgvitem.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvitem.TabIndex = 0;
            this.dgvitem.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvitem_CellDoubleClick);
            this.dgvitem.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvitem_CurrentCellDirtyStateChanged);
            // 
            // labelItemName
            // 
            this.labelItemName.AutoSize = true;
            this.labelItemName.Location = new System.Drawing.Point(20, 23);
            this.labelItemName.Name = "labelItemName";
            this.labelItemName.Text = "Item name :";
            // 
            // txtItemName
            // 
            this.txtItemName.Location = new System.Drawing.Point(130, 20);
            this.txtItemName.Name = "txtItemName";
            this.txtItemName.Size = new System.Drawing.Size(300, 21);
            this.txtItemName.TabIndex = 1;
            // 
            // labelDiscription
            // 
            this.labelDiscription.AutoSize = true;
            this.labelDiscription.Location = new System.Drawing.Point(20, 51);
            this.labelDiscription.Name = "labelDiscription";
            this.labelDiscription.Text = "Description :";
            // 
            // txtDiscription
            // 
            this.txtDiscription.Location = new System.Drawing.Point(130, 48);
            this.txtDiscription.Name = "txtDiscription";
            this.txtDiscription.Size = new System.Drawing.Size(300, 21);
            this.txtDiscription.TabIndex = 3;
            // 
            // labelRate
            // 
            this.labelRate.AutoSize = true;
            this.labelRate.Location = new System.Drawing.Point(20, 79);
            this.labelRate.Name = "labelRate";
            this.labelRate.Text = "Rate :";
            // 
            // txtRate
            // 
            this.txtRate.Location = new System.Drawing.Point(130, 76);
            this.txtRate.Name = "txtRate";
            this.txtRate.Size = new System.Drawing.Size(300, 21);
            this.txtRate.TabIndex = 5;
            // 
            // labelItemType
            // 
            this.labelItemType.AutoSize = true;
            this.labelItemType.Location = new System.Drawing.Point(20, 107);
            this.labelItemType.Name = "labelItemType";
            this.labelItemType.Text = "Item type :";
            // 
            // textBoxItemType
            // 
            this.textBoxItemType.Location = new System.Drawing.Point(130, 104);
            this.textBoxItemType.Name = "textBoxItemType";
            this.textBoxItemType.Size = new System.Drawing.Size(300, 21);
            this.textBoxItemType.TabIndex = 7;
            // 
            // labelBarcode
            // 
            this.labelBarcode.AutoSize = true;
            this.labelBarcode.Location = new System.Drawing.Point(20, 135);
            this.labelBarcode.Name = "labelBarcode";
            this.labelBarcode.Text = "Barcode :";
            // 
            // textBoxBarcode
            // 
            this.textBoxBarcode.Location = new System.Drawing.Point(130, 132);
            this.textBoxBarcode.Name = "textBoxBarcode";
            this.textBoxBarcode.Size = new System.Drawing.Size(300, 21);
            this.textBoxBarcode.TabIndex = 9;
            // 
            // chkItemIsInactive
            // 
            this.chkItemIsInactive.AutoSize = true;
            this.chkItemIsInactive.Location = new System.Drawing.Point(130, 160);
            this.chkItemIsInactive.Name = "chkItemIsInactive";
            this.chkItemIsInactive.TabIndex = 10;
            this.chkItemIsInactive.Text = "Item is inactive";
            this.chkItemIsInactive.UseVisualStyleBackColor = true;
            // 
            // chkSubmit
            // 
            this.chkSubmit.AutoSize = true;
            this.chkSubmit.Location = new System.Drawing.Point(130, 188);
            this.chkSubmit.Name = "chkSubmit";
            this.chkSubmit.TabIndex = 11;
            this.chkSubmit.Text = "Submit as";
            this.chkSubmit.UseVisualStyleBackColor = true;
            this.chkSubmit.CheckedChanged += new System.EventHandler(this.chkSubmit_CheckedChanged);
            // 
            // cbSubmitOF
            // 
            this.cbSubmitOF.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbSubmitOF.Enabled = false;
            this.cbSubmitOF.FormattingEnabled = true;
            this.cbSubmitOF.Location = new System.Drawing.Point(230, 186);
            this.cbSubmitOF.Name = "cbSubmitOF";
            this.cbSubmitOF.Size = new System.Drawing.Size(200, 21);
            this.cbSubmitOF.TabIndex = 12;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(130, 228);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(80, 23);
            this.btnOk.TabIndex = 13;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(220, 228);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 23);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // labelProductName
            // 
            this.labelProductName.AutoSize = true;
            this.labelProductName.Location = new System.Drawing.Point(40, 40);
            this.labelProductName.Name = "labelProductName";
            this.labelProductName.Text = "Product :";
            // 
            // labelProductNameValue
            // 
            this.labelProductNameValue.AutoSize = true;
            this.labelProductNameValue.Location = new System.Drawing.Point(140, 40);
            this.labelProductNameValue.Name = "labelProductNameValue";
            this.labelProductNameValue.Text = "";
            // 
            // labelBuildNumber
            // 
            this.labelBuildNumber.AutoSize = true;
            this.labelBuildNumber.Location = new System.Drawing.Point(40, 65);
            this.labelBuildNumber.Name = "labelBuildNumber";
            this.labelBuildNumber.Text = "Version :";
            // 
            // labelBuildNumbervalue
            // 
            this.labelBuildNumbervalue.AutoSize = true;
            this.labelBuildNumbervalue.Location = new System.Drawing.Point(140, 65);
            this.labelBuildNumbervalue.Name = "labelBuildNumbervalue";
            this.labelBuildNumbervalue.Text = "";
            // 
            // buttonLicenseInfo
            // 
            this.buttonLicenseInfo.Location = new System.Drawing.Point(40, 100);
            this.buttonLicenseInfo.Name = "buttonLicenseInfo";
            this.buttonLicenseInfo.Size = new System.Drawing.Size(160, 23);
            this.buttonLicenseInfo.TabIndex = 4;
            this.buttonLicenseInfo.Text = "Licence information";
            this.buttonLicenseInfo.UseVisualStyleBackColor = true;
            this.buttonLicenseInfo.Click += new System.EventHandler(this.buttonLicenseInfo_Click);
            // 
            // linkLabelBuy
            // 
            this.linkLabelBuy.AutoSize = true;
            this.linkLabelBuy.Location = new System.Drawing.Point(40, 145);
            this.linkLabelBuy.Name = "linkLabelBuy";
            this.linkLabelBuy.TabIndex = 5;
            this.linkLabelBuy.TabStop = true;
            this.linkLabelBuy.Text = "Buy LordaVex";
            this.linkLabelBuy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelBuy_LinkClicked);
            // 
            // linkLabelSupport
            // 
            this.linkLabelSupport.AutoSize = true;
            this.linkLabelSupport.Location = new System.Drawing.Point(40, 170);
            this.linkLabelSupport.Name = "linkLabelSupport";
            this.linkLabelSupport.TabIndex = 6;
            this.linkLabelSupport.TabStop = true;
            this.linkLabelSupport.Text = "Support";
            this.linkLabelSupport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSupport_LinkClicked);
            // 
            // linkLabelZed
            // 
            this.linkLabelZed.AutoSize = true;
            this.linkLabelZed.Location = new System.Drawing.Point(40, 195);
            this.linkLabelZed.Name = "linkLabelZed";
            this.linkLabelZed.TabIndex = 7;
            this.linkLabelZed.TabStop = true;
            this.linkLabelZed.Text = "About us";
            this.linkLabelZed.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelZed_LinkClicked);
            // 
            // colClientID
            // 
            this.colClientID.DataPropertyName = "ClientID";
            this.colClientID.HeaderText = "Client";
            this.colClientID.Name = "colClientID";
            // 
            // colErrorMessage
            // 
            this.colErrorMessage.DataPropertyName = "ErrorMessage";
            this.colErrorMessage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colErrorMessage.HeaderText = "Error";
            this.colErrorMessage.Name = "colErrorMessage";
            // 
            // colTimeOfError
            // 
            this.colTimeOfError.DataPropertyName = "TimeOfError";
            this.colTimeOfError.HeaderText = "Date";
            this.colTimeOfError.Name = "colTimeOfError";
            // 
            // colCustomerListID
            // 
            this.colCustomerListID.DataPropertyName = "QBListID";
            this.colCustomerListID.HeaderText = "ListID";
            this.colCustomerListID.Name = "colCustomerListID";
            this.colCustomerListID.Visible = false;
            // 
            // colCustomerName
            // 
            this.colCustomerName.DataPropertyName = "Name";
            this.colCustomerName.HeaderText = "Name";
            this.colCustomerName.Name = "colCustomerName";
            // 
            // colBalance
            // 
            this.colBalance.DataPropertyName = "Balance";
            this.colBalance.HeaderText = "Balance";
            this.colBalance.Name = "colBalance";
            // 
            // colCustomerHandheld
            // 
            this.colCustomerHandheld.DataPropertyName = "IsHandheld";
            this.colCustomerHandheld.HeaderText = "Handheld";
            this.colCustomerHandheld.Name = "colCustomerHandheld";
            // 
            // colPoints
            // 
            this.colPoints.DataPropertyName = "ModifiedBalance";
            this.colPoints.HeaderText = "Points";
            this.colPoints.Name = "colPoints";
            // 
            // colItemList
            // 
            this.colItemList.DataPropertyName = "ItemList";
            this.colItemList.HeaderText = "Item";
            this.colItemList.Name = "colItemList";
            this.colItemList.ReadOnly = true;
            this.colItemList.Visible = false;
            // 
            // QBListID
            // 
            this.QBListID.DataPropertyName = "QBListID";
            this.QBListID.HeaderText = "ListID";
            this.QBListID.Name = "QBListID";
            this.QBListID.ReadOnly = true;
            this.QBListID.Visible = false;
            // 
            // IsActive
            // 
            this.IsActive.DataPropertyName = "IsActive";
            this.IsActive.HeaderText = "Active";
            this.IsActive.Name = "IsActive";
            this.IsActive.ReadOnly = true;
            this.IsActive.Visible = false;
            // 
            // Name
            // 
            this.Name.DataPropertyName = "Name";
            this.Name.HeaderText = "Name";
            this.Name.Name = "Name";
            this.Name.ReadOnly = true;
            // 
            // FullName
            // 
            this.FullName.DataPropertyName = "FullName";
            this.FullName.HeaderText = "Full name";
            this.FullName.Name = "FullName";
            this.FullName.ReadOnly = true;
            // 
            // colSalesDescription
            // 
            this.colSalesDescription.DataPropertyName = "SalesDescription";
            this.colSalesDescription.HeaderText = "Description";
            this.colSalesDescription.Name = "colSalesDescription";
            this.colSalesDescription.ReadOnly = true;
            // 
            // SalesPrice
            // 
            this.SalesPrice.DataPropertyName = "SalesPrice";
            this.SalesPrice.HeaderText = "Price";
            this.SalesPrice.Name = "SalesPrice";
            this.SalesPrice.ReadOnly = true;
            // 
            // colAmountsIncTax
            // 
            this.colAmountsIncTax.DataPropertyName = "AmountsIncTax";
            this.colAmountsIncTax.HeaderText = "Inc. tax";
            this.colAmountsIncTax.Name = "colAmountsIncTax";
            this.colAmountsIncTax.ReadOnly = true;
            this.colAmountsIncTax.Visible = false;
            // 
            // DateCreated
            // 
            this.DateCreated.DataPropertyName = "DateCreated";
            this.DateCreated.HeaderText = "Created";
            this.DateCreated.Name = "DateCreated";
            this.DateCreated.ReadOnly = true;
            this.DateCreated.Visible = false;
            // 
            // DateModified
            // 
            this.DateModified.DataPropertyName = "DateModified";
            this.DateModified.HeaderText = "Modified";
            this.DateModified.Name = "DateModified";
            this.DateModified.ReadOnly = true;
            this.DateModified.Visible = false;
            // 
            // Type
            // 
            this.Type.DataPropertyName = "Type";
            this.Type.HeaderText = "Type";
            this.Type.Name = "Type";
            this.Type.ReadOnly = true;
            // 
            // colItemHandheld
            // 
            this.colItemHandheld.DataPropertyName = "IsHandheld";
            this.colItemHandheld.HeaderText = "Handheld";
            this.colItemHandheld.Name = "colItemHandheld";
            // 
            // colBarcode
            // 
            this.colBarcode.DataPropertyName = "Barcode";
            this.colBarcode.HeaderText = "Barcode";
            this.colBarcode.Name = "colBarcode";
            this.colBarcode.ReadOnly = true;
            // 
            // backgroundWorkerCustLoad
            // 
            this.backgroundWorkerCustLoad.WorkerReportsProgress = true;
            this.backgroundWorkerCustLoad.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerCustLoad_DoWork);
            this.backgroundWorkerCustLoad.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerCustLoad_ProgressChanged);
            this.backgroundWorkerCustLoad.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerCustLoad_RunWorkerCompleted);
            // 
            // Rewards
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(784, 586);
            this.Controls.Add(this.pnlmain);
            this.Controls.Add(this.msfile);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.msfile;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "LordaVex";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Rewards_FormClosing);
            this.Load += new System.EventHandler(this.Rewards_Load);
            this.msfile.ResumeLayout(false);
            this.msfile.PerformLayout();
            this.pnlmain.ResumeLayout(false);
            this.pnlmain.PerformLayout();
            this.pnlQbsync.ResumeLayout(false);
            this.pnlQbsync.PerformLayout();
            this.pnlCustomer.ResumeLayout(false);
            this.pnlCustomer.PerformLayout();
            this.pnlItem.ResumeLayout(false);
            this.pnlItem.PerformLayout();
            this.pnlItemDetails.ResumeLayout(false);
            this.pnlItemDetails.PerformLayout();
            this.panelAbout.ResumeLayout(false);
            this.panelAbout.PerformLayout();
            this.panelLoad.ResumeLayout(false);
            this.panelLoad.PerformLayout();
            this.pnlSyncHandle.ResumeLayout(false);
            this.pnlSyncHandle.PerformLayout();
            this.gbCopytoDevice.ResumeLayout(false);
            this.gbCopytoDevice.PerformLayout();
            this.groupBoxTransType.ResumeLayout(false);
            this.groupBoxTransType.PerformLayout();
            this.pnlViewLogs.ResumeLayout(false);
            this.pnlViewLogs.PerformLayout();
            this.panelCustLoad.ResumeLayout(false);
            this.panelCustLoad.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvViewLoges)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvCustomerName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvPoints)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvitem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLoad1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxCust1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip msfile;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem qbToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem custToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem itemToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem invoicesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolExit;
        private System.Windows.Forms.ToolStripMenuItem AdminToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem DatabaseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem installBarcodeReaderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeBarcodeReaderToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutLordaVexToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutRewardsToolStripMenuItem;
        private System.Windows.Forms.Panel pnlmain;
        private System.Windows.Forms.Panel pnlQbsync;
        private System.Windows.Forms.Panel pnlCustomer;
        private System.Windows.Forms.Panel pnlItem;
        private System.Windows.Forms.Panel pnlItemDetails;
        private System.Windows.Forms.Panel panelAbout;
        private System.Windows.Forms.Label labelQBFile;
        private System.Windows.Forms.TextBox textBoxQBFileName;
        private System.Windows.Forms.Button btnConnect;
        private System.Windows.Forms.LinkLabel linkLblQBConnect;
        private System.Windows.Forms.Button btnUpdateQBLists;
        private System.Windows.Forms.Label lbllastsync;
        private System.Windows.Forms.Label lblbtnEnable;
        private System.Windows.Forms.Button btnViewlogs;
        private System.Windows.Forms.Button btnSyncDevice;
        private System.Windows.Forms.LinkLabel linklblHandheld;
        private System.Windows.Forms.LinkLabel linLblInstallScanner;
        private System.Windows.Forms.Panel panelLoad;
        private System.Windows.Forms.PictureBox pictureBoxLoad1;
        private System.Windows.Forms.Panel pnlSyncHandle;
        private System.Windows.Forms.Label labelDeviceStatus;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.GroupBox gbCopytoDevice;
        private System.Windows.Forms.CheckBox chkPurchaseOrder;
        private System.Windows.Forms.CheckBox chkSalesOrder;
        private System.Windows.Forms.GroupBox groupBoxTransType;
        private System.Windows.Forms.RadioButton rdoTranAll;
        private System.Windows.Forms.RadioButton rdoTranLastDay;
        private System.Windows.Forms.RadioButton rdoTranLastWeek;
        private System.Windows.Forms.RadioButton rdoTranLastMonth;
        private System.Windows.Forms.RadioButton rdoTranLastYear;
        private System.Windows.Forms.Button btnCopytoDevice;
        private System.Windows.Forms.Button btnCopyFromDevice;
        private System.Windows.Forms.Panel pnlViewLogs;
        private System.Windows.Forms.DataGridView gvViewLoges;
        private System.Windows.Forms.Label labelCustType;
        private System.Windows.Forms.ComboBox cbCustomerType;
        private System.Windows.Forms.Label labelSearchBy;
        private System.Windows.Forms.ComboBox cbSerchleast;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.DateTimePicker dtSerch;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnClare;
        private System.Windows.Forms.CheckBox chkAllFoundOnHandheld;
        private System.Windows.Forms.DataGridView gvCustomerName;
        private System.Windows.Forms.DataGridView gvPoints;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPointDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPointType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPointRef;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPointValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPointBalance;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label labelLastName;
        private System.Windows.Forms.TextBox txtLastName;
        private System.Windows.Forms.Label labelCustomerType;
        private System.Windows.Forms.TextBox txtCustomerType;
        private System.Windows.Forms.Label labelAccountno;
        private System.Windows.Forms.TextBox txtAccountno;
        private System.Windows.Forms.Label labelBalance;
        private System.Windows.Forms.TextBox txtBalance;
        private System.Windows.Forms.Label labelPhone;
        private System.Windows.Forms.TextBox txtPhone;
        private System.Windows.Forms.Label labelAltPhone;
        private System.Windows.Forms.TextBox txtAltPhone;
        private System.Windows.Forms.Label labelFax;
        private System.Windows.Forms.TextBox txtFax;
        private System.Windows.Forms.Label labelEmail;
        private System.Windows.Forms.Label lblEmail;
        private System.Windows.Forms.Label labelAddress;
        private System.Windows.Forms.TextBox txtAddress;
        private System.Windows.Forms.TextBox txtAddress1;
        private System.Windows.Forms.TextBox txtAddress2;
        private System.Windows.Forms.Label labelAddress3;
        private System.Windows.Forms.TextBox txtAddress3;
        private System.Windows.Forms.Label labelState;
        private System.Windows.Forms.TextBox txtState;
        private System.Windows.Forms.Label labelPostalCode;
        private System.Windows.Forms.TextBox txtPostalCode;
        private System.Windows.Forms.Label labelCountry;
        private System.Windows.Forms.TextBox txtCountry;
        private System.Windows.Forms.Label labelDirectDebit;
        private System.Windows.Forms.TextBox txtDirectDebit;
        private System.Windows.Forms.Label labelCreditCard;
        private System.Windows.Forms.TextBox txtCreditCard;
        private System.Windows.Forms.Label labelAmexDinner;
        private System.Windows.Forms.TextBox txtAmexDinner;
        private System.Windows.Forms.CheckBox chkIsHandeled;
        private System.Windows.Forms.Label lblhidedate;
        private System.Windows.Forms.Panel panelCustLoad;
        private System.Windows.Forms.PictureBox pictureBoxCust1;
        private System.Windows.Forms.DataGridView dgvitem;
        private System.Windows.Forms.Label labelItemName;
        private System.Windows.Forms.TextBox txtItemName;
        private System.Windows.Forms.Label labelDiscription;
        private System.Windows.Forms.TextBox txtDiscription;
        private System.Windows.Forms.Label labelRate;
        private System.Windows.Forms.TextBox txtRate;
        private System.Windows.Forms.Label labelItemType;
        private System.Windows.Forms.TextBox textBoxItemType;
        private System.Windows.Forms.Label labelBarcode;
        private System.Windows.Forms.TextBox textBoxBarcode;
        private System.Windows.Forms.CheckBox chkItemIsInactive;
        private System.Windows.Forms.CheckBox chkSubmit;
        private System.Windows.Forms.ComboBox cbSubmitOF;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label labelProductName;
        private System.Windows.Forms.Label labelProductNameValue;
        private System.Windows.Forms.Label labelBuildNumber;
        private System.Windows.Forms.Label labelBuildNumbervalue;
        private System.Windows.Forms.Button buttonLicenseInfo;
        private System.Windows.Forms.LinkLabel linkLabelBuy;
        private System.Windows.Forms.LinkLabel linkLabelSupport;
        private System.Windows.Forms.LinkLabel linkLabelZed;
        private System.Windows.Forms.DataGridViewTextBoxColumn colClientID;
        private System.Windows.Forms.DataGridViewTextBoxColumn colErrorMessage;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTimeOfError;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCustomerListID;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCustomerName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBalance;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colCustomerHandheld;
        private System.Windows.Forms.DataGridViewTextBoxColumn colPoints;
        private System.Windows.Forms.DataGridViewTextBoxColumn colItemList;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSalesDescription;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAmountsIncTax;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colItemHandheld;
        private System.Windows.Forms.DataGridViewTextBoxColumn colBarcode;
        private System.ComponentModel.BackgroundWorker backgroundWorkerCustLoad;
        private string RefreshCustomerEditSequence(string Custlistid)
        {
            string EditSequence=string.Empty;
            XmlDocument inputXMLDoc = new XmlDocument();
            inputXMLDoc.AppendChild(inputXMLDoc.CreateXmlDeclaration("1.0", null, null));

            inputXMLDoc.AppendChild(inputXMLDoc.CreateProcessingInstruction("qbxml", "version=\"" + CommonUtilities.GetInstance().SuportedVersion + "\""));
            XmlElement qbXML = inputXMLDoc.CreateElement("QBXML");
            inputXMLDoc.AppendChild(qbXML);
            XmlElement qbXMLMsgsRq = inputXMLDoc.CreateElement("QBXMLMsgsRq");
            qbXML.AppendChild(qbXMLMsgsRq);
            qbXMLMsgsRq.SetAttribute("onError", "stopOnError");

            //<CustomerQueryRq>
            XmlElement CustomerQueryRq = inputXMLDoc.CreateElement("CustomerQueryRq");
            qbXMLMsgsRq.AppendChild(CustomerQueryRq);
            CustomerQueryRq.SetAttribute("requestID", "1");

            //<ListID>
            XmlElement ListID = inputXMLDoc.CreateElement("ListID");
            CustomerQueryRq.AppendChild(ListID);
            ListID.InnerText = Custlistid;
            //</CustomerQueryRq>

            string inputXML = inputXMLDoc.OuterXml;
            string resp=null;

            try
            {
                RequestProcessor2 rp = CommonUtilities.GetInstance().QBRequestProcessor;
                try { ((IRequestProcessor3)rp).EndSession(CommonUtilities.GetInstance().QBSessionTicket); }
                catch { }
                string ticket = CommonUtilities.GetInstance().QBSessionTicket = ((IRequestProcessor3)rp).BeginSession("", QBFileMode.qbFileOpenDoNotCare);

                resp = ((IRequestProcessor3)rp).ProcessRequest(ticket, inputXML);
            }
            catch (COMException ex)
            {
                CatchError = "1";
                MessageBox.Show("COM Error Description = " + ex.Message, CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return EditSequence;
            }

            XmlDocument outputXMLDoc = new XmlDocument();
            outputXMLDoc.LoadXml(resp);
            string QBListID = string.Empty;
            SqlConnection conn = new SqlConnection(DataBasePath);
            conn.Open();
            foreach (XmlNode oCustomerRet in outputXMLDoc.SelectNodes("/QBXML/QBXMLMsgsRs/CustomerQueryRs/CustomerRet"))
            {
                if (oCustomerRet.SelectSingleNode("EditSequence") != null)
                    if (oCustomerRet.SelectSingleNode("EditSequence").InnerText != "")
                        EditSequence = oCustomerRet.SelectSingleNode("EditSequence").InnerText;

                if (oCustomerRet.SelectSingleNode("ListID") != null)
                    if (oCustomerRet.SelectSingleNode("ListID").InnerText != "")
                        QBListID = oCustomerRet.SelectSingleNode("ListID").InnerText;

                if ((EditSequence != string.Empty) && (QBListID != string.Empty))
                {
                    string UpdateASQl = "UPDATE Address SET EditSequence=@EditSequence WHERE AddressID IN (SELECT AddressID FROM customer WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria() + ") and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                    SqlCommand updCmd = new SqlCommand(UpdateASQl, conn);
                    updCmd.Parameters.AddWithValue("@EditSequence", EditSequence);
                    updCmd.Parameters.AddWithValue("@QBListID", QBListID);
                    updCmd.ExecuteNonQuery();
                    updCmd.Dispose();

                    string UpdateCSQl = "UPDATE customer SET EditSequence=@EditSequence WHERE QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria();
                    SqlCommand cmd = new SqlCommand(UpdateCSQl, conn);
                    cmd.Parameters.AddWithValue("@EditSequence", EditSequence);
                    cmd.Parameters.AddWithValue("@QBListID", QBListID);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }            
            }
            conn.Close();
            return EditSequence;
        }
    }
}
