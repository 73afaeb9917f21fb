using System;
using System.Windows.Forms;

namespace LandeTo
{
    /// <summary>
    /// The hidden main form of the running program: it keeps the UI thread's message loop going, and
    /// the program's other forms use it as their owner. Its handle is made, but it is never shown.
    /// </summary>
    public class UIThreadKeeperForm : Form
    {
        public UIThreadKeeperForm()
        {
            ShowInTaskbar = false;
            CreateHandle();
        }

        protected override void SetVisibleCore(bool value)
        {
            base.SetVisibleCore(false);
        }
    }
}
