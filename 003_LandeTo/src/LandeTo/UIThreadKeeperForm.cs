using System.Drawing;
using System.Windows.Forms;

namespace LandeTo
{
    /// <summary>
    /// The main form of the running program, kept out of sight (one pixel, off the screen, not in the
    /// taskbar): it keeps the UI thread's message loop going, and the program's other forms use it as
    /// their owner (Application.OpenForms[0]).
    /// </summary>
    public class UIThreadKeeperForm : Form
    {
        public UIThreadKeeperForm()
        {
            Text = Session_Framework.Defaults.APPNAME;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            Location = new Point(-32000, -32000);
            Size = new Size(1, 1);
        }
    }
}
