using System.Windows.Forms;

namespace ZenteTro
{
    /// <summary>
    /// The items this program adds to QuickBooks' File menu (under its name, File > Midi). "-subscribe"
    /// sends each item's text with the hash of the text as its event tag; when the user chooses it in
    /// QuickBooks, GlobalQBEventHandler clicks the item here.
    /// </summary>
    internal class QBMenuBuilder
    {
        private ToolStripMenuItem welteviaOfficeMenu;

        public QBMenuBuilder()
        {
            welteviaOfficeMenu = new ToolStripMenuItem(Session_Framework.Defaults.APPNAME);
            welteviaOfficeMenu.DropDownItems.Add("Initialize Barcode Reader", null, QuickBooksMenuHandlers.InitializeBarcodeReader);
        }

        public ToolStripMenuItem WelteviaOfficeMenu
        {
            get { return welteviaOfficeMenu; }
        }
    }
}
