/*
 * Small always-on-top window that shows the current transaction number, the last scanned barcode
 * and a status icon while a barcode client listens for scans. A static field tracks the open form.
 * ShowIfNotOpen creates it on a new thread and runs Show through the first open form. Assigning
 * CurrentBarcodeClient swaps listeners and rewires three events; the start and end processing
 * handlers update the status through Invoke. Losing focus pauses the scanners and covers the
 * window with a play panel. The window corner comes from UserPrefrences and is reapplied after the
 * properties dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using ZenteTro;
using LandeTo;
using LandeTo.BarcodeReader;
using LandeTo.Library;
using Telerik.WinControls.UI;


namespace ZenteTro
{
    public partial class QBOnScreenForm : Form
    {
        #region Internal Declarations

        internal delegate IntPtr GetHandleDel();

        /// <summary>
        /// Running, Error and Waiting (0, 1, 2) double as indexes into imgIcons in the Status
        /// setter. None is -1, so that setter clears the icon instead.
        /// </summary>
        enum QbOnScreenFormStatus
        {
            Running = 0,
            Error,
            Waiting,
            None = -1
        }

        #endregion

        /// <summary>
        /// When the static field is empty, this scans Application.OpenForms and caches the first
        /// QBOnScreenForm it finds. It returns null if none is open.
        /// </summary>
        internal static QBOnScreenForm CurrentInstance
        {
            get
            {
                if (currentInstance == null)
                {
                    foreach (Form frm in Application.OpenForms)
                    {
                        if (frm is QBOnScreenForm)
                        {
                            currentInstance = (QBOnScreenForm)frm;
                            break;
                        }
                    }
                }
                return currentInstance;
            }
        }

        static QBOnScreenForm currentInstance = null;

        internal BarcodeClientNotifier CurrentBarcodeClient
        {
            get { return currentBarcodeClient; }
            set
            {
                // A null value is ignored, so assigning null (as FormClosing does) leaves the
                // current client in place.
                if (value != null)
                {
                    // The old client is stopped and its handlers detached before replacement, so
                    // it raises no more events into this form.
                    if (currentBarcodeClient != null)
                    {
                        currentBarcodeClient.StopListening();
                        RemoveBarcodeClientEventHandlers();
                    }
                    currentBarcodeClient = value;
                    AddBarcodeClientEventHandlers();
                    // If listening cannot start, the toolbar shows Run instead of Pause so the
                    // user can retry.
                    if (!currentBarcodeClient.StartListening())
                    {
                        btnPause.Visible = false;
                        btnStart.Visible = true;
                    }
                    // The label update runs through Invoke on the form's thread. An empty
                    // transaction text there turns the status to Error.
                    this.Invoke(new SetTextDel(SetTransactionIDLabel), new object[] { currentBarcodeClient.BarcodeClient.GetTransactionNumberText() });
                    Activate();
                    Focus();
                }
            }
        }

        BarcodeClientNotifier currentBarcodeClient;

        QbOnScreenFormStatus status;

        WindowLocations currentWindowLocation;

        internal delegate void SetTextDel(string text);

        System.ComponentModel.IContainer components = null;

        public QBOnScreenForm()
        {
            this.InitializeComponent();
            currentInstance = this;
            // Waiting shows the spinner and "..." until a client reports.
            this.Status = QbOnScreenFormStatus.Waiting;
            this.StartPosition = FormStartPosition.Manual;
            // Location is zeroed first so SetWindowsLocation treats the form as unplaced and
            // always positions it.
            this.Location = new System.Drawing.Point(0, 0);
            SetWindowsLocation();
        }

        private void SetWindowsLocation()
        {
            // Once placed, the form moves only when the preferred corner differs from the one last
            // applied, so a manual drag survives the properties dialog unless the corner changed.
            if (this.Location.X != 0 || this.Location.Y != 0)
            {
                if (currentWindowLocation == UserPrefrences.CurrentInstance.WindowLocation)
                    return;
            }
            switch (UserPrefrences.CurrentInstance.WindowLocation)
            {
                case WindowLocations.BottomCenter:
                    // Centered horizontally, 15 px above the working-area bottom. For example, a
                    // 1920-wide working area and a 220-wide form give X = 960 - 110 = 850.
                    this.Location = new Point(Screen.PrimaryScreen.WorkingArea.Width / 2 - (this.Width / 2), Screen.PrimaryScreen.WorkingArea.Bottom - (this.Height + 15));
                    break;
                case WindowLocations.BottomLeft:
                    this.Location = new Point(Screen.PrimaryScreen.WorkingArea.Left + 10, Screen.PrimaryScreen.WorkingArea.Bottom - (this.Height + 15));
                    break;
                case WindowLocations.BottomRight:
                    this.Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - (this.Width + 10), Screen.PrimaryScreen.WorkingArea.Bottom - (this.Height + 15));
                    break;
            }
            currentWindowLocation = UserPrefrences.CurrentInstance.WindowLocation;
        }

        private void SetTransactionIDLabel(string text)
        {
            this.lblTxnNumber.Text = text;
            if (Utility.IsEmptyString(this.lblTxnNumber.Text))
            {
                // Status is set before the tooltip, so the alert raised by the Status setter uses
                // whatever tooltip lblBarcode already had.
                this.Status = QbOnScreenFormStatus.Error;
                this.SetTooltip("Error in opening the transaction");
            }
            else
                this.Status = QbOnScreenFormStatus.None;
        }

        internal void SetText(string text)
        {
            Text = text;
        }

        /// <summary>
        /// Stops listening and switches the toolbar to Run. Does nothing without a client.
        /// </summary>
        internal void PauseScanners()
        {
            if (CurrentBarcodeClient == null)
                return;
            CurrentBarcodeClient.StopListening();            
            btnPause.Visible = false;
            btnStart.Visible = true;
        }

        internal void StartScanners()
        {
            if (CurrentBarcodeClient == null)
                return;
            // If the client cannot start listening, the whole form is closed rather than left
            // showing Pause.
            if (CurrentBarcodeClient.StartListening())
            {
                btnPause.Visible = true;
                btnStart.Visible = false;
                Activate();
                Focus();
            }
            else
                Close();
        }

        QbOnScreenFormStatus Status
        {
            get { return this.status; }
            set
            {
                this.status = value;
                // Every status change hides the spinner and raises the icon first. Only Waiting
                // brings the spinner back in front.
                picLoading.Visible = false;
                picStatus.BringToFront();
                switch (this.status)
                {
                    case QbOnScreenFormStatus.Error:
                        lblBarcode.Text = "Error Occured";
                        ShowErrorWindow();
                        break;
                    case QbOnScreenFormStatus.Running:
                        this.lblBarcode.Text = "";
                        this.SetTooltip("Running");
                        break;
                    case QbOnScreenFormStatus.Waiting:
                        lblBarcode.Text = "...";
                        picLoading.Visible = true;
                        picLoading.BringToFront();
                        this.SetTooltip(string.Empty);
                        break;
                }
                // The enum value is the image index: Error (1) picks the second image, and None
                // (-1) clears the icon.
                if (status >= 0)
                    picStatus.Image = imgIcons.Images[(int)status];
                else
                    picStatus.Image = null;
            }
        }

        /// <summary>
        /// The alert text is the tooltip already on lblBarcode. With no tooltip, no alert is shown.
        /// The alert closes itself after 5 seconds.
        /// </summary>
        private void ShowErrorWindow()
        {
            string strErrorText = tlpBarcode.GetToolTip(lblBarcode);
            if (string.IsNullOrEmpty(strErrorText))
                return;
            RadDesktopAlert alert = new RadDesktopAlert();
            alert.AutoCloseDelay = 5;
            alert.ShowPinButton = false;
            alert.ShowOptionsButton = false;
            alert.ContentText = strErrorText;
            alert.ContentImage = imgErorIcon.Images[0];
            alert.CaptionText = "Error";
            alert.ScreenPosition = AlertScreenPosition.BottomCenter;
            alert.AutoClose = true;
            alert.FixedSize = new Size(370, 120);
            alert.Show();
        }
        /// <summary>
        /// The tooltip is set before Status so that an Error status's alert shows errorText.
        /// </summary>
        private void SetStatusThreadSafe(QbOnScreenFormStatus newStat, string errorText)
        {
            SetTooltip(errorText);
            Status = newStat;
        }

        private delegate void SetStatusThreadSafeDel(QbOnScreenFormStatus newStat, string errorText);

        /// <summary>
        /// Handlers go on both the notifier and its inner BarcodeClient.
        /// RemoveBarcodeClientEventHandlers must detach the same three from the same client before
        /// the field changes.
        /// </summary>
        private void AddBarcodeClientEventHandlers()
        {
            currentBarcodeClient.BarcodeScanned += BarcodeClient_BarcodeScanned;
            currentBarcodeClient.BarcodeClient.StartProcessing += BarcodeClient_StartProcessing;
            currentBarcodeClient.BarcodeClient.EndProcessing += BarcodeClient_EndProcessing;
        }

        private void RemoveBarcodeClientEventHandlers()
        {
            currentBarcodeClient.BarcodeScanned -= BarcodeClient_BarcodeScanned;
            currentBarcodeClient.BarcodeClient.StartProcessing -= BarcodeClient_StartProcessing;
            currentBarcodeClient.BarcodeClient.EndProcessing -= BarcodeClient_EndProcessing;
        }
        private void BarcodeClient_EndProcessing(object sender, BarcodeEventReceiverClientEndProcessArgs e)
        {
            // An empty message means success: status becomes Running with a cleared tooltip.
            // Otherwise status becomes Error with the message, which also pops the alert.
            if (Utility.IsEmptyString(e.ErrorMessage))
                // Nothing went wrong; Do no re-scan.
                this.Invoke(new SetStatusThreadSafeDel(this.SetStatusThreadSafe), new object[] { QbOnScreenFormStatus.Running, string.Empty });
            else
                // Error occured; Allow to re-scan.
                this.Invoke(new SetStatusThreadSafeDel(this.SetStatusThreadSafe), new object[] { QbOnScreenFormStatus.Error, e.ErrorMessage });
        }

        private void BarcodeClient_StartProcessing(object sender, EventArgs e)
        {
            this.Invoke(new SetStatusThreadSafeDel(this.SetStatusThreadSafe), new object[] { QbOnScreenFormStatus.Waiting, string.Empty });
        }

        /// <summary>
        /// Both label and icon get the same text, so hovering either shows it. ShowErrorWindow
        /// reads it back from the label.
        /// </summary>
        private void SetTooltip(string strText)
        {
            tlpBarcode.SetToolTip(lblBarcode, strText);
            tlpBarcode.SetToolTip(picStatus, strText);
        }

        private void QBOnScreenForm_Load(object sender, EventArgs e)
        {
            
        }

        private void QBOnScreenForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clearing the static field lets ShowIfNotOpen open a new form once this one is gone.
            currentInstance = null;
            if (CurrentBarcodeClient != null)
            {
                // Listening stops here. The null assignment that follows is ignored by the setter,
                // so the field keeps the stopped client.
                CurrentBarcodeClient.StopListening();
                CurrentBarcodeClient = null;
            }
        }

        private void BarcodeClient_BarcodeScanned(object sender, BarcodeReaderEventArgs e)
        {
            // Updates the label directly, unlike the processing handlers, which go through Invoke.
            lblBarcode.Text = e.Barcode;
        }

        private void btnPause_Click(object sender, EventArgs e)
        {
            PauseScanners();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            StartScanners();
        }

        private void btnProperties_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the dialog closes. The corner is then reapplied in case the
            // preference changed.
            UserPreferencesForm frmPrefs = new UserPreferencesForm();
            frmPrefs.ShowDialog();
            SetWindowsLocation();
        }

        internal static void ShowIfNotOpen()
        {
            if (CurrentInstance == null)
            {
                // The form is built on a new thread. ShowFormThread then makes the first open form
                // its owner and shows it through that owner's Invoke.
                Thread trdShowFrm = new Thread(new ThreadStart(ShowFormThread));
                trdShowFrm.Start();
            }
        }
        private static void ShowFormThread()
        {
            QBOnScreenForm frm = new QBOnScreenForm();
            // Application.OpenForms[0] must exist, since it becomes both the owner and the target
            // of Invoke.
            frm.Owner = Application.OpenForms[0];
            MethodInvoker frmShower =
                   delegate { frm.Show(); };
            frm.Owner.Invoke(frmShower);
        }

        private void QBOnScreenForm_Deactivate(object sender, EventArgs e)
        {
            // Only a running client is paused. The play panel then covers the form until
            // picBtnPlay is clicked.
            if (CurrentBarcodeClient == null || !CurrentBarcodeClient.IsRunning)
                return;
            PauseScanners();
            pnlPause.Visible = true;
            pnlPause.BringToFront();
        }

        private void picBtnPlay_Click(object sender, EventArgs e)
        {
            // If StartScanners fails it closes the form. The panel is hidden either way.
            StartScanners();
            pnlPause.Visible = false;
        }
    }
}
