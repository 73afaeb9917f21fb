using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Interop.QBFC8;
using LandeTo.MidiDAL;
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
        const string Unknown = "5000000000017", Milk = "9300633000014";

        [Fact]
        public void AnUnknownBarcodeIsGivenToAnItemChosenInTheSearch()
        {
            using (var addIn = new RunningAddIn())
            {
                // A company file without the custom field: the first barcode given defines it.
                XmlDocument company = addIn.Host.CompanyXml();
                company.DocumentElement.RemoveChild(company.SelectSingleNode("/*/DataExtDefRet"));
                company.Save(addIn.Host.Company);
                addIn.Scan(Unknown);
                addIn.Click("Assign to an existing item");
                // Items whose barcode is taken are left out, so the first is Delivery Fee.
                addIn.Click("Items without a barcode only");
                addIn.Click("OK");
                Assert.True(addIn.Until(() => addIn.Lines().Contains("Delivery Fee x 1")));
                Assert.Equal(Unknown, addIn.Sql("select Barcode from Item where FullName = @v", "Delivery Fee"));
                Assert.Equal(Unknown, addIn.Text("/*/ItemOtherChargeRet[Name='Delivery Fee']/DataExtRet[DataExtName='barcode']/DataExtValue"));

                addIn.Scan(Unknown);
                Assert.True(addIn.Until(() => addIn.Lines().Count(l => l == "Delivery Fee x 1") == 2));
            }
        }

        // A purchase order's quantity is the price over the item's purchase cost, read with the item's type.
        [Fact]
        public void APriceBarcodeOnAPurchaseOrderIsCountedAtTheChosenItemsCost()
        {
            using (var addIn = new RunningAddIn("PurchaseOrder", "5001"))
            {
                addIn.Scan("254321000450");
                addIn.Click("Assign to an existing item");
                addIn.Click("Items without a barcode only");
                addIn.Click("OK");
                Assert.True(addIn.Until(() => addIn.Lines().Contains("Delivery Fee x 0.09")));
            }
        }

        [Fact]
        public void AnUnknownBarcodeIsGivenToANewItemAddedInQuickBooks()
        {
            using (var addIn = new RunningAddIn())
            {
                addIn.Scan(Unknown);
                addIn.Click("Add a new item");
                Assert.True(addIn.Until(() => addIn.Host.HasWindow("Save the new item in QuickBooks to give it the barcode " + Unknown + ".")));
                Assert.Equal("ItemInventory", addIn.Text("/*/ListDisplay/@ListDisplayAddType"));
                Assert.Equal(0, addIn.Play("add-item NonInventory \"Gift Card\" 20.00"));
                Assert.True(addIn.Until(() => addIn.Lines().Contains("Gift Card x 1")));
                // The item's type is the one of the list event.
                Assert.Equal("Non inventory", addIn.Sql("select Type from Item where Barcode = @v", Unknown));

                addIn.Scan(Unknown);
                Assert.True(addIn.Until(() => addIn.Lines().Count(l => l == "Gift Card x 1") == 2));
                Assert.Equal("Gift Card", addIn.Text("/*/InvoiceRet/InvoiceLineRet[ItemRef/FullName='Gift Card'][2]/Desc"));
            }
        }

        [Fact]
        public void CancellingAnyStepAddsNothingAndScanningGoesOn()
        {
            using (var addIn = new RunningAddIn())
            {
                List<string> before = addIn.Lines();
                addIn.Scan(Unknown);
                addIn.Click("Cancel");
                addIn.Scan(Unknown);
                addIn.Click("Assign to an existing item");
                addIn.Click("Cancel", "Items without a barcode only");
                addIn.Scan(Unknown);
                addIn.Click("Add a new item");
                addIn.Click("Cancel", "Save the new item in QuickBooks to give it the barcode " + Unknown + ".");
                Assert.Equal(0, addIn.Play("add-item Inventory \"Orange Juice 1L\" 3.80"));

                addIn.Scan(Milk);
                Assert.True(addIn.Until(() => addIn.Lines().Count == before.Count + 1));
                Assert.Equal(before.Concat(new[] { "Whole Milk 2L x 1" }), addIn.Lines());
                Assert.Equal("", addIn.Sql("select FullName from Item where Barcode = @v", Unknown));
                Assert.Equal("", addIn.Sql("select Type from Item where FullName = @v", "Orange Juice 1L"));
                Assert.Null(addIn.Text("//DataExtRet[DataExtValue='" + Unknown + "']"));
            }
        }

        [Fact]
        public void PropertiesChangeThePreferencesWhichOutlastARestart()
        {
            using (var addIn = new RunningAddIn())
            {
                Assert.True(addIn.FormLeft() > 100);
                addIn.Click("toolStrip1", 44, 12);
                addIn.Click("barcode");
                addIn.Host.Xdotool("key ctrl+a");
                addIn.Host.Xdotool("type UPC");
                addIn.Host.Xdotool("key shift+Tab Home");
                addIn.Click("Group similar items");
                addIn.Click("OK");
                Assert.True(addIn.Until(() => addIn.FormLeft() < 100));

                addIn.Restart();
                Assert.True(addIn.FormLeft() < 100);
                addIn.Scan(Milk);
                addIn.Scan(Milk);
                Assert.True(addIn.Until(() => addIn.Lines().Contains("Whole Milk 2L x 2")));
                addIn.Click("toolStrip1", 44, 12);
                Assert.True(addIn.Until(() => addIn.Host.HasWindow("UPC")));
            }
        }

        /// <summary>
        /// The add-in running on a transaction (invoice 1001 unless told) with the scanner picked, and a Midi database of the
        /// company's items as LordaVex's list update writes them, named in FensaVia.exe.config.
        /// </summary>
        sealed class RunningAddIn : IDisposable
        {
            public readonly LandeToHost Host = new LandeToHost();
            readonly string database = "items" + Guid.NewGuid().ToString("N");
            readonly string server = "Data Source=127.0.0.1," + (Environment.GetEnvironmentVariable("SQLSERVER_PORT") ?? "1433") + ";User Id=landeto;Password=landeto";
            readonly string config = Path.Combine(LandeToHost.Bin, "FensaVia.exe.config");
            readonly string savedConfig;
            readonly string type, number;
            Process addIn;

            public RunningAddIn(string type = "Invoice", string number = "1001")
            {
                this.type = type;
                this.number = number;
                Environment.SetEnvironmentVariable("INPUT_DEVICE_DIR", Path.Combine(Host.Dir, "input"));
                Scan("");
                MakeDatabase();
                savedConfig = File.ReadAllText(config);
                File.WriteAllText(config, savedConfig.Replace("</configuration>", "<appSettings><add key=\"DatabaseServer\" value=\"" + server.Substring(12, server.IndexOf(';') - 12) +
                    "\"/><add key=\"UserName\" value=\"landeto\"/><add key=\"Pwd\" value=\"landeto\"/><add key=\"DBName\" value=\"" + database + "\"/></appSettings></configuration>"));
                int messages;
                Host.Run("LandeTo.exe", "-silent -subscribe", out messages);
                Start();
                Assert.True(Until(() => Host.HasWindow("Scan a barcode with the scanner to use.")));
                Scan("1");
                Assert.True(Until(() => Host.HasWindow("Inserting to " + type + " Number: " + number + " ")));
            }

            void Start()
            {
                addIn = Host.Start("LandeTo.exe", "");
                Assert.True(Until(() => Host.HasWindow("Midi")));
                Assert.Equal(0, Play("menu \"Initialize Barcode Reader\" " + type + " " + number));
            }

            public void Restart()
            {
                addIn.Kill();
                addIn.WaitForExit();
                Start();
                Assert.True(Until(() => Host.HasWindow("Inserting to " + type + " Number: " + number + " ")));
            }

            public void Scan(string barcode)
            {
                string script = Path.Combine(LandeToHost.Bin, "..", "stubs", "ScannerDevice", "scanner-device");
                using (var p = Process.Start(new ProcessStartInfo("sh", "\"" + script + "\" event1 \"USB Barcode Scanner\" " + barcode) { UseShellExecute = false }))
                    p.WaitForExit();
            }

            public int Play(string args)
            {
                int messages;
                return Host.Run("QBPlay.exe", args, out messages);
            }

            /// <summary>Clicks the window with that text once it (and the one named by whenShown) is shown.</summary>
            public void Click(string window, string whenShown = null, int x = 5, int y = 5)
            {
                Assert.True(Until(() => Host.HasWindow(window) && (whenShown == null || Host.HasWindow(whenShown))), window);
                Host.Xdotool("search --onlyvisible --name \"^" + window + "$\" mousemove --window %1 " + x + " " + y + " click 1");
                Thread.Sleep(500);
            }

            public void Click(string window, int x, int y)
            {
                Click(window, null, x, y);
            }

            public int FormLeft()
            {
                string geometry = Host.Xdotool("search --onlyvisible --name ^toolStrip1$ getwindowgeometry %1");
                return int.Parse(geometry.Split(new[] { "Position: " }, StringSplitOptions.None)[1].Split(',')[0]);
            }

            public bool Until(Func<bool> condition)
            {
                for (int i = 0; i < 150 && !condition(); i++)
                    Thread.Sleep(200);
                return condition();
            }

            /// <summary>The transaction's lines as "item x quantity".</summary>
            public List<string> Lines()
            {
                try
                {
                    return Host.CompanyXml().SelectNodes("/*/" + type + "Ret[RefNumber='" + number + "']/" + type + "LineRet").Cast<XmlElement>()
                        .Select(l => l["ItemRef"]["FullName"].InnerText + " x " + l["Quantity"].InnerText).ToList();
                }
                catch (XmlException)
                {
                    return new List<string>();
                }
            }

            public string Text(string xpath)
            {
                XmlNode node = Host.CompanyXml().SelectSingleNode(xpath);
                return node == null ? null : node.InnerText;
            }

            public string Sql(string query, string value)
            {
                using (var cn = new SqlConnection(server + ";Initial Catalog=" + database))
                {
                    cn.Open();
                    var command = new SqlCommand(query, cn);
                    command.Parameters.AddWithValue("@v", value);
                    return Convert.ToString(command.ExecuteScalar());
                }
            }

            void MakeDatabase()
            {
                using (var cn = new SqlConnection(server))
                {
                    cn.Open();
                    new SqlCommand("CREATE DATABASE " + database, cn).ExecuteNonQuery();
                    cn.ChangeDatabase(database);
                    new SqlCommand(File.ReadAllText(Path.Combine(LandeToHost.Bin, "..", "002_ProcessBarcoding", "sql.txt")), cn).ExecuteNonQuery();
                    var company = new SqlCommand("Insert into CompanyFile(FileName) values (@FileName);SELECT CompanyID FROM CompanyFile WHERE (CompanyID = SCOPE_IDENTITY())", cn);
                    company.Parameters.AddWithValue("@FileName", Path.GetFileNameWithoutExtension(Host.Company));
                    object companyID = company.ExecuteScalar();
                    foreach (XmlElement item in Host.CompanyXml().SelectNodes("/*/*[starts-with(name(), 'Item') and ListID]"))
                    {
                        var insert = new SqlCommand("Insert into Item(QBListID,IsActive,Name,FullName,SalesDescription,SalesPrice,Type,Barcode,CompanyID)" +
                            "values(@QBListID,1,@Name,@FullName,@SalesDescription,@SalesPrice,@Type,@Barcode,@CompanyID)", cn);
                        insert.Parameters.AddWithValue("@QBListID", item["ListID"].InnerText);
                        insert.Parameters.AddWithValue("@Name", item["Name"].InnerText);
                        insert.Parameters.AddWithValue("@FullName", item["FullName"].InnerText);
                        insert.Parameters.AddWithValue("@SalesDescription", Value(item, "SalesDesc|SalesOrPurchase/Desc|ItemDesc") ?? "");
                        insert.Parameters.AddWithValue("@SalesPrice", Value(item, "SalesPrice|SalesOrPurchase/Price") ?? (object)DBNull.Value);
                        insert.Parameters.AddWithValue("@Type", ItemDAL.GetListEventMidiEquivalentString((ENListEventType)Enum.Parse(typeof(ENListEventType), "let" + item.Name.Replace("Ret", ""))));
                        insert.Parameters.AddWithValue("@Barcode", Value(item, "DataExtRet[DataExtName='barcode']/DataExtValue") ?? (object)DBNull.Value);
                        insert.Parameters.AddWithValue("@CompanyID", companyID);
                        insert.ExecuteNonQuery();
                    }
                }
            }

            static string Value(XmlElement item, string xpath)
            {
                XmlNode node = item.SelectSingleNode(xpath);
                return node == null ? null : node.InnerText;
            }

            public void Dispose()
            {
                if (savedConfig != null)
                    File.WriteAllText(config, savedConfig);
                Host.Dispose();
            }
        }
    }
}
