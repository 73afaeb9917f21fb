using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the running add-in does with a barcode that no item has, and its preferences: LandeTo.exe on
    /// an open transaction, with the QuickBooks, SQL Server and scanner stand-ins, its dialogs answered
    /// as a user would (xdotool).
    /// </summary>
    public class LandeToItemTests
    {
        /// <summary>
        /// Unknown is on no item in the database; AppleJuice is Apple Juice 1L's barcode, used
        /// where a known item must add its line.
        /// </summary>
        const string Unknown = "5000000000017", AppleJuice = "9316626600182";

        [Fact]
        public void AnUnknownBarcodeIsGivenToAnItemChosenInTheSearch()
        {
            using (var addIn = new RunningAddIn())
            {
                addIn.Host.Scan(Unknown);
                addIn.Press("Assign to an existing item");
                // Items whose barcode is taken are left out, which puts Delivery Fee first.
                addIn.Click("Items without a barcode only");
                addIn.Press("OK");
                Assert.True(addIn.Until(() => addIn.Lines().Contains("Delivery Fee x 1")));
                Assert.Equal(Unknown, addIn.Sql("select Barcode from Item where FullName = @v0", "Delivery Fee"));
                // The barcode must land both in the add-in's Item table and on the QuickBooks item
                // as its "barcode" data extension.
                Assert.Equal(Unknown, addIn.Text("/*/ItemOtherChargeRet[Name='Delivery Fee']/DataExtRet[DataExtName='barcode']/DataExtValue"));

                // Once assigned, the same barcode adds the item with no dialog, and without
                // grouping each scan makes its own "x 1" line, hence a count of two.
                addIn.Host.Scan(Unknown);
                Assert.True(addIn.Until(() => addIn.Lines().Count(l => l == "Delivery Fee x 1") == 2));
            }
        }

        // A purchase order's quantity is the price over the item's purchase cost, read with the item's type.
        [Fact]
        public void APriceBarcodeOnAPurchaseOrderIsCountedAtTheChosenItemsCost()
        {
            using (var addIn = new RunningAddIn("PurchaseOrder", "5001"))
            {
                addIn.Host.Scan("254321000450");
                addIn.Press("Assign to an existing item");
                addIn.Click("Items without a barcode only");
                addIn.Press("OK");
                Assert.True(addIn.Until(() => addIn.Lines().Contains("Delivery Fee x 0.09")));
            }
        }

        [Fact]
        public void AnUnknownBarcodeIsGivenToANewItemAddedInQuickBooks()
        {
            using (var addIn = new RunningAddIn())
            {
                addIn.Host.Scan(Unknown);
                addIn.Press("Add a new item");
                // The window text carries the barcode, so it must match exactly, full stop
                // included.
                Assert.True(addIn.Until(() => addIn.Host.HasWindow("Save the new item in QuickBooks to give it the barcode " + Unknown + ".")));
                Assert.Equal("ItemDiscount", addIn.Text("/*/ListDisplay/@ListDisplayAddType"));
                // QBPlay returns 0 once it has played the step; here that step is saving the new
                // item in QuickBooks as a user would.
                Assert.Equal(0, addIn.Play("add-item NonInventory \"Gift Card\" 20.00"));
                Assert.True(addIn.Until(() => addIn.Lines().Contains("Gift Card x 1")));
                // The item's type is the one of the list event.
                Assert.Equal("Non inventory", addIn.Sql("select Type from Item where Barcode = @v0", Unknown));

                addIn.Host.Scan(Unknown);
                Assert.True(addIn.Until(() => addIn.Lines().Count(l => l == "Gift Card x 1") == 2));
            }
        }

        [Fact]
        public void CancellingAnyStepAddsNothingAndScanningGoesOn()
        {
            using (var addIn = new RunningAddIn())
            {
                // Taken before any scan, so the final comparison shows the three cancelled scans
                // added nothing.
                List<string> before = addIn.Lines();
                addIn.Host.Scan(Unknown);
                addIn.Press("Cancel");
                // After each cancel the test waits for the form to show the barcode again, so the
                // next scan is not sent while a dialog is still open.
                addIn.Handled(Unknown);
                addIn.Host.Scan(Unknown);
                addIn.Press("Assign to an existing item");
                // Several dialogs have a Cancel button; naming the checkbox makes the click wait
                // for the item search.
                addIn.Press("Cancel", "Items without a barcode only");
                addIn.Handled(Unknown);
                addIn.Host.Scan(Unknown);
                addIn.Press("Add a new item");
                addIn.Press("Cancel", "Save the new item in QuickBooks to give it the barcode " + Unknown + ".");
                addIn.Handled(Unknown);
                // An item saved after the new-item step was cancelled must not receive the
                // barcode.
                Assert.Equal(0, addIn.Play("add-item Inventory \"Orange Juice 1L\" 3.80"));

                addIn.Host.Scan(AppleJuice);
                // Waiting on the count and then comparing whole lists checks that Apple Juice 1L
                // came last and nothing else changed.
                Assert.True(addIn.Until(() => addIn.Lines().Count == before.Count + 1));
                Assert.Equal(before.Concat(new[] { "Apple Juice 1L x 1" }), addIn.Lines());
                // ExecuteScalar gives null when no row matches, and Convert.ToString turns that
                // into "", so "" means no such row.
                Assert.Equal("", addIn.Sql("select FullName from Item where Barcode = @v0", Unknown));
                Assert.Equal("", addIn.Sql("select Type from Item where FullName = @v0", "Orange Juice 1L"));
                Assert.Null(addIn.Text("//DataExtRet[DataExtValue='" + Unknown + "']"));
            }
        }

        [Fact]
        public void PropertiesChangeThePreferencesWhichOutlastARestart()
        {
            using (var addIn = new RunningAddIn())
            {
                // The form's left position is how the preference is seen: above 100 now, below 100
                // after OK and after the restart.
                Assert.True(addIn.FormLeft() > 100);
                addIn.Click("toolStrip1", 44, 12);
                addIn.Click("barcode");
                // ctrl+a selects the field's text, so UPC replaces it rather than being added to
                // it.
                addIn.Host.Xdotool("key ctrl+a");
                addIn.Host.Xdotool("type UPC");
                addIn.Host.Xdotool("key shift+Tab Home");
                addIn.Click("Group similar items");
                addIn.Press("OK");
                Assert.True(addIn.Until(() => addIn.FormLeft() < 100));

                addIn.Restart();
                Assert.True(addIn.FormLeft() < 100);
                addIn.Host.Scan(AppleJuice);
                addIn.Host.Scan(AppleJuice);
                // Two scans reach x 4 on one line only if they are merged, which shows the
                // grouping chosen before the restart is still on.
                Assert.True(addIn.Until(() => addIn.Lines().Contains("Apple Juice 1L x 4")));
                addIn.Click("toolStrip1", 44, 12);
                // A window showing UPC means the text typed into the field was kept as well.
                Assert.True(addIn.Until(() => addIn.Host.HasWindow("UPC")));
            }
        }

        /// <summary>
        /// The add-in running on a transaction (invoice 1001 unless told) with the scanner picked, and the
        /// Midi database with one more item: Delivery Fee, which has no barcode.
        /// </summary>
        sealed class RunningAddIn : IDisposable
        {
            public readonly LandeToHost Host = new LandeToHost();
            readonly MidiDatabase database = new MidiDatabase();
            readonly string type, number;
            Process addIn;

            public RunningAddIn(string type = "Invoice", string number = "1001")
            {
                this.type = type;
                this.number = number;
                try
                {
                    Host.Scan(null);
                    database.Create(Host.Company);
                    // Delivery Fee gets no Barcode value; the search tests rely on it being an
                    // item without one.
                    Sql("Insert into Item(QBListID,IsActive,Name,FullName,SalesDescription,SalesPrice,Type,CompanyID) " +
                        "select @v0,1,@v1,@v1,@v2,@v3,@v4,CompanyID from CompanyFile", "80000023-1709301600", "Delivery Fee", "Home delivery", "5.00", "Other charge");
                    int messages;
                    Host.Run("LandeTo.exe", "-silent -subscribe", out messages);
                    Start();
                    Assert.True(Until(() => Host.HasWindow("Scan a barcode with the scanner to use.")));
                    // Scanning "1" answers the prompt to pick the scanner; the header checked next
                    // ends in a space and must match exactly.
                    Host.Scan("1");
                    Assert.True(Until(() => Host.HasWindow("Inserting to " + type + " Number: " + number + " ")));
                }
                catch
                {
                    Dispose();
                    throw;
                }
            }

            void Start()
            {
                addIn = Host.Start("LandeTo.exe", "");
                Assert.True(Until(() => Host.HasWindow("Midi")));
                Assert.Equal(0, Play("menu \"Initialize Barcode Reader\" " + type + " " + number));
            }

            public void Restart()
            {
                // Killing the process rather than closing it means the preferences must already
                // have been saved when OK was pressed.
                addIn.Kill();
                addIn.WaitForExit();
                Start();
                Assert.True(Until(() => Host.HasWindow("Inserting to " + type + " Number: " + number + " ")));
            }

            public int Play(string args)
            {
                int messages;
                return Host.Run("QBPlay.exe", args, out messages);
            }

            /// <summary>
            /// Clicks the window with that text once it (and the one named by whenShown) is shown; returns it.
            /// </summary>
            public string Click(string window, string whenShown = null, int x = 5, int y = 5)
            {
                Assert.True(Until(() => Host.HasWindow(window) && (whenShown == null || Host.HasWindow(whenShown))), window);
                // When several windows share the text, the first one listed is clicked.
                string shown = Host.Windows("^" + window + "$")[0];
                Host.Click(shown, x, y);
                return shown;
            }

            public void Click(string window, int x, int y)
            {
                Click(window, null, x, y);
            }

            /// <summary>Clicks a button that closes its window, and waits until the window has closed.</summary>
            public void Press(string button, string whenShown = null)
            {
                string window = Click(button, whenShown);
                // The wait is on that window's own handle, so another window with the same text
                // may stay open.
                Assert.True(Host.Closed(() => !Host.Windows("^" + button + "$").Contains(window)), button);
            }

            /// <summary>
            /// Waits until the on-screen form shows the barcode, which it does once it has dealt with the
            /// scan and reads the scanner again.
            /// </summary>
            public void Handled(string barcode)
            {
                Assert.True(Until(() => Host.HasWindow(barcode)), barcode);
            }

            public int FormLeft()
            {
                string geometry = Host.Xdotool("search --onlyvisible --name ^toolStrip1$ getwindowgeometry %1");
                // xdotool prints "Position: 40,60 (screen: 0)"; the text between "Position: " and
                // the comma is the left edge, here 40.
                return int.Parse(geometry.Split(new[] { "Position: " }, StringSplitOptions.None)[1].Split(',')[0]);
            }

            public bool Until(Func<bool> condition)
            {
                return LandeToHost.Until(condition);
            }

            /// <summary>The transaction's lines as "item x quantity".</summary>
            public List<string> Lines()
            {
                // With the defaults this reads InvoiceRet[RefNumber='1001']/InvoiceLineRet, with
                // lines in document order.
                return Host.CompanyXml().SelectNodes("/*/" + type + "Ret[RefNumber='" + number + "']/" + type + "LineRet").Cast<XmlElement>()
                    .Select(l => l["ItemRef"]["FullName"].InnerText + " x " + l["Quantity"].InnerText).ToList();
            }

            public string Text(string xpath)
            {
                XmlNode node = Host.CompanyXml().SelectSingleNode(xpath);
                return node == null ? null : node.InnerText;
            }

            /// <summary>Runs the query on the database that the add-in's settings name.</summary>
            public string Sql(string query, params string[] values)
            {
                // The add-in's own connection string is used, so the query reads what the add-in
                // wrote.
                using (var cn = new SqlConnection(LandeTo.Appconfig.DatabaseConnectionString))
                {
                    cn.Open();
                    var command = new SqlCommand(query, cn);
                    for (int i = 0; i < values.Length; i++)
                        command.Parameters.AddWithValue("@v" + i, values[i]);
                    return Convert.ToString(command.ExecuteScalar());
                }
            }

            public void Dispose()
            {
                database.Dispose();
                Host.Dispose();
            }
        }
    }
}
