using System.Windows.Forms;
using Interop.QBFC8;
using LandeTo.MidiDAL;

namespace LandeTo
{
    /// <summary>
    /// Waits while the user saves the new item in QuickBooks' own window; closes with OK when the
    /// item-added event arrives (ItemEntered), with the item read back from QuickBooks.
    /// </summary>
    public class WaitingForUserItemEntryForm : Form
    {
        private readonly Label lblMessage = new Label { Dock = DockStyle.Fill };
        public ENListEventType lstType;
        private MidiItemEntity userEnteredItem;

        public WaitingForUserItemEntryForm()
        {
            Text = "Midi Barcode Scanner";
            Size = new System.Drawing.Size(320, 140);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(lblMessage);
            Controls.Add(new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel });
        }

        public string ItemBarcode
        {
            set { lblMessage.Text = "Save the new item in QuickBooks to give it the barcode " + value + "."; }
        }

        public MidiItemEntity UserEnteredItem
        {
            get { return userEnteredItem; }
        }

        /// <summary>
        /// An item was added to a QuickBooks list; called on the thread the event came on.
        /// </summary>
        internal void ItemEntered(ENListEventType listType, string listID)
        {
            MidiItemEntity item = new ItemDAL().LoadItemFromQB(listID, listType);
            BeginInvoke(new MethodInvoker(delegate
            {
                lstType = listType;
                userEnteredItem = item;
                DialogResult = DialogResult.OK;
            }));
        }
    }
}
