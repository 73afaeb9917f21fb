using System;
using System.Windows.Forms;
using LandeTo.Library;

namespace LandeTo
{
    /// <summary>
    /// Edits the user's preferences (where the on-screen form sits, the QuickBooks custom field that
    /// holds barcodes, grouping of like items) and keeps them on OK.
    /// </summary>
    public class UserPreferencesForm : Form
    {
        private readonly ComboBox cboLocation = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly TextBox txtCustomField = new TextBox { Width = 200 };
        private readonly CheckBox chkGroup = new CheckBox { Text = "Group similar items", AutoSize = true };

        public UserPreferencesForm()
        {
            Text = "Preferences";
            Size = new System.Drawing.Size(260, 250);
            StartPosition = FormStartPosition.CenterScreen;
            Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] { new Label { Text = "Window location", AutoSize = true }, cboLocation,
                new Label { Text = "Barcode custom field", AutoSize = true }, txtCustomField, chkGroup, btnOk, btnCancel });
            Controls.Add(panel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            UserPrefrences prefs = UserPrefrences.CurrentInstance;
            cboLocation.DataSource = Enum.GetValues(typeof(WindowLocations));
            // A BindingContext of its own lets the bound list exist before the form is shown, so
            // SelectedItem can be set in the constructor.
            cboLocation.BindingContext = new BindingContext();
            // This must come after DataSource, or there is no list to select from.
            cboLocation.SelectedItem = prefs.WindowLocation;
            txtCustomField.Text = prefs.BarcodeCustomFieldName;
            chkGroup.Checked = prefs.GroupSimilarItems;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Cancel, Escape or closing the window leaves DialogResult other than OK, and every
            // edit is dropped.
            if (DialogResult != DialogResult.OK)
                return;
            UserPrefrences prefs = UserPrefrences.CurrentInstance;
            prefs.WindowLocation = (WindowLocations)cboLocation.SelectedItem;
            prefs.BarcodeCustomFieldName = txtCustomField.Text;
            prefs.GroupSimilarItems = chkGroup.Checked;
            // The values are written to the shared instance first, then kept.
            prefs.PreserveSettings();
        }
    }
}
