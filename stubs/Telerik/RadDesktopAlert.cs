// Stand-in for Telerik's desktop alert (Telerik.WinControls.UI.RadDesktopAlert): a small popup
// window with a caption, a text and an image, at the bottom centre of the screen, that closes itself
// after AutoCloseDelay seconds when AutoClose is set. Like a desktop alert, it does not take the focus. It is a
// top-level control, as a tooltip is, not a form: the add-in shows its dialogs from other threads, and Mono shares
// its open forms between threads, so a form that opens and closes beside them can swallow their clicks.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Telerik.WinControls.UI
{
    public enum AlertScreenPosition
    {
        BottomCenter
    }

    public class RadDesktopAlert
    {
        public int AutoCloseDelay { get; set; }
        public bool ShowPinButton { get; set; }
        public bool ShowOptionsButton { get; set; }
        public string ContentText { get; set; }
        public Image ContentImage { get; set; }
        public string CaptionText { get; set; }
        public AlertScreenPosition ScreenPosition { get; set; }
        public bool AutoClose { get; set; }
        public Size FixedSize { get; set; }

        public void Show()
        {
            Control popup = new Popup { Text = CaptionText, Size = FixedSize };
            popup.Controls.Add(new Label { Text = ContentText, Dock = DockStyle.Fill, Image = ContentImage, ImageAlign = ContentAlignment.MiddleLeft, TextAlign = ContentAlignment.MiddleRight });
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            popup.Location = new Point(area.Left + (area.Width - popup.Width) / 2, area.Bottom - popup.Height);
            if (AutoClose)
            {
                Timer timer = new Timer { Interval = Math.Max(1, AutoCloseDelay * 1000) };
                timer.Tick += delegate { timer.Dispose(); popup.Dispose(); };
                timer.Start();
            }
            popup.Show();
        }

        class Popup : Control
        {
            public Popup()
            {
                Visible = false;
                SetTopLevel(true);
            }

            // A topmost pop-up tool window that does not activate (WS_POPUP, WS_EX_TOOLWINDOW, WS_EX_NOACTIVATE, WS_EX_TOPMOST).
            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams cp = base.CreateParams;
                    cp.Style = unchecked((int)0x80000000);
                    cp.ExStyle |= 0x80 | 0x08000000 | 0x8;
                    return cp;
                }
            }
        }
    }
}
