using System;
using System.Windows.Forms;

namespace LandeTo
{
    /// <summary>
    /// Asks what to do with a barcode that no item has: give it to an existing item, or add a new
    /// item in QuickBooks. Closing the dialog chooses neither.
    /// </summary>
    public class ItemNotFoundAction : Form
    {
        private ItemActions itemAction;

        public enum ItemActions
        {
            None,
            AssignToExisting,
            AddNewItem
        }

        public ItemNotFoundAction()
        {
            Text = "Barcode not found";
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill };
            panel.Controls.Add(new Label { Text = "No item has this barcode.", AutoSize = true });
            panel.Controls.Add(ActionButton("Assign to an existing item", ItemActions.AssignToExisting));
            panel.Controls.Add(ActionButton("Add a new item", ItemActions.AddNewItem));
            Button btnCancel = new Button { Text = "Cancel", AutoSize = true, DialogResult = DialogResult.Cancel };
            panel.Controls.Add(btnCancel);
            CancelButton = btnCancel;
            Controls.Add(panel);
            Size = new System.Drawing.Size(260, 170);
            StartPosition = FormStartPosition.CenterScreen;
        }

        public ItemActions ItemAction
        {
            get { return itemAction; }
        }

        private Button ActionButton(string text, ItemActions action)
        {
            Button button = new Button { Text = text, AutoSize = true };
            button.Click += delegate { itemAction = action; DialogResult = DialogResult.OK; };
            return button;
        }
    }
}
