using System;
using System.Data;
using System.Windows.Forms;
using LandeTo.Library;
using LandeTo.MidiDAL;

namespace LandeTo
{
    /// <summary>
    /// Lists the items of the open company from the Midi database (all, or those without a barcode),
    /// narrowed by the text typed above the list; OK returns the chosen one as SelectedItem.
    /// </summary>
    public class ItemSearchForm : Form
    {
        private readonly TextBox txtSearch = new TextBox { Dock = DockStyle.Top };
        private readonly CheckBox chkNoBarcode = new CheckBox { Text = "Items without a barcode only", Dock = DockStyle.Top };
        private readonly DataGridView grdItems = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, MultiSelect = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect
        };
        private DataView items;

        public ItemSearchForm()
        {
            Text = "Select an item";
            Size = new System.Drawing.Size(520, 400);
            StartPosition = FormStartPosition.CenterScreen;
            Button btnOk = new Button { Text = "OK", Dock = DockStyle.Bottom };
            Button btnCancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            // The grid is added first so its Fill docking takes only the space the bars leave. Of
            // the later controls, the search box sits above the checkbox and Cancel sits below OK.
            Controls.AddRange(new Control[] { grdItems, chkNoBarcode, txtSearch, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            // This must run before the TextChanged handler is attached, because FilterItems needs
            // the view to exist.
            LoadItems();
            chkNoBarcode.CheckedChanged += delegate { LoadItems(); };
            txtSearch.TextChanged += delegate { FilterItems(); };
            btnOk.Click += delegate { ChooseItem(); };
            grdItems.CellDoubleClick += delegate { ChooseItem(); };
        }

        private void LoadItems()
        {
            ItemDAL dal = new ItemDAL();
            // Switching the checkbox builds a new view, so the current search text is applied to
            // it again.
            items = (chkNoBarcode.Checked ? dal.GetAllNoBarcodeItems() : dal.GetAllItems()).DefaultView;
            // The filter is set before binding, so the grid never shows the unfiltered list.
            FilterItems();
            grdItems.DataSource = items;
        }

        private void FilterItems()
        {
            // Single quotes are doubled so the text stays inside the string literal, and * is
            // bracketed so it matches literally rather than as a wildcard. For example, O'Neil
            // becomes 'O''Neil'.
            items.RowFilter = string.Format("FullName LIKE '*{0}*' OR Name LIKE '*{0}*'", txtSearch.Text.Replace("'", "''").Replace("*", "[*]"));
        }

        private void ChooseItem()
        {
            // OK with no row selected, for example when the filter hides every row, leaves the
            // form open.
            if (grdItems.CurrentRow != null)
                DialogResult = DialogResult.OK;
        }

        public MidiItemEntity SelectedItem
        {
            get
            {
                if (grdItems.CurrentRow == null)
                    return null;
                DataRowView row = (DataRowView)grdItems.CurrentRow.DataBoundItem;
                MidiItemEntity item = new MidiItemEntity();
                // The column names differ from the property names: ItemList goes to MidiItemList
                // and QBListID goes to QBItemList. Every value, price included, is kept as a
                // string.
                item.MidiItemList = Utility.EmptyStringIfNull(row["ItemList"]);
                item.QBItemList = Utility.EmptyStringIfNull(row["QBListID"]);
                item.Fullname = Utility.EmptyStringIfNull(row["FullName"]);
                item.Name = Utility.EmptyStringIfNull(row["Name"]);
                item.SalesDescription = Utility.EmptyStringIfNull(row["SalesDescription"]);
                item.SalesPrice = Utility.EmptyStringIfNull(row["SalesPrice"]);
                item.Type = Utility.EmptyStringIfNull(row["Type"]);
                return item;
            }
        }
    }
}
