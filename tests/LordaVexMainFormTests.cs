using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Rewards;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main form's QuickBooks and database jobs behind the licence check, against the SQL
    /// Server and QuickBooks stand-ins, each started as the user starts it.
    /// </summary>
    public class LordaVexMainFormTests : IDisposable
    {
        // The note of the last list update, which the program keeps in its user data folder.
        static readonly string LastUpdated = Path.Combine(Application.LocalUserAppDataPath, "LastUpdated.txt");

        /// <summary>
        /// xUnit disposes each test's instance, so every test starts with no note of a last update.
        /// </summary>
        public void Dispose()
        {
            File.Delete(LastUpdated);
        }

        /// <summary>
        /// The note as an update at that time leaves it.
        /// </summary>
        static void Note(DateTime updated)
        {
            // The text is culture dependent. Under en-US, 9:00 on 1 January 2024 gives "9:00
            // AM,Monday, January 1, 2024".
            File.WriteAllText(LastUpdated, updated.ToShortTimeString() + "," + updated.ToLongDateString());
        }

        static string[] Rows(LordaVexWorld world, string sql, params object[] values)
        {
            DataTable table = new DataTable();
            SqlDataAdapter adapter = new SqlDataAdapter(sql, LordaVexUi.SqlServer(world.Database));
            LordaVexUi.Bind(adapter.SelectCommand, values);
            adapter.Fill(table);
            return table.Rows.Cast<DataRow>().Select(r => string.Join(";", r.ItemArray)).ToArray();
        }

        static string[] Grid(DataGridView grid, string column)
        {
            // Reads the bound DataTable rather than the grid rows, so the grid's DataSource must
            // be a DataTable.
            return ((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();
        }

        static List<string> Menu(LordaVexWorld world, string item)
        {
            return LordaVexUi.Drive(LordaVexUi.Get<ToolStripMenuItem>(world.Form, item).PerformClick);
        }

        static List<string> Click(LordaVexWorld world, string button)
        {
            return LordaVexUi.Drive(world.Control<Button>(button).PerformClick);
        }

        static List<string> Update(LordaVexWorld world)
        {
            // The update button lives on the QuickBooks panel, so the panel is opened first.
            Menu(world, "qbToolStripMenuItem");
            return Click(world, "btnUpdateQBLists");
        }

        /// <summary>
        /// A click on a grid row, which makes it the current and selected row.
        /// </summary>
        static void Pick(DataGridView grid, int row)
        {
            // The first visible cell is used because a hidden cell cannot be made current.
            grid.CurrentCell = grid.Rows[row].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
        }

        // Test data, as the program writes it.
        static void AddCustomers(LordaVexWorld world)
        {
            // Each call gives the columns and then the values of every row in turn. The inactive
            // "Old" type must not appear in the type list.
            world.Insert("customertype", "QBListID, Name, FullName, IsActive, CompanyID", "T1", "Rewards", "Rewards", 1, 1, "T2", "Retail", "Retail", 1, 1, "T3", "Old", "Old", 0, 1);
            world.Insert("Address", "Addr1, City, State, PostalCode, Country, CompanyID", "4 Oak Lane", "Springfield", "IL", "62702", "US", 1);
            world.Insert("customer", "QBListID, IsActive, Name, FullName, FirstName, LastName, AddressID, Phone, AccountNumber, Balance, CutomerType, DateModified, RCJoiningDate, RCRenewalDate, RCExpiryDate, CompanyID",
                "C1", 1, "Alice Brown", "Alice Brown", "Alice", "Brown", 1, "217-555-0111", "R-0001", 9.5, "Rewards", "03/01/2024", "01/01/2024", "01/01/2024", "01/01/2099", 1,
                "C2", 1, "Bobs Bakery", "Bobs Bakery", "Bob", "Baker", null, "217-555-0122", "W-0002", 0, "Retail", "05/01/2024", "01/01/2020", "01/01/2020", "01/01/2022", 1,
                "C3", 0, "Carol White", "Carol White", "Carol", "White", null, null, "R-0003", 0, "Rewards", "05/01/2024", null, null, null, 1);
            // Alice's points by date are 10, then +5, then −3, so her running totals are 10, 15
            // and 12.
            world.Insert("PointsRegister", "QBTxnID, Date, Type, QBRefNumber, PointsValue, CustomerRefListID, CompanyID",
                "L1", "02/01/2024", "Invoice", "1001", 10, "C1", 1,
                "L2", "02/03/2024", "SalesReceipt", "2001", -3, "C1", 1,
                "L3", "02/02/2024", "Invoice", "1002", 5, "C1", 1);
        }

        [Fact]
        public void ConnectRegistersAndShowsTheCompanyFileAndDisconnectClearsIt()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                // QuickBooks has another company file open now.
                string other = Path.Combine(world.Dir, "Other.qbxml");
                // A copy of the company file, opened under another name, must be registered as a
                // second company.
                File.Copy(world.Company, other);
                Environment.SetEnvironmentVariable("QB_COMPANY_FILE", other);
                Button connect = world.Control<Button>("btnConnect");
                TextBox file = world.Control<TextBox>("textBoxQBFileName");
                Menu(world, "qbToolStripMenuItem");
                Assert.Empty(Click(world, "btnConnect"));
                // The connect finishes after the click returns, so the button is watched until it
                // turns into Disconnect.
                Assert.True(world.Until(() => connect.Text == "Disconnect" && connect.Enabled));
                Assert.Equal(other, file.Text);
                Assert.Equal("7.0", CommonUtilities.GetInstance().SuportedVersion);
                Assert.Equal("US", CommonUtilities.GetInstance().CountryVersion);
                Assert.Equal("2", CommonUtilities.GetInstance().MidiQBFileID);
                // The first file keeps ID 1, and the newly connected one gets 2, matching
                // MidiQBFileID.
                Assert.Equal(new[] { "1;company", "2;Other" }, Rows(world, "SELECT CompanyID, FileName FROM CompanyFile ORDER BY CompanyID"));

                Assert.Equal(new[] { "QuickBooks company file disconnected successfully." }, Click(world, "btnConnect"));
                Assert.Equal("Connect", connect.Text);
                Assert.Equal("Not Connected to QuickBooks", file.Text);
                Assert.Equal("", CommonUtilities.GetInstance().QBFileName);
                // Once disconnected, the update refuses to run.
                Assert.Equal(new[] { "Please connect Quickbooks company file." }, Click(world, "btnUpdateQBLists"));
            }
        }

        [Fact]
        public void UpdateListsFindsTheBarcodeAfterAnotherCustomField()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                var company = world.CompanyXml();
                var barcode = company.SelectSingleNode("/*/ItemServiceRet[Name='Gift Wrapping']/DataExtRet");
                var colour = (System.Xml.XmlElement)barcode.CloneNode(true);
                colour["DataExtName"].InnerText = "Colour";
                colour["DataExtValue"].InnerText = "Red";
                // The colour field now comes first, so the barcode must be found by its name, not
                // its position.
                barcode.ParentNode.InsertBefore(colour, barcode);
                company.Save(world.Company);
                // Every test's update asks for changes from 9:00 on 1 January 2024 until now.
                Note(new DateTime(2024, 1, 1, 9, 0, 0));
                Assert.Equal(new[] { "Data saved successfully." }, Update(world));
                Assert.Equal(new[] { "9300000000024" }, Rows(world, "SELECT Barcode FROM Item WHERE Name = @v0", "Gift Wrapping"));
            }
        }

        [Fact]
        public void UpdateListsTakesTheSalesDetailsOfAnItemWithSeparateSalesAndPurchase()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                var company = world.CompanyXml();
                var item = company.SelectSingleNode("/*/ItemOtherChargeRet[Name='Delivery Fee']");
                var both = company.CreateElement("SalesAndPurchase");
                both.InnerXml = "<SalesDesc>Home delivery</SalesDesc><SalesPrice>5.00</SalesPrice><IncomeAccountRef><FullName>Sales</FullName></IncomeAccountRef>"
                    + "<PurchaseDesc>Courier</PurchaseDesc><PurchaseCost>3.00</PurchaseCost><ExpenseAccountRef><FullName>Cost of Goods Sold</FullName></ExpenseAccountRef>";
                // An item with both sides must store the sales description and price. The purchase
                // side is not stored.
                item.ReplaceChild(both, item["SalesOrPurchase"]);
                company.Save(world.Company);
                Note(new DateTime(2024, 1, 1, 9, 0, 0));
                Assert.Equal(new[] { "Data saved successfully." }, Update(world));
                Assert.Equal(new[] { "Home delivery;5" }, Rows(world, "SELECT SalesDescription, SalesPrice FROM Item WHERE Name = @v0", "Delivery Fee"));
            }
        }

        /// <summary>
        /// Updates the lists, makes Apple Juice a point item with no type, as the barcode reader
        /// stores an item it adds, adds the sale for Alice today and updates again.
        /// </summary>
        static List<string> UpdateWithASaleOfAPointItemWithoutAType(LordaVexWorld world, string kind)
        {
            Note(new DateTime(2024, 1, 1, 9, 0, 0));
            Update(world);
            // The empty Type matches how the barcode reader stores an item it adds, with a ratio
            // of 0.1.
            world.Sql("UPDATE Item SET Type = @v0, IsPoint = @v1, PointRatio = @v2 WHERE Name = @v3", "", 1, 0.1, "Apple Juice 1L");
            // Dated today, the sale falls after the note, so the second update picks it up.
            Interop.QBXMLRP2.QBEngine.Process("<?xml version=\"1.0\"?><?qbxml version=\"7.0\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\"><" + kind + "AddRq><" + kind + "Add><CustomerRef><FullName>Alice Brown</FullName></CustomerRef><TxnDate>"
                + DateTime.Today.ToString("yyyy-MM-dd") + "</TxnDate><" + kind + "LineAdd><ItemRef><FullName>Apple Juice 1L</FullName></ItemRef><Quantity>2</Quantity></" + kind + "LineAdd></" + kind + "Add></" + kind + "AddRq></QBXMLMsgsRq></QBXML>");
            return Update(world);
        }

        [Fact]
        public void AnInvoiceOfAPointItemWithoutATypeIsRecordedWithoutPoints()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                Assert.Equal(new[] { "Data saved successfully." }, UpdateWithASaleOfAPointItemWithoutAType(world, "Invoice"));
                // The line is still recorded, but with no value and no points.
                Assert.Equal(new[] { "Invoice;Apple Juice 1L;2;0;0" }, Rows(world, "SELECT Type, Name, ItemQuantity, TxnValue, PointsValue FROM PointsRegister"));
            }
        }

        [Fact]
        public void ASalesReceiptOfAPointItemWithoutATypeIsRecordedWithoutPoints()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                Assert.Equal(new[] { "Data saved successfully." }, UpdateWithASaleOfAPointItemWithoutAType(world, "SalesReceipt"));
                Assert.Equal(new[] { "SalesReceipt;Apple Juice 1L;2;0;0" }, Rows(world, "SELECT Type, Name, ItemQuantity, TxnValue, PointsValue FROM PointsRegister"));
            }
        }

        [Fact]
        public void UpdateListsWritesEachListWithMembershipDatesAndBarcodesAndTheNote()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                Note(new DateTime(2024, 1, 1, 9, 0, 0));
                Assert.Equal(new[] { "Data saved successfully." }, Update(world));
                string[] tables = { "customer", "Address", "customertype", "Item", "ClassList", "TermsList", "SalesRep", "PaymentMethodList", "PointsRegister", "ConnectionErroLog" };
                // One count per table, in the order of the names above. PointsRegister stays empty
                // because no item earns points yet, and the error log stays empty because nothing
                // failed.
                Assert.Equal(new[] { 3, 3, 3, 11, 2, 3, 1, 3, 0, 0 }, tables.Select(t => Convert.ToInt32(world.Sql("SELECT COUNT(*) FROM " + t))));
                // Alice gets her membership dates on the update: joining and renewal today, and
                // expiry two years later. Bob gets none.
                Assert.Equal(new[] { "Alice Brown;Rewards;4 Oak Lane;Springfield;;62702;" + DateTime.Today + ";" + DateTime.Today + ";" + DateTime.Today.AddYears(2), "Bobs Bakery;Wholesale;88 Market Street;Springfield;;62703;;;" },
                    Rows(world, "SELECT c.Name, c.CutomerType, a.Addr1, a.City, a.State, a.PostalCode, c.RCJoiningDate, c.RCRenewalDate, c.RCExpiryDate FROM customer c JOIN Address a ON a.AddressID = c.AddressID WHERE c.IsActive = @v0 ORDER BY c.Name", 1));
                Assert.Equal(new[] { "Apple Juice 1L;Inventory;3.5;9316626600182", "Gift Wrapping;Service;2.5;9300000000024", "Member Discount;Discount;0;" },
                    Rows(world, "SELECT Name, Type, SalesPrice, Barcode FROM Item WHERE Name IN (@v0, @v1, @v2) ORDER BY Name", "Apple Juice 1L", "Gift Wrapping", "Member Discount"));
                // The QuickBooks list ID is kept as given.
                Assert.Equal(new[] { "8000000E-1709301600;Net 30;True;1" }, Rows(world, "SELECT QBListID, Name, IsActive, CompanyID FROM TermsList WHERE Name = @v0", "Net 30"));
                string note = File.ReadAllText(LastUpdated);
                Assert.EndsWith(DateTime.Today.ToLongDateString(), note);
                // The label keeps trailing NUL characters, which are trimmed before comparing.
                Assert.Equal("Last Updated : " + note, world.Control<Label>("lbllastsync").Text.TrimEnd('\0'));
            }
        }

        [Fact]
        public void PointsAreEarnedWithinTheMembershipOnPointItemsButDiscountsAtTheirRatioTimesPriceAndQuantity()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                Note(new DateTime(2024, 1, 1, 9, 0, 0));
                Update(world);
                // Items earn points as the database says; the sample's transactions are older than
                // Alice's membership, which begins today, and Bob is no member.
                world.Sql("UPDATE Item SET IsPoint = @v0, PointRatio = @v1 WHERE Name IN (@v2, @v3); UPDATE Item SET IsPoint = @v4, PointRatio = @v5 WHERE Name = @v6",
                    1, 0.1, "Apple Juice 1L", "Member Discount", 0, 1, "Whole Milk 2L");
                // Yesterday's receipt falls before Alice's membership begins today and must earn
                // nothing.
                string today = DateTime.Today.ToString("yyyy-MM-dd"), yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
                Func<string, string, string, string, string> sale = (kind, customer, date, lines) =>
                    "<" + kind + "AddRq><" + kind + "Add><CustomerRef><FullName>" + customer + "</FullName></CustomerRef><TxnDate>" + date + "</TxnDate>" + lines + "</" + kind + "Add></" + kind + "AddRq>";
                Func<string, string, string, string> line = (kind, item, quantity) =>
                    "<" + kind + "LineAdd><ItemRef><FullName>" + item + "</FullName></ItemRef>" + quantity + "</" + kind + "LineAdd>";
                Interop.QBXMLRP2.QBEngine.Process("<?xml version=\"1.0\"?><?qbxml version=\"7.0\"?><QBXML><QBXMLMsgsRq onError=\"stopOnError\">"
                    + sale("Invoice", "Alice Brown", today, line("Invoice", "Apple Juice 1L", "<Quantity>2</Quantity>") + line("Invoice", "Whole Milk 2L", "<Quantity>1</Quantity>") + line("Invoice", "Member Discount", "<Amount>-1.00</Amount>"))
                    + sale("SalesReceipt", "Alice Brown", today, line("SalesReceipt", "Apple Juice 1L", "<Quantity>3</Quantity>"))
                    + sale("SalesReceipt", "Alice Brown", yesterday, line("SalesReceipt", "Apple Juice 1L", "<Quantity>5</Quantity>"))
                    + sale("Invoice", "Bob's Bakery", today, line("Invoice", "Apple Juice 1L", "<Quantity>4</Quantity>"))
                    + "</QBXMLMsgsRq></QBXML>");
                Assert.Equal(new[] { "Data saved successfully." }, Update(world));
                // Each value is price times quantity, and points are value times 0.1: 2 × 3.5 = 7
                // gives 0.7, and 3 × 3.5 = 10.5 gives 1.05. Whole Milk is no point item, and Bob
                // is no member.
                Assert.Equal(new[] { "Invoice;1002;8000001A-1709301600;Apple Juice 1L;2;7;0.7", "SalesReceipt;2002;8000001A-1709301600;Apple Juice 1L;3;10.5;1.05" },
                    Rows(world, "SELECT Type, QBRefNumber, CustomerRefListID, Name, ItemQuantity, TxnValue, PointsValue FROM PointsRegister ORDER BY Type"));
                // A second update finds the same lines again and keeps one row each.
                Update(world);
                // The same two rows, with none added twice.
                Assert.Equal(2, Convert.ToInt32(world.Sql("SELECT COUNT(*) FROM PointsRegister")));
            }
        }

        [Fact]
        public void ErrorStatusesOfTheUpdateAreLoggedForTheCompanyAndViewLogsShowsThem()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                // This error belongs to company 2, so it must not appear in company 1's log view.
                world.Insert("ConnectionErroLog", "ClientID, ErrorMessage, TimeOfError, CompanyID", "someone", "another company", "01-01-2024", 2);
                // The note is later than today, so every query from it asks for a range that ends before it begins.
                Note(DateTime.Today.AddDays(2));
                Assert.Equal(new[] { "Data saved successfully." }, Update(world));
                // Seven errors are logged for company 1, each with QuickBooks's message.
                Assert.Equal(7, Convert.ToInt32(world.Sql("SELECT COUNT(*) FROM ConnectionErroLog WHERE CompanyID = @v0 AND ErrorMessage = @v1", 1, "Invalid date range: From date is greater than To date.")));
                // The item list is still written although the transaction queries failed.
                Assert.Equal(11, Convert.ToInt32(world.Sql("SELECT COUNT(*) FROM Item")));
                Assert.Empty(Click(world, "btnViewlogs"));
                DataGridView logs = world.Control<DataGridView>("gvViewLoges");
                Assert.True(world.Control<Panel>("pnlViewLogs").Visible);
                Assert.Equal(Enumerable.Repeat("Invalid date range: From date is greater than To date.", 7), Grid(logs, "ErrorMessage"));
                // The time of an error is stored as the date alone.
                Assert.Equal(DateTime.Today, logs.Rows[0].Cells["colTimeOfError"].Value);
            }
        }

        [Fact]
        public void CustomersByTypeShowTheirDetailsAddressAndPointsHistory()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                AddCustomers(world);
                Assert.Empty(Menu(world, "custToolStripMenuItem"));
                ComboBox types = world.Control<ComboBox>("cbCustomerType");
                DataGridView customers = world.Control<DataGridView>("gvCustomerName");
                // "None" comes first, and the inactive "Old" type is left out.
                Assert.Equal(new object[] { "None", "Rewards", "Retail" }, types.Items.Cast<object>());
                // Carol is inactive and is not listed.
                Assert.Equal(new[] { "Alice Brown", "Bobs Bakery" }, Grid(customers, "Name"));
                // Alice's balance is her points total, 10 + 5 − 3 = 12. Bob has no points rows, so
                // his is empty.
                Assert.Equal(new[] { "12", "" }, Grid(customers, "ModifiedBalance"));
                Pick(customers, 1);
                Assert.Equal("Baker", world.Control<TextBox>("txtLastName").Text);

                Assert.Empty(LordaVexUi.Drive(() => types.SelectedItem = "Rewards"));
                Assert.Equal(new[] { "Alice Brown" }, Grid(customers, "Name"));
                // The city is shown in txtAddress3.
                Assert.Equal(new[] { "Alice Brown", "Brown", "Rewards", "R-0001", "9.5", "217-555-0111", "4 Oak Lane", "Springfield", "IL", "62702", "US" },
                    new[] { "txtName", "txtLastName", "txtCustomerType", "txtAccountno", "txtBalance", "txtPhone", "txtAddress", "txtAddress3", "txtState", "txtPostalCode", "txtCountry" }.Select(t => world.Control<TextBox>(t).Text));
                DataGridView points = world.Control<DataGridView>("gvPoints");
                Assert.Equal(new[] { "1001", "1002", "2001" }, Grid(points, "QBRefNumber"));
                // Running totals in QBRefNumber order: 10, 10 + 5 = 15, 15 − 3 = 12.
                Assert.Equal(new[] { "10", "15", "12" }, Grid(points, "ModifiedBalance"));

                // With Bob inactive, the Retail type has no customers left and says so.
                Assert.Equal(new[] { "There are no customers for this 'Retail' Type" }, LordaVexUi.Drive(() => { world.Sql("UPDATE customer SET IsActive = @v0 WHERE Name = @v1", 0, "Bobs Bakery"); types.SelectedItem = "Retail"; }));
            }
        }

        [Fact]
        public void EverySearchModeFindsItsCustomersThroughSearchAndRefresh()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                AddCustomers(world);
                Menu(world, "custToolStripMenuItem");
                ComboBox mode = world.Control<ComboBox>("cbSerchleast"), types = world.Control<ComboBox>("cbCustomerType");
                TextBox text = world.Control<TextBox>("txtSearch");
                DateTimePicker date = world.Control<DateTimePicker>("dtSerch");
                DataGridView customers = world.Control<DataGridView>("gvCustomerName");
                var searches = new[]
                {
                    Tuple.Create("First name", "Al", "Alice Brown"),
                    Tuple.Create("Last name", "Bak", "Bobs Bakery"),
                    Tuple.Create("FullName", "Bob", "Bobs Bakery"),
                    Tuple.Create("Name", "Alice", "Alice Brown"),
                    Tuple.Create("Rewards program number", "W-", "Bobs Bakery"),
                    Tuple.Create("Date of Expiry", "01/01/2099", "Alice Brown"),
                    Tuple.Create("Active Rewards", "", "Alice Brown"),
                    Tuple.Create("Modified from", "04/01/2024", "Bobs Bakery"),
                    Tuple.Create("Outstanding Balance", "12", "Alice Brown"),
                    Tuple.Create("None", "x", "Alice Brown,Bobs Bakery"),
                };
                foreach (var search in searches)
                    foreach (string button in new[] { "btnSearch", "btnRefresh" })
                    {
                        // Cleared so that a search which loads nothing cannot pass on the previous
                        // results.
                        customers.DataSource = null;
                        LordaVexUi.Drive(() => mode.SelectedItem = search.Item1);
                        // Date modes show the date picker. The other modes show the text box.
                        if (date.Visible)
                            date.Value = DateTime.Parse(search.Item2, System.Globalization.CultureInfo.InvariantCulture);
                        else
                            text.Text = search.Item2;
                        // Search and Refresh must give the same result for every mode.
                        Assert.Empty(Click(world, button));
                        Assert.Equal(search.Item3, string.Join(",", Grid(customers, "Name")));
                    }
                // The customer type narrows every mode; a balance must be a number.
                types.SelectedItem = "Retail";
                LordaVexUi.Drive(() => mode.SelectedItem = "First name");
                // An empty first name with the Retail type finds only Bob.
                text.Text = "";
                Assert.Empty(Click(world, "btnRefresh"));
                Assert.Equal(new[] { "Bobs Bakery" }, Grid(customers, "Name"));
                LordaVexUi.Drive(() => mode.SelectedItem = "Outstanding Balance");
                text.Text = "ten";
                Assert.Equal(new[] { "Outstanding Balance should be valid number." }, Click(world, "btnSearch"));
            }
        }

        [Fact]
        public void TheHandheldFlagIsSetForOneCustomerAndForAllFound()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                AddCustomers(world);
                Menu(world, "custToolStripMenuItem");
                DataGridView customers = world.Control<DataGridView>("gvCustomerName");
                // Row 1 is Bob, so only C2 is flagged.
                Pick(customers, 1);
                CheckBox handheld = world.Control<CheckBox>("chkIsHandeled");
                Assert.Equal(new[] { "Data updates successfully." }, LordaVexUi.Drive(() => LordaVexUi.Call(handheld, "OnClick", EventArgs.Empty)));
                // Customers never flagged keep a null, shown as an empty field.
                Assert.Equal(new[] { "C1;", "C2;True", "C3;" }, Rows(world, "SELECT QBListID, IsHandheld FROM customer ORDER BY QBListID"));

                LordaVexUi.Drive(() => world.Control<ComboBox>("cbSerchleast").SelectedItem = "Last name");
                world.Control<TextBox>("txtSearch").Text = "B";
                Click(world, "btnSearch");
                CheckBox all = world.Control<CheckBox>("chkAllFoundOnHandheld");
                Assert.True(all.Visible);
                // The last-name search "B" found Alice and Bob. Carol is inactive, was not found
                // and stays unflagged.
                all.Checked = true;
                Assert.Equal(new[] { "C1;True", "C2;True", "C3;" }, Rows(world, "SELECT QBListID, IsHandheld FROM customer ORDER BY QBListID"));
                Assert.Equal(new[] { "True", "True" }, Grid(customers, "IsHandheld"));
                all.Checked = false;
                // Unchecking writes False, not null, for every customer found.
                Assert.Equal(new[] { "C1;False", "C2;False", "C3;" }, Rows(world, "SELECT QBListID, IsHandheld FROM customer ORDER BY QBListID"));
            }
        }

        [Fact]
        public void ItemsListTheActiveItemsAndShowTheirDetails()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                world.Insert("Item", "QBListID, IsActive, Name, FullName, SalesDescription, SalesPrice, Type, Barcode, CompanyID",
                    "I1", 1, "Apple Juice 1L", "Apple Juice 1L", "Apple juice", 3.5, "Inventory", "9316626600182", 1,
                    "I2", 1, "Gift Wrapping", "Gift Wrapping", "Wrapping", 2.5, "Service", null, 1,
                    "I3", 0, "Old Soap", "Old Soap", "Soap", 1, "Inventory", null, 1);
                Assert.Empty(Menu(world, "itemToolStripMenuItem"));
                DataGridView items = world.Control<DataGridView>("dgvitem");
                // The inactive Old Soap is not listed at first.
                Assert.Equal(new[] { "Apple Juice 1L", "Gift Wrapping" }, Grid(items, "Name"));


                Pick(items, 0);
                // Column 3 of row 0 is double-clicked, which opens Apple Juice's details.
                LordaVexUi.Call(items, "OnCellDoubleClick", new DataGridViewCellEventArgs(3, 0));
                Assert.True(world.Control<Panel>("pnlItemDetails").Visible);
                Assert.Equal(new[] { "Apple Juice 1L", "Apple juice", "3.5", "Inventory", "9316626600182" },
                    new[] { "txtItemName", "txtDiscription", "txtRate", "textBoxItemType", "textBoxBarcode" }.Select(t => world.Control<TextBox>(t).Text));
                Assert.False(world.Control<CheckBox>("chkItemIsInactive").Checked);
                world.Control<CheckBox>("chkSubmit").Checked = true;
                // Submitting offers three choices.
                Assert.Equal(3, world.Control<ComboBox>("cbSubmitOF").Items.Count);
                Assert.Empty(Click(world, "btnOk"));
                Assert.True(world.Control<Panel>("pnlItem").Visible);
                // After OK the list shows inactive items too.
                Assert.Equal(new[] { "Apple Juice 1L", "Gift Wrapping", "Old Soap" }, Grid(items, "Name"));

                Pick(items, 2);
                LordaVexUi.Call(items, "OnCellDoubleClick", new DataGridViewCellEventArgs(3, 2));
                Assert.True(world.Control<CheckBox>("chkItemIsInactive").Checked);
                Assert.Empty(Click(world, "btnCancel"));
                // Cancel leaves the list as it was.
                Assert.Equal(3, items.Rows.Count);
            }
        }

        [Fact]
        public void AboutShowsTheVersionTheLicenceIsRefusedAndTheLinksOpenTheirPages()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                Assert.Empty(Menu(world, "aboutLordaVexToolStripMenuItem"));
                Assert.True(world.Control<Panel>("panelAbout").Visible);
                Assert.Equal("LordaVex 2.0 2.0.0", world.Control<Label>("labelProductNameValue").Text + " " + world.Control<Label>("labelBuildNumbervalue").Text);
                Assert.Equal(new[] { "LordaVex Version 2.0" }, Menu(world, "aboutRewardsToolStripMenuItem"));
                Assert.Equal(new[] { "Application not activated." }, Click(world, "buttonLicenseInfo"));

                // The pages open in the Windows shell, explorer: its stand-in, on the PATH, keeps them in EXPLORER_LOG.
                string opened = Path.Combine(world.Dir, "opened");
                string path = Environment.GetEnvironmentVariable("PATH");
                // The directory goes first, with ':' as the separator, so its explorer is found
                // before any other.
                Environment.SetEnvironmentVariable("PATH", Path.Combine(LandeToHost.Bin, "..", "stubs", "Explorer") + ":" + path);
                Environment.SetEnvironmentVariable("EXPLORER_LOG", opened);
                try
                {
                    string[] links = { "linkLabelBuy", "linkLabelSupport", "linkLabelZed", "linkLblQBConnect", "linLblInstallScanner", "linklblHandheld" };
                    foreach (string name in links)
                    {
                        LinkLabel link = world.Control<LinkLabel>(name);
                        LordaVexUi.Call(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0]));
                        // Each click must add exactly one line, so the log's order is the links'
                        // order.
                        Assert.True(world.Until(() => File.Exists(opened) && File.ReadAllLines(opened).Length == Array.IndexOf(links, name) + 1));
                    }
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                    // A null value removes the variable.
                    Environment.SetEnvironmentVariable("EXPLORER_LOG", null);
                }
                // The common site prefix is cut off so that only the page paths are compared.
                Assert.Equal(new[] { "products/QuickBooks-mobile.aspx", "support/Main/Default.aspx", "company.aspx", "support/KB/a131/how-to-connect-midi-to-quickbooks.aspx", "support/KB/a132/how-to-install-the-midi-barcode-scanner-applet.aspx", "support/KB/a133/how-to-sync-handheld-with-midi.aspx" },
                    File.ReadAllLines(opened).Select(u => u.Replace("http://www.vendor-site.example/", "")));
            }
        }

        [Fact]
        public void ExitEndsTheQuickBooksSession()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                // The ticket is read before Exit ends the session.
                string ticket = CommonUtilities.GetInstance().QBSessionTicket;
                Assert.NotNull(CommonUtilities.GetInstance().QBRequestProcessor.GetCurrentCompanyFileName(ticket));
                Menu(world, "exitToolExit");
                // The program's message loop ends on the quit that Exit posts; here the test's own takes it.
                Application.DoEvents();
                Assert.True(world.Form.IsDisposed);
                // After Exit the session is gone, so using its ticket throws.
                Assert.Throws<System.Runtime.InteropServices.COMException>(() => CommonUtilities.GetInstance().QBRequestProcessor.GetCurrentCompanyFileName(ticket));
            }
        }

        [Fact]
        public void UpdateListsKeepsTheTimeOfDayOfAnItemsDates()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                Note(new DateTime(2024, 1, 1, 9, 0, 0));
                Update(world);
                // Parsing with an offset gives local time, so this is that instant in the
                // machine's zone, with its time of day kept.
                Assert.Equal(DateTime.Parse("2024-03-01T09:00:00-05:00", System.Globalization.CultureInfo.InvariantCulture),
                    world.Sql("SELECT DateModified FROM Item WHERE Name = @v0", "Apple Juice 1L"));
            }
        }

        [Fact]
        public void TheCustomerPanelOpensAgainAndAgainOnAPoolOfThreeConnections()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                AddCustomers(world);
                // The panel holds one connection while its type list, selected, loads the grid on a
                // second, and the grid's first row, selected, its details on a third.
                world.Pool(3);
                // Each opening must give back its three connections, or the second opening would
                // wait on the pool.
                for (int i = 0; i < 3; i++)
                    Assert.Empty(Menu(world, "custToolStripMenuItem"));
                Assert.Equal(new[] { "Alice Brown", "Bobs Bakery" }, Grid(world.Control<DataGridView>("gvCustomerName"), "Name"));
            }
        }

        [Fact]
        public void TheHandheldFlagIsSetAgainAndAgainOnAPoolOfOneConnection()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                AddCustomers(world);
                Menu(world, "custToolStripMenuItem");
                Pick(world.Control<DataGridView>("gvCustomerName"), 1);
                CheckBox handheld = world.Control<CheckBox>("chkIsHandeled");
                // With one connection, each click must return it before the next click can run.
                world.Pool(1);
                for (int i = 0; i < 3; i++)
                    Assert.Equal(new[] { "Data updates successfully." }, LordaVexUi.Drive(() => LordaVexUi.Call(handheld, "OnClick", EventArgs.Empty)));
                // Three clicks toggle the flag to True, then False, then True again, so C2 ends
                // flagged.
                Assert.Equal(new[] { "C1;", "C2;True", "C3;" }, Rows(world, "SELECT QBListID, IsHandheld FROM customer ORDER BY QBListID"));
            }
        }
    }
}
