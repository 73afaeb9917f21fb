using System;
using System.Data;
using System.Windows.Forms;
using LandeTo.Library;
using LandeTo.MidiDAL;

namespace LandeTo
{
    /// <summary>
    /// Lists the items of the open company from the Midi database, narrowed by the text typed above
    /// the list; OK returns the chosen one as SelectedItem.
    /// </summary>
    public class ItemSearchForm : Form
    {
        private readonly TextBox txtSearch = new TextBox { Dock = DockStyle.Top };
        private readonly DataGridView grdItems = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, MultiSelect = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect
        };
        private readonly DataView items;

        public ItemSearchForm()
        {
            Text = "Select an item";
            Size = new System.Drawing.Size(520, 400);
            StartPosition = FormStartPosition.CenterScreen;
            Button btnOk = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(grdItems);
            Controls.Add(txtSearch);
            Controls.Add(btnOk);
            AcceptButton = btnOk;

            items = new ItemDAL().GetAllItems().DefaultView;
            grdItems.DataSource = items;
            txtSearch.TextChanged += delegate
            {
                items.RowFilter = string.Format("FullName LIKE '*{0}*' OR Name LIKE '*{0}*'", txtSearch.Text.Replace("'", "''").Replace("*", "[*]"));
            };
            grdItems.CellDoubleClick += delegate { DialogResult = DialogResult.OK; };
        }

        public MidiItemEntity SelectedItem
        {
            get
            {
                if (grdItems.CurrentRow == null)
                    return null;
                DataRowView row = (DataRowView)grdItems.CurrentRow.DataBoundItem;
                MidiItemEntity item = new MidiItemEntity();
                item.MidiItemList = Utility.EmptyStringIfNull(row["ItemList"]);
                item.QBItemList = Utility.EmptyStringIfNull(row["QBListID"]);
                item.Fullname = Utility.EmptyStringIfNull(row["FullName"]);
                item.Name = Utility.EmptyStringIfNull(row["Name"]);
                item.SalesDescription = Utility.EmptyStringIfNull(row["SalesDescription"]);
                item.SalesPrice = Utility.EmptyStringIfNull(row["SalesPrice"]);
                return item;
            }
        }
    }
}
