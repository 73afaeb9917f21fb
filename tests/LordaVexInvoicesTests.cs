using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Invoices window and the barcode reader's install and removal, from the main form's
    /// menu behind the licence check.
    /// </summary>
    public class LordaVexInvoicesTests
    {
        /// <summary>
        /// The invoice is added once and then refused; the refusal must leave no second invoice
        /// under the same PO number.
        /// </summary>
        [Fact]
        public void InvoicesAddsTheInvoiceToQuickBooksAndRefusesAMissingCustomer()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                string added = null, refused = null;
                // The window is driven inside the callback. Each status text is copied into a
                // local and checked after Run returns.
                LordaVexWorld.Run(LordaVexUi.Get<ToolStripMenuItem>(world.Form, "invoicesToolStripMenuItem").PerformClick, invoices =>
                {
                    LordaVexUi.Get<TextBox>(invoices, "textBoxCustomer").Text = "Alice Brown";
                    LordaVexUi.Get<TextBox>(invoices, "textBoxPONumber").Text = "PO-77";
                    DataGridView lines = LordaVexUi.Get<DataGridView>(invoices, "dataGridViewLines");
                    // Start from no rows so that only the one line below is sent. Its quantity of
                    // 3 is checked against the company file.
                    lines.Rows.Clear();
                    lines.Rows.Add("Apple Juice 1L", "Apple Juice 1L", "3", "", "");
                    TextBox status = LordaVexUi.Get<TextBox>(invoices, "textBoxStatus");
                    Button add = LordaVexUi.Get<Button>(invoices, "buttonAdd");
                    add.PerformClick();
                    // Read the status right after each click, since the second click overwrites
                    // it.
                    added = status.Text;
                    // Only the customer changes, so the refusal can only come from the unknown
                    // name, which it must quote.
                    LordaVexUi.Get<TextBox>(invoices, "textBoxCustomer").Text = "Nobody Here";
                    add.PerformClick();
                    refused = status.Text;
                    invoices.Close();
                });
                Assert.Equal("The invoice was added to QuickBooks.", added);
                Assert.StartsWith("The invoice could not be added to QuickBooks.", refused);
                Assert.Contains("Nobody Here", refused);
                var company = world.CompanyXml();
                Assert.Equal("3", company.SelectSingleNode("/*/InvoiceRet[PONumber='PO-77']/InvoiceLineRet/Quantity").InnerText);
                Assert.Equal("Alice Brown", company.SelectSingleNode("/*/InvoiceRet[PONumber='PO-77']/CustomerRef/FullName").InnerText);
                // Exactly one invoice under PO-77 proves the refused click added nothing.
                Assert.Single(company.SelectNodes("/*/InvoiceRet[PONumber='PO-77']"));
            }
        }

        [Fact]
        public void InstallAndRemoveBarcodeReaderRunFensaViaBesideTheProgram()
        {
            using (LandeToHost host = new LandeToHost())
            {
                Rewards.Rewards main = LordaVexUi.BuildRewards();
                // The names and their values are parallel arrays and must stay in the same order.
                string[] names = { "HOME", "MONO_REGISTRY_PATH", "QB_COMPANY_FILE", "DISPLAY" };
                // Saved so that the finally block can restore them; a null restores an unset
                // variable by removing it.
                string[] before = names.Select(System.Environment.GetEnvironmentVariable).ToArray();
                string[] world = { System.IO.Path.Combine(host.Dir, "home"), host.Registry, host.Company, host.Display };
                bool clicking = true;
                // The install and removal clicks block on message boxes. This thread answers them
                // every 200 ms until the flag is cleared, and it ends within one sleep after that.
                Thread answer = new Thread(() => { while (Volatile.Read(ref clicking)) { host.AnswerMessages(); Thread.Sleep(200); } });
                try
                {
                    // Set before the click so that whatever it starts sees the test's home,
                    // registry, company file and display.
                    for (int i = 0; i < names.Length; i++)
                        System.Environment.SetEnvironmentVariable(names[i], world[i]);
                    answer.Start();
                    LordaVexUi.Get<ToolStripMenuItem>(main, "installBarcodeReaderToolStripMenuItem").PerformClick();
                    Assert.True(host.Registered);
                    Assert.True(host.Subscribed("UIExtension"));
                    LordaVexUi.Get<ToolStripMenuItem>(main, "removeBarcodeReaderToolStripMenuItem").PerformClick();
                    Assert.False(host.Subscribed("UIExtension"));
                    // The subscription is gone as soon as the click returns, but the registration
                    // is dropped later, so it is waited for.
                    Assert.True(host.WaitFor(() => !host.Registered));
                }
                finally
                {
                    // Stop answering before the variables are restored.
                    Volatile.Write(ref clicking, false);
                    for (int i = 0; i < names.Length; i++)
                        System.Environment.SetEnvironmentVariable(names[i], before[i]);
                    main.Dispose();
                }
            }
        }
    }
}
