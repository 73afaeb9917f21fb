/*
 * A modal dialog lets the user pick a SQL Server instance, an authentication mode and a database,
 * test the connection, and save the choice to application settings through CommonUtilities. Server
 * names come from value names under a local-machine registry key. Database names are read from the
 * chosen server when the database box is clicked. Saving writes the server, login and
 * database-name settings first, then creates the database if it was not among those listed, and
 * runs the statements from sql.txt in it. ExecuteSql connects with the settings just saved, so
 * SaveSettings must write them before calling it, and the FormClosing handler turns a successful
 * save into DialogResult.OK.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;
using Rewards;
using Microsoft.Win32;

namespace LordaVex
{
    /// <summary>
    /// One shared form is handed out by GetInstance; the fields below hold the controls, the saved
    /// flag, and the connection and command that the handlers reuse.
    /// </summary>
    public class DatabaseSettings : System.Windows.Forms.Form
    {
        #region Class Level Variables
        private Panel panelSettings;
        private Label labelServerName;
        private ComboBox comboBoxServers;
        private GroupBox groupBoxAuthenticate;
        private RadioButton radioButtonSqlServer;
        private RadioButton radioButtonWindows;
        private TextBox textBoxPassword;
        private Label labelPassword;
        private TextBox textBoxUsername;
        private Label labelUserName;
        private GroupBox groupBoxDatabase;
        private ComboBox comboBoxSelectDatabase;
        private Label labelSelectDatabase;
        private Panel panelLogin;
        private Button buttonCancel;
        private Button buttonSave;
        private Button buttonTestConnection;
        private Label labelHeader;
        private LinkLabel linkHelp;
        /// <summary>
        /// The cached form returned by GetInstance; it is created on the first request and never
        /// reset in this class.
        /// </summary>
        private static DatabaseSettings m_DatabaseSettings;
        /// <summary>
        /// Set only after SaveSettings succeeds; the FormClosing handler reads it to choose the
        /// dialog result.
        /// </summary>
        bool blDatabaseSettingsSaved = false;
        /// <summary>
        /// Shared by the test and database-listing handlers, each of which replaces it with a new
        /// connection before opening.
        /// </summary>
        SqlConnection con;
        SqlCommand cmd;
        /// <summary>
        /// Database names read from the server by the database-box click handler; SaveSettings
        /// checks it to decide whether CREATE DATABASE must run. Names are appended on each listing
        /// and the list is not cleared in this class.
        /// </summary>
        ArrayList arrDatabases = new ArrayList();
        #endregion

        #region Class private Methods

        /// <summary>
        /// Method to initialise the component
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DatabaseSettings));
            this.panelSettings = new System.Windows.Forms.Panel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonTestConnection = new System.Windows.Forms.Button();
            this.groupBoxDatabase = new System.Windows.Forms.GroupBox();
            this.comboBoxSelectDatabase = new System.Windows.Forms.ComboBox();
            this.labelSelectDatabase = new System.Windows.Forms.Label();
            this.groupBoxAuthenticate = new System.Windows.Forms.GroupBox();
            this.panelLogin = new System.Windows.Forms.Panel();
            this.labelPassword = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.labelUserName = new System.Windows.Forms.Label();
            this.textBoxUsername = new System.Windows.Forms.TextBox();
            this.radioButtonSqlServer = new System.Windows.Forms.RadioButton();
            this.radioButtonWindows = new System.Windows.Forms.RadioButton();
            this.labelHeader = new System.Windows.Forms.Label();
            this.comboBoxServers = new System.Windows.Forms.ComboBox();
            this.labelServerName = new System.Windows.Forms.Label();
            this.linkHelp = new System.Windows.Forms.LinkLabel();
            this.panelSettings.SuspendLayout();
            this.groupBoxDatabase.SuspendLayout();
            this.groupBoxAuthenticate.SuspendLayout();
            this.panelLogin.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSettings
            // 
            this.panelSettings.Controls.Add(this.buttonCancel);
            this.panelSettings.Controls.Add(this.buttonSave);
            this.panelSettings.Controls.Add(this.buttonTestConnection);
            this.panelSettings.Controls.Add(this.groupBoxDatabase);
            this.panelSettings.Controls.Add(this.groupBoxAuthenticate);
            this.panelSettings.Controls.Add(this.labelHeader);
            this.panelSettings.Controls.Add(this.comboBoxServers);
            this.panelSettings.Controls.Add(this.labelServerName);
            this.panelSettings.Location = new System.Drawing.Point(34, 25);
            this.panelSettings.Name = "panelSettings";
            this.panelSettings.Size = new System.Drawing.Size(397, 378);
            this.panelSettings.TabIndex = 0;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCancel.Location = new System.Drawing.Point(283, 332);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSave.Location = new System.Drawing.Point(190, 332);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(75, 23);
            this.buttonSave.TabIndex = 6;
            this.buttonSave.Text = "&Save";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // buttonTestConnection
            // 
            this.buttonTestConnection.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonTestConnection.Location = new System.Drawing.Point(35, 332);
            this.buttonTestConnection.Name = "buttonTestConnection";
            this.buttonTestConnection.Size = new System.Drawing.Size(135, 23);
            this.buttonTestConnection.TabIndex = 5;
            this.buttonTestConnection.Text = "&Test Connection";
            this.buttonTestConnection.UseVisualStyleBackColor = true;
            this.buttonTestConnection.Click += new System.EventHandler(this.buttonTestConnection_Click);
            // 
            // groupBoxDatabase
            // 
            this.groupBoxDatabase.Controls.Add(this.comboBoxSelectDatabase);
            this.groupBoxDatabase.Controls.Add(this.labelSelectDatabase);
            this.groupBoxDatabase.Enabled = false;
            this.groupBoxDatabase.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxDatabase.Location = new System.Drawing.Point(26, 243);
            this.groupBoxDatabase.Name = "groupBoxDatabase";
            this.groupBoxDatabase.Size = new System.Drawing.Size(347, 71);
            this.groupBoxDatabase.TabIndex = 4;
            this.groupBoxDatabase.TabStop = false;
            this.groupBoxDatabase.Text = "Connect to LordaVex database";
            // 
            // comboBoxSelectDatabase
            // 
            this.comboBoxSelectDatabase.BackColor = System.Drawing.Color.White;
            this.comboBoxSelectDatabase.FormattingEnabled = true;
            this.comboBoxSelectDatabase.Location = new System.Drawing.Point(164, 24);
            this.comboBoxSelectDatabase.Name = "comboBoxSelectDatabase";
            this.comboBoxSelectDatabase.Size = new System.Drawing.Size(177, 21);
            this.comboBoxSelectDatabase.TabIndex = 2;
            this.comboBoxSelectDatabase.MouseClick += new System.Windows.Forms.MouseEventHandler(this.comboBoxSelectDatabase_MouseClick);
            // 
            // labelSelectDatabase
            // 
            this.labelSelectDatabase.AutoSize = true;
            this.labelSelectDatabase.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSelectDatabase.Location = new System.Drawing.Point(6, 28);
            this.labelSelectDatabase.Name = "labelSelectDatabase";
            this.labelSelectDatabase.Size = new System.Drawing.Size(134, 13);
            this.labelSelectDatabase.TabIndex = 1;
            this.labelSelectDatabase.Text = "Select or Enter Database :";
            // 
            // groupBoxAuthenticate
            // 
            this.groupBoxAuthenticate.Controls.Add(this.panelLogin);
            this.groupBoxAuthenticate.Controls.Add(this.radioButtonSqlServer);
            this.groupBoxAuthenticate.Controls.Add(this.radioButtonWindows);
            this.groupBoxAuthenticate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxAuthenticate.Location = new System.Drawing.Point(26, 76);
            this.groupBoxAuthenticate.Name = "groupBoxAuthenticate";
            this.groupBoxAuthenticate.Size = new System.Drawing.Size(347, 161);
            this.groupBoxAuthenticate.TabIndex = 3;
            this.groupBoxAuthenticate.TabStop = false;
            this.groupBoxAuthenticate.Text = "Log on to the database server";
            // 
            // panelLogin
            // 
            this.panelLogin.Controls.Add(this.labelPassword);
            this.panelLogin.Controls.Add(this.textBoxPassword);
            this.panelLogin.Controls.Add(this.labelUserName);
            this.panelLogin.Controls.Add(this.textBoxUsername);
            this.panelLogin.Enabled = false;
            this.panelLogin.Location = new System.Drawing.Point(58, 69);
            this.panelLogin.Name = "panelLogin";
            this.panelLogin.Size = new System.Drawing.Size(258, 74);
            this.panelLogin.TabIndex = 4;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelPassword.Location = new System.Drawing.Point(20, 45);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new System.Drawing.Size(60, 13);
            this.labelPassword.TabIndex = 5;
            this.labelPassword.Text = "Password :";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(92, 41);
            this.textBoxPassword.MaxLength = 50;
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(157, 21);
            this.textBoxPassword.TabIndex = 6;
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUserName.Location = new System.Drawing.Point(12, 17);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(66, 13);
            this.labelUserName.TabIndex = 2;
            this.labelUserName.Text = "User Name :";
            // 
            // textBoxUsername
            // 
            this.textBoxUsername.Location = new System.Drawing.Point(92, 13);
            this.textBoxUsername.MaxLength = 50;
            this.textBoxUsername.Name = "textBoxUsername";
            this.textBoxUsername.Size = new System.Drawing.Size(157, 21);
            this.textBoxUsername.TabIndex = 4;
            // 
            // radioButtonSqlServer
            // 
            this.radioButtonSqlServer.AutoSize = true;
            this.radioButtonSqlServer.Location = new System.Drawing.Point(48, 45);
            this.radioButtonSqlServer.Name = "radioButtonSqlServer";
            this.radioButtonSqlServer.Size = new System.Drawing.Size(152, 17);
            this.radioButtonSqlServer.TabIndex = 3;
            this.radioButtonSqlServer.TabStop = true;
            this.radioButtonSqlServer.Text = "SQL Server Authentication";
            this.radioButtonSqlServer.UseVisualStyleBackColor = true;
            this.radioButtonSqlServer.CheckedChanged += new System.EventHandler(this.radioButtonSqlServer_CheckedChanged);
            // 
            // radioButtonWindows
            // 
            this.radioButtonWindows.AutoSize = true;
            this.radioButtonWindows.Location = new System.Drawing.Point(48, 21);
            this.radioButtonWindows.Name = "radioButtonWindows";
            this.radioButtonWindows.Size = new System.Drawing.Size(141, 17);
            this.radioButtonWindows.TabIndex = 2;
            this.radioButtonWindows.TabStop = true;
            this.radioButtonWindows.Text = "Windows Authentication";
            this.radioButtonWindows.UseVisualStyleBackColor = true;
            this.radioButtonWindows.CheckedChanged += new System.EventHandler(this.radioButtonWindows_CheckedChanged);
            // 
            // labelHeader
            // 
            this.labelHeader.AutoSize = true;
            this.labelHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHeader.Location = new System.Drawing.Point(10, 9);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(318, 13);
            this.labelHeader.TabIndex = 2;
            this.labelHeader.Text = "Select the database server and database you wish to connect to";
            // 
            // comboBoxServers
            // 
            this.comboBoxServers.BackColor = System.Drawing.Color.White;
            this.comboBoxServers.FormattingEnabled = true;
            this.comboBoxServers.Location = new System.Drawing.Point(147, 37);
            this.comboBoxServers.Name = "comboBoxServers";
            this.comboBoxServers.Size = new System.Drawing.Size(226, 22);
            this.comboBoxServers.TabIndex = 1;
            this.comboBoxServers.MouseClick += new System.Windows.Forms.MouseEventHandler(this.comboBoxServers_MouseClick);
            // 
            // labelServerName
            // 
            this.labelServerName.AutoSize = true;
            this.labelServerName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelServerName.Location = new System.Drawing.Point(16, 41);
            this.labelServerName.Name = "labelServerName";
            this.labelServerName.Size = new System.Drawing.Size(125, 13);
            this.labelServerName.TabIndex = 0;
            this.labelServerName.Text = "Database Server Name :";
            // 
            // linkHelp
            // 
            this.linkHelp.AutoSize = true;
            this.linkHelp.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkHelp.Location = new System.Drawing.Point(368, 34);
            this.linkHelp.Name = "linkHelp";
            this.linkHelp.Size = new System.Drawing.Size(60, 13);
            this.linkHelp.TabIndex = 8;
            this.linkHelp.TabStop = true;
            this.linkHelp.Text = "Need help?";
            this.linkHelp.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkHelp_LinkClicked);
            // 
            // DatabaseSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(471, 424);
            this.Controls.Add(this.linkHelp);
            this.Controls.Add(this.panelSettings);
            this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DatabaseSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Database Connection Settings";
            this.Load += new System.EventHandler(this.DatabaseSettings_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DatabaseSettings_FormClosing);
            this.panelSettings.ResumeLayout(false);
            this.panelSettings.PerformLayout();
            this.groupBoxDatabase.ResumeLayout(false);
            this.groupBoxDatabase.PerformLayout();
            this.groupBoxAuthenticate.ResumeLayout(false);
            this.groupBoxAuthenticate.PerformLayout();
            this.panelLogin.ResumeLayout(false);
            this.panelLogin.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Designer container; nothing in this class assigns it, so Dispose only disposes it if
        /// something else does.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Dispose the components used
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose (disposing true), not on
            // the finalizer path.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Class Public Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public DatabaseSettings()
        {
            // Builds every control and wires the handlers; the database group and login panel
            // start disabled until an authentication option is chosen.
            InitializeComponent();
        }

        /// <summary>
        /// To return the form instance
        /// </summary>
        /// <returns>Class object</returns>
        public static DatabaseSettings GetInstance()
        {
            // Lazily creates the shared form on the first call; later calls return the same
            // object.
            if (m_DatabaseSettings == null)
                m_DatabaseSettings = new DatabaseSettings();

            return m_DatabaseSettings;
        }

        #endregion

        #region Control Event Handlers
        /// <summary>
        /// To handle the DatabaseSettings Form Closing
        /// </summary>
        /// <param name="sender">The Object which fires the event</param>
        /// <param name="e">Event data </param>
        private void DatabaseSettings_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs on every close, whether from Save, Cancel, the title bar or the Load check, so
            // the result is OK only after a successful save.
            if (blDatabaseSettingsSaved == true)
                DialogResult = DialogResult.OK;
            else
                DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Validates the inputs, builds a connection string from either the selected items or the
        /// typed text, and opens and closes a connection to prove the settings work.
        /// </summary>
        private void buttonTestConnection_Click(object sender, EventArgs e)
        {
            string strConnection;
            // A server must be selected or typed; an empty box with no selection shows the warning
            // and stops here.
            if (!(comboBoxServers.SelectedItem != null || (!string.IsNullOrEmpty(comboBoxServers.Text))))
            {
                MessageBox.Show("Please select or enter Server Name.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }

            // To check combobox initial text or value selected is empty 
            if ((!(comboBoxSelectDatabase.Items.Count > 0 || (!string.IsNullOrEmpty(comboBoxSelectDatabase.Text)))))
            {
                MessageBox.Show("Please select or enter Database Name.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }

            // To check combobox initial text or value selected is empty 
            if ((!(comboBoxSelectDatabase.SelectedItem != null || !string.IsNullOrEmpty(comboBoxSelectDatabase.Text))))
            {
                MessageBox.Show("Please select or enter Database Name.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }

            // To check user entered username and password for Sql Server Authentication
            if (radioButtonSqlServer.Checked == true)
            {
                // With SQL authentication a user name is required, but an empty password is
                // accepted.
                if (textBoxUsername.Text == string.Empty)
                {
                    MessageBox.Show("Please enter the User name for Sql Server authentication.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    textBoxUsername.Focus();
                    return;
                }
            }
            // The wait cursor is put back to default on both the success and the failure path
            // below.
            this.Cursor = Cursors.WaitCursor;
            strConnection = string.Empty;


            // To form connection string for windows and sql server authentication
            if (comboBoxSelectDatabase.SelectedItem == null)
            {
                // Four branches pick, for each box, the selected item when there is one and
                // otherwise the typed text. Windows mode passes null credentials, so
                // BuildConnectionString turns on integrated security.
                if (comboBoxServers.SelectedItem == null)
                {
                    if (radioButtonSqlServer.Checked == true)
                        strConnection = BuildConnectionString(comboBoxServers.Text, comboBoxSelectDatabase.Text, textBoxUsername.Text, textBoxPassword.Text);
                    else
                        strConnection = BuildConnectionString(comboBoxServers.Text, comboBoxSelectDatabase.Text, null, null);
                }
                else
                {
                    if (radioButtonSqlServer.Checked == true)
                        strConnection = BuildConnectionString(comboBoxServers.SelectedItem.ToString(), comboBoxSelectDatabase.Text, textBoxUsername.Text, textBoxPassword.Text);

                    else
                        strConnection = BuildConnectionString(comboBoxServers.SelectedItem.ToString(), comboBoxSelectDatabase.Text, null, null);
                }
            }

            else
            {
                if (comboBoxServers.SelectedItem == null)
                {
                    if (radioButtonSqlServer.Checked == true)
                        strConnection = BuildConnectionString(comboBoxServers.Text, comboBoxSelectDatabase.SelectedItem.ToString(), textBoxUsername.Text, textBoxPassword.Text);

                    else
                        strConnection = BuildConnectionString(comboBoxServers.Text, comboBoxSelectDatabase.SelectedItem.ToString(), null, null);
                }
                else
                {
                    if (radioButtonSqlServer.Checked == true)
                        strConnection = BuildConnectionString(comboBoxServers.SelectedItem.ToString(), comboBoxSelectDatabase.SelectedItem.ToString(), textBoxUsername.Text, textBoxPassword.Text);

                    else

                        strConnection = BuildConnectionString(comboBoxServers.SelectedItem.ToString(), comboBoxSelectDatabase.SelectedItem.ToString(), null, null);
                }
            }


            try
            {
                // Opening is the whole test; any failure, including a malformed connection string,
                // lands in the catch.
                con = new SqlConnection(strConnection);
                con.Open();
                // To check database connectivity with given parameters
                con.Close();
                MessageBox.Show("Database Connection are connected successfully.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                 MessageBoxIcon.Information);
                this.Cursor = Cursors.Default;
            }
            catch
            {
                // The failure message mentions login details only when SQL authentication is
                // chosen.
                if (radioButtonSqlServer.Checked == true)
                    MessageBox.Show("Unable to connect database.\n Please check server name or Database Name or Login Details.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                else
                    MessageBox.Show("Unable to connect database.\n Please check server name or Database Name.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);

                // A failed test empties the database box and its list, so the next click on it
                // reads the databases again.
                if (comboBoxSelectDatabase.Items.Count > 0 || comboBoxSelectDatabase.Text != string.Empty)
                {
                    comboBoxSelectDatabase.Text = string.Empty;
                    comboBoxSelectDatabase.Items.Clear();
                }
                this.Cursor = Cursors.Default;
                return;
            }
        }


        /// <summary>
        /// To handle the SaveSettings Button Click event
        /// </summary>
        /// <param name="sender">The Object which fires the event</param>
        /// <param name="e">Event data </param>
        private void buttonSave_Click(object sender, EventArgs e)
        {
            bool blStatus;
            // To check user has entered user name for Sql Server Authentication
            if (radioButtonSqlServer.Checked == true)
            {
                // Same checks as Test Connection, but here the user-name check runs before the
                // server and database checks.
                if (textBoxUsername.Text == string.Empty)
                {
                    MessageBox.Show("Please enter the User name for Sql Server authentication.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    textBoxUsername.Focus();
                    return;
                }
            }
            if (!(comboBoxServers.SelectedItem != null || (!string.IsNullOrEmpty(comboBoxServers.Text))))
            {
                MessageBox.Show("Please select or enter Server Name.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }

            // To check combobox initial text or value selected is empty 
            if ((!(comboBoxSelectDatabase.Items.Count > 0 || (!string.IsNullOrEmpty(comboBoxSelectDatabase.Text)))))
            {
                MessageBox.Show("Please select or enter Database Name.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }

            // To check combobox initial text or value selected is empty 
            if ((!(comboBoxSelectDatabase.SelectedItem != null || !string.IsNullOrEmpty(comboBoxSelectDatabase.Text))))
            {
                MessageBox.Show("Please select or enter Database Name.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }
            // SaveSettings shows its own error messages; this handler adds only the final summary.
            this.Cursor = Cursors.WaitCursor;
            blStatus = SaveSettings();
            this.Cursor = Cursors.Default;

            // Only a successful save sets the flag before Close, so FormClosing reports OK.
            if (blStatus == true)
            {
                MessageBox.Show("Database Settings saved successfully.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                  MessageBoxIcon.Information);
                // To set the flag value as true.
                blDatabaseSettingsSaved = true;
                // To raise event closing event.
                Close();
            }
            else
                MessageBox.Show("Database Settings could not saved successfully.Please try again", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
        }

        /// <summary>
        /// To handle the cancel Button Click event
        /// </summary>
        /// <param name="sender">The Object which fires the event</param>
        /// <param name="e">Event data </param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Closes with the flag unset, so FormClosing sets DialogResult.Cancel.
            Close();
        }






        /// <summary>
        /// To handle the comboServers Mouse Click Event
        /// </summary>
        /// <param name="sender">The Object which fires the event</param>
        /// <param name="e">Event data </param>
        private void comboBoxServers_MouseClick(object sender, MouseEventArgs e)
        {
            // Fills the server list only while it is empty, so the registry is read once per fill.
            // A missing key leaves the list empty without a message.
            if (comboBoxServers.Items.Count == 0)
            {
                this.Cursor = Cursors.WaitCursor;
                try
                {
                    RegistryKey localKey = Registry.LocalMachine;
                    // Each value name under this key is taken as an instance name and shown as
                    // machine\instance. For example, instance INST1 on machine PC1 gives
                    // PC1\INST1.
                    RegistryKey instalkey = localKey.OpenSubKey(CommonUtilities.SqlRegistryAddress);
                    if (instalkey != null)
                    {
                        foreach (string instance in instalkey.GetValueNames())
                        {
                            comboBoxServers.Items.Add(Environment.MachineName + "\\" + instance);
                        }
                    }
                }
                catch
                {
                    // Any registry read failure just asks the user to type the server name and
                    // restores the cursor.
                    MessageBox.Show("Please enter your SQL Server name", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                     MessageBoxIcon.Warning);
                    this.Cursor = Cursors.Default;
                    return;
                }
                this.Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Returns true on success. Every exception, including those rethrown by ExecuteSql, is
        /// caught here, shown in two message boxes and turned into false.
        /// </summary>
        private bool SaveSettings()
        {
            bool blSaveStatus = true;
            try
            {
                String strdatabasename = string.Empty;
                // The server and the database each come from the selected item when there is one,
                // else from the typed text. The server name is written to settings at once.
                if (comboBoxServers.SelectedItem == null) // combobox selected item is null
                {
                    if (comboBoxSelectDatabase.SelectedItem == null) // combobox selected item is null
                    {
                        CommonUtilities.UpdateAppSettings("DatabaseServer", comboBoxServers.Text);
                        strdatabasename = comboBoxSelectDatabase.Text;
                    }
                    else
                    {
                        CommonUtilities.UpdateAppSettings("DatabaseServer", comboBoxServers.Text);
                        strdatabasename = comboBoxSelectDatabase.SelectedItem.ToString();
                    }
                }
                else
                {
                    if (comboBoxSelectDatabase.SelectedItem == null) // combobox selected item is null
                    {
                        CommonUtilities.UpdateAppSettings("DatabaseServer", comboBoxServers.SelectedItem.ToString());
                        strdatabasename = comboBoxSelectDatabase.Text;
                    }
                    else
                    {
                        CommonUtilities.UpdateAppSettings("DatabaseServer", comboBoxServers.SelectedItem.ToString());
                        strdatabasename = comboBoxSelectDatabase.SelectedItem.ToString();
                    }
                }

                // The saved mode follows the user-name box, not the radio buttons. A non-empty
                // user name saves SQL Server mode with its password; an empty one saves Windows
                // mode with blank credentials.
                if (textBoxUsername.Text != string.Empty)
                {
                    CommonUtilities.UpdateAppSettings("UserName", textBoxUsername.Text);
                    CommonUtilities.UpdateAppSettings("Pwd", textBoxPassword.Text);
                    CommonUtilities.UpdateAppSettings("AuthMode", "Sql Server");
                }
                else
                {
                    CommonUtilities.UpdateAppSettings("UserName", "");
                    CommonUtilities.UpdateAppSettings("Pwd", "");
                    CommonUtilities.UpdateAppSettings("AuthMode", "Windows");
                }
                // The name is saved before the create and script steps. A failed create or script
                // makes this method return false, except for a database or table that already
                // exists.
                CommonUtilities.UpdateAppSettings("DBName", strdatabasename);

                //To create a new DB if it doesnt exist
                if (!arrDatabases.Contains(strdatabasename))
                    ExecuteSql("master", string.Format("CREATE DATABASE [{0}]",
                         strdatabasename.Replace("]", "]]")));
                // Runs the sql.txt script in the chosen database; ExecuteSql takes the server and
                // login from the settings written above.
                ExecuteSql(strdatabasename, GetSql());
            }
            catch (Exception excep)
            {
                MessageBox.Show("Database Settings could not be saved successfully.Please try again", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                MessageBox.Show(excep.Message);
                blSaveStatus = false;
            }
            return blSaveStatus;
        }

        /// <summary>
        /// To handle the radiobuttonWindows CheckedChanged event
        /// </summary>
        /// <param name="sender">The Object which fires the event</param>
        /// <param name="e">Event data </param>
        private void radioButtonWindows_CheckedChanged(object sender, EventArgs e)
        {
            // To check Radiobutton (groupBoxAuthenticate) is checked or not
            if (radioButtonWindows.Checked == true)
            {
                if (comboBoxServers.SelectedItem == null && comboBoxServers.Text == null)
                {
                    MessageBox.Show("Please enter or select Server Name.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    return;
                }

                // Choosing Windows authentication enables the database group, clears both
                // credential boxes and disables the login panel.
                groupBoxDatabase.Enabled = true;
                textBoxUsername.Text = string.Empty;
                textBoxPassword.Text = string.Empty;

                // To enable/disable Panel(panelLogin)
                panelLogin.Enabled = false;
            }
        }

        /// <summary>
        /// To handle the radiobuttonSQL CheckedChanged event
        /// </summary>
        /// <param name="sender">The Object which fires the event</param>
        /// <param name="e">Event data </param>
        private void radioButtonSqlServer_CheckedChanged(object sender, EventArgs e)
        {
            // To check Radiobutton (groupBoxAuthenticate) is checked or not
            if (radioButtonSqlServer.Checked == true)
            {
                if (comboBoxServers.SelectedItem == null && comboBoxServers.Text == null)
                {
                    MessageBox.Show("Please enter or select Server Name.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                    return;
                }

                // Choosing SQL authentication enables both the database group and the login panel;
                // the cleared boxes must be filled in again.
                groupBoxDatabase.Enabled = true;
                textBoxUsername.Text = string.Empty;
                textBoxPassword.Text = string.Empty;

                // To enable/disable Panel(panelLogin)
                panelLogin.Enabled = true;
            }
        }

        /// <summary>
        /// To handle the comboBoxSelectDatabase Mouse Click Event
        /// </summary>
        /// <param name="sender">The Object which fires the event</param>
        /// <param name="e">Event data </param>
        private void comboBoxSelectDatabase_MouseClick(object sender, MouseEventArgs e)
        {
            // To check combobox initial text or value selected is empty 
            if (comboBoxServers.SelectedItem == null && comboBoxServers.Text == null)
            {
                MessageBox.Show("Please enter or select Server Name.", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }
            {

                // A selected item means the list was filled before, so the list and text are
                // cleared before the read below refills it.
                if (comboBoxSelectDatabase.SelectedItem != null)
                {
                    comboBoxSelectDatabase.Items.Clear();
                    comboBoxSelectDatabase.Text = string.Empty;
                }

                // To check user entered username and password for Sql Server Authentication
                if (radioButtonSqlServer.Checked == true)
                {
                    if (textBoxUsername.Text == string.Empty)
                    {
                        MessageBox.Show("Please enter the User name for Sql Server authentication.", CommonUtilities.ApplicationName,
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        textBoxUsername.Focus();
                        return;
                    }
                }

                this.Cursor = Cursors.WaitCursor;
                string strserver = string.Empty;

                if (comboBoxServers.SelectedItem == null)
                {
                    // The connection string has no initial catalog, so the login's default
                    // database is used for the listing query.
                    if (radioButtonSqlServer.Checked == true)
                        strserver = BuildConnectionString(comboBoxServers.Text, null, textBoxUsername.Text,
                                    textBoxPassword.Text);
                    else
                        strserver = BuildConnectionString(comboBoxServers.Text, null, null, null);
                }
                else
                {
                    if (radioButtonSqlServer.Checked == true)
                        strserver = BuildConnectionString(comboBoxServers.SelectedItem.ToString(), null,
                                    textBoxUsername.Text, textBoxPassword.Text);
                    else
                        strserver = BuildConnectionString(comboBoxServers.SelectedItem.ToString(), null, null, null);
                }

                try
                {
                    con = new SqlConnection(strserver);
                    //Create SqlConnection

                    con.Open();
                    // Lists user databases from sys.databases and leaves out the four system
                    // databases.
                    string sql = "SELECT NAME FROM SYS.DATABASES WHERE NAME NOT IN ('master','model','tempdb','msdb')";
                    bool status = true;
                    try
                    {

                        cmd = new SqlCommand(sql, con);
                        SqlDataReader dr = cmd.ExecuteReader();
                        while (dr.Read())
                        {
                            arrDatabases.Add(dr["NAME"].ToString());
                            comboBoxSelectDatabase.Items.Add(dr["NAME"].ToString());
                        }
                        status = true;
                        dr.Close();
                    }
                    catch
                    {
                        status = false;
                    }

                    // If the first query failed, the older master..sysdatabases view is tried on
                    // the same open connection. If both fail, the list stays as it was and no
                    // message is shown.
                    if (!status)
                    {
                        try
                        {
                            sql = "SELECT name FROM master..sysdatabases WHERE name NOT IN ('master','model','tempdb','msdb')";
                            cmd = new SqlCommand(sql, con);
                            SqlDataReader dr = cmd.ExecuteReader();

                            while (dr.Read())
                            {
                                arrDatabases.Add(dr["NAME"].ToString());
                                comboBoxSelectDatabase.Items.Add(dr["NAME"].ToString());
                            }
                            status = true;
                            dr.Close();
                        }
                        catch
                        {
                            status = false;
                        }

                    }

                    // Selects the first name so the box shows a value after listing.
                    if (comboBoxSelectDatabase.Items.Count > 0)
                        comboBoxSelectDatabase.SelectedIndex = 0;

                    con.Close();
                    this.Cursor = Cursors.Default;
                }
                catch
                {
                    // This outer catch handles a failure to open the connection. The message
                    // depends on whether a user name was given.
                    if (comboBoxSelectDatabase.Items.Count > 0)
                    {
                        comboBoxSelectDatabase.Items.Clear();
                        comboBoxSelectDatabase.Text = string.Empty;
                    }
                    this.Cursor = Cursors.Default;

                    if (textBoxUsername.Text != string.Empty)
                        MessageBox.Show("Please enter valid username for Sql Server Authentication OR Select valid server name",
                                        CommonUtilities.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else
                        MessageBox.Show("Please enter or select valid Server name", CommonUtilities.ApplicationName, MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                    return;
                }
            }
        }

        /// <summary>
        /// To handle the DatabaseSettings FormLoad event
        /// </summary>
        /// <param name="sender">The Object which fires the event</param>
        /// <param name="e">Event data </param>
        private void DatabaseSettings_Load(object sender, EventArgs e)
        {

            // The current Windows identity must be in the Administrators role; otherwise the
            // dialog closes with Cancel before any settings are read.
            bool bstatus = IsRunAsAdministrator();

            if (!bstatus)
            {
                MessageBox.Show("Restart Midi and \"Run as Administrator\" once to change the database settings", CommonUtilities.ApplicationName,
                                 MessageBoxButtons.OK, MessageBoxIcon.Stop);
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                this.Close();
            }

            else
            {
                try
                {
                    // Prefills the boxes from the saved settings; the catch shows its message when
                    // reading them throws.
                    comboBoxServers.Text = CommonUtilities.GetAppSettingValue("DatabaseServer");

                    if (CommonUtilities.GetAppSettingValue("AuthMode") == "Sql Server")
                    {
                        // Checking the radio button fires its CheckedChanged handler, which clears
                        // both text boxes, so the saved credentials are written after it.
                        radioButtonSqlServer.Checked = true;
                        textBoxUsername.Text = CommonUtilities.GetAppSettingValue("UserName");
                        textBoxPassword.Text = CommonUtilities.GetAppSettingValue("Pwd");
                    }
                    // Any other AuthMode value leaves both radio buttons unchecked, so the
                    // database group and login panel stay disabled.
                    if (CommonUtilities.GetAppSettingValue("AuthMode") == "Windows")
                    {
                        radioButtonWindows.Checked = true;
                    }
                    // Only the text is set; the list stays empty until the box is clicked.
                    comboBoxSelectDatabase.Text = CommonUtilities.GetAppSettingValue("DBName");
                }
                catch
                {
                    MessageBox.Show("No database connected. Please setup the Midi database connection.", CommonUtilities.ApplicationName,
                                  MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        /// <summary>
        /// Method to execute sql statements
        /// </summary>
        /// <param name="DatabaseName"></param>
        /// <param name="Sql"></param>
        public void ExecuteSql(string DatabaseName, string Sql)
        {
            // Looks for an instance name in the registry only to decide whether to run the
            // statements; the connection itself uses the saved DatabaseServer setting. With
            // several value names, the last one read wins.
            string strMachine = string.Empty;
            RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine;
            RegistryKey regSubKey = regKey.OpenSubKey(CommonUtilities.SqlRegistryAddress);
            bool blvalue = true;
            if (regSubKey != null)
            {
                foreach (string instance in regSubKey.GetValueNames())
                {
                    strMachine = Environment.MachineName + "\\" + instance;
                }
            }
            else
            {
                blvalue = false;
            }
            // If the first key is missing, a fixed fallback key is searched the same way.
            if (!blvalue)
            {
                RegistryKey regKey1 = Microsoft.Win32.Registry.LocalMachine;
                RegistryKey regSubKey1 = regKey1.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server\\MSSQL.1\\Setup");
                if (regSubKey1 != null)
                {
                    foreach (string inst in regSubKey1.GetValueNames())
                    {
                        strMachine = Environment.MachineName + "\\" + inst;
                    }
                }
            }
            // When no instance is found, a warning is shown and nothing runs. No exception reaches
            // the caller, so SaveSettings still returns true.
            if (strMachine == string.Empty)
            {
                MessageBox.Show("Please install Sql Server Express Setup before using this application. \n Sql Server Express location : C:\\Windows\\System32\\LordaVex\\sqlexpr.exe",
                                 "LordaVex", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                // Statements run on the saved server with the saved login: a SQL login when a
                // user name is saved, else the current Windows login.
                String strConn = String.Empty;

                // To form connection string for the saved server
                string strUser = CommonUtilities.GetAppSettingValue("UserName");
                // Opens on master and then switches to the target. An empty saved user name
                // becomes null here, which selects integrated security.
                strConn = BuildConnectionString(CommonUtilities.GetAppSettingValue("DatabaseServer"), "master", strUser != string.Empty ? strUser : null, CommonUtilities.GetAppSettingValue("Pwd"));

                SqlConnection conn = new SqlConnection(strConn);
                SqlCommand SQLcmd = new SqlCommand(Sql, conn);
                try
                {
                    SQLcmd.Connection.Open();
                    // ChangeDatabase throws a SqlException if the target database does not exist.
                    // That exception is rethrown unless its number is one of the two kept below.
                    SQLcmd.Connection.ChangeDatabase(DatabaseName);
                    // If GetSql returned null, executing fails and the error reaches the caller,
                    // like any SQL error.
                    SQLcmd.ExecuteNonQuery();
                    SQLcmd.Connection.Close();
                }
                catch (System.Data.SqlClient.SqlException excep)
                {
                    // A database (1801) or table (2714) that already exists is kept, as when an
                    // existing database is saved again; any other error fails the save.
                    if (excep.Number != 1801 && excep.Number != 2714)
                        throw;
                }
                catch (Exception)
                {
                    // Non-SQL errors are passed to the caller unchanged.
                    throw;
                }
                finally
                {
                    // The finally closes the connection on every path, including rethrows.
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Returns the whole text of sql.txt from the application's startup folder, or null if the
        /// file cannot be read. ExecuteSql sends the text as a single command.
        /// </summary>
        public string GetSql()
        {
            // To read the SQL file which contain SQL statements to craete a database
            try
            {
                System.IO.StreamReader objFileReader = new System.IO.StreamReader(Application.StartupPath + @"\sql.txt");
                return objFileReader.ReadToEnd();

            }
            catch (Exception)
            {
                return null;
            }

        }
        /// <summary>
        /// Builds the string with SqlConnectionStringBuilder. A null userId selects integrated
        /// security; otherwise a SQL login is used, and a null password becomes empty. A null
        /// initialCatalog leaves the catalog out. For example, ("PC1\INST1", null, null, null)
        /// gives Data Source=PC1\INST1;Integrated Security=True.
        /// </summary>
        private static string BuildConnectionString(string dataSource, string initialCatalog, string userId, string password)
        {
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
            builder.DataSource = dataSource;
            if (userId != null)
            {
                builder.UserID = userId;
                builder.Password = password ?? string.Empty;
            }
            if (initialCatalog != null)
                builder.InitialCatalog = initialCatalog;
            if (userId == null)
                builder.IntegratedSecurity = true;
            return builder.ConnectionString;
        }

        private bool IsRunAsAdministrator()
        {

            // True only when the current Windows identity is in the built-in Administrators role.
            bool blResults = new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent())
                .IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
            if (blResults == true)
                return true;
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a fixed help address with the shell's default handler.
        /// </summary>
        private void linkHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            //To view the help file for database setup
            System.Diagnostics.Process.Start("http://www.support-portal.example/support/KB/a89/how-to-install-and-connect-to-the-midi-database.aspx");
        }


        #endregion
    }
}
