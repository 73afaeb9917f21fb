using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Xml;
using LandeTo.BarcodeReader;
using LandeTo.Library;
using LandeTo.QB_Data_Classes;
using Session_Framework;
using Xunit;
using ZenteTro;

namespace Tests
{
    /// <summary>
    /// The rules under a scan, through the transaction clients the menu makes: the price in a price-embedded
    /// barcode, grouping into the line merge of each transaction type, and a scan that adds nothing.
    /// </summary>
    public class LandeToBarcodeRuleTests
    {
        /// <summary>
        /// The TxnID of the one transaction of each type that these tests scan into.
        /// </summary>
        static readonly Dictionary<string, string> Txn = new Dictionary<string, string>
        {
            { "Invoice", "12A-1709301600" }, { "SalesReceipt", "12C-1709301600" }, { "SalesOrder", "12E-1709301600" }, { "Estimate", "130-1709301600" },
            { "PurchaseOrder", "133-1709301600" }, { "Bill", "135-1709301600" }, { "ItemReceipt", "137-1709301600" },
        };

        /// <summary>
        /// The quantity is the embedded price over the item's price: 8.40 / 4.20 = 2 and 4.50 /
        /// 10.00 = 0.45. A purchase order counts by purchase cost instead: 4.50 / 6.00 = 0.75.
        /// </summary>
        [Theory]
        [InlineData("Invoice", "212345008405", "Whole Milk 2L", 2, 8.40)]          // 12 digits: code 12345, 8.40 over the price 4.20
        [InlineData("Invoice", "2123450004505", "Cheddar Cheese", 0.45, 4.50)]     // 13 digits: code 2123450, 4.50 over 10.00
        [InlineData("PurchaseOrder", "2123450004505", "Cheddar Cheese", 0.75, 4.50)] // over the purchase cost, 6.00
        public void APriceEmbeddedBarcodeAddsTheQuantityItsPriceGives(string type, string barcode, string item, double quantity, double amount)
        {
            InCompany(host =>
            {
                // Scan returns the error text from EndProcessing, and "" means the scan was
                // accepted.
                Assert.Equal("", Scan(type, barcode));
                // [last()] picks the line the scan added, which goes at the end.
                XmlNode line = Transaction(host, type).SelectSingleNode("*[ItemRef][last()]");
                Assert.Equal(item, line.SelectSingleNode("ItemRef/FullName").InnerText);
                Assert.Equal(quantity, Number(line, "Quantity"));
                Assert.Equal(amount, Number(line, "Amount"));
            });
        }

        // With grouping on, a scan of an item already on the transaction raises the quantity of its first line;
        // a line without an item (a note) before it stays as it is.
        [Theory]
        [InlineData("Bill", "12345")]
        [InlineData("Estimate", "9300000000017")]
        [InlineData("Invoice", "9316626600182")]
        [InlineData("ItemReceipt", "9316626600182")]
        [InlineData("PurchaseOrder", "9316626600182")]
        [InlineData("SalesOrder", "9316626600182")]
        [InlineData("SalesReceipt", "12345")]
        public void WithGroupingAScanRaisesTheFirstLineOfItsItem(string type, string barcode)
        {
            InCompany(host =>
            {
                XmlDocument company = host.CompanyXml();
                XmlNode transaction = company.SelectSingleNode("/*/" + type + "Ret[TxnID='" + Txn[type] + "']"), first = transaction.SelectSingleNode("*[ItemRef]");
                XmlElement note = company.CreateElement(first.Name);
                note.InnerXml = "<TxnLineID>F00-1709301600</TxnLineID><Desc>Thank you</Desc>";
                // The note goes before the first item line, so grouping has to skip a line without
                // an ItemRef to find its match.
                transaction.InsertBefore(note, first);
                company.Save(host.Company);
                // Counted before the scan, since grouping must raise a quantity and not add a
                // line.
                int lines = transaction.SelectNodes("*[TxnLineID]").Count;

                // GroupSimilarItems lives on a shared instance. The finally turns it back off so
                // later tests do not scan with grouping on.
                UserPrefrences.CurrentInstance.GroupSimilarItems = true;
                try
                {
                    Assert.Equal("", Scan(type, barcode));
                }
                finally
                {
                    UserPrefrences.CurrentInstance.GroupSimilarItems = false;
                }
                XmlNode after = Transaction(host, type);
                Assert.Equal(lines, after.SelectNodes("*[TxnLineID]").Count);
                Assert.Equal("Thank you", after.SelectSingleNode("*[TxnLineID]/Desc").InnerText);
                // first was read before the scan, so it holds the old quantity.
                Assert.Equal(Number(first, "Quantity") + 1, Number(after.SelectSingleNode("*[ItemRef]"), "Quantity"));
            });
        }

        // With grouping on, a price barcode whose quantity cannot be worked out (the item has no price to count
        // it by) adds its price to the first line of its item and leaves that line's quantity as it is.
        [Theory]
        [InlineData("Bill")]
        [InlineData("Estimate")]
        [InlineData("Invoice")]
        [InlineData("ItemReceipt")]
        [InlineData("PurchaseOrder")]
        [InlineData("SalesOrder")]
        [InlineData("SalesReceipt")]
        public void WithGroupingAPriceBarcodeWithoutAQuantityKeepsTheLinesQuantity(string type)
        {
            InCompany(host =>
            {
                XmlDocument company = host.CompanyXml();
                XmlNode first = company.SelectSingleNode("/*/" + type + "Ret[TxnID='" + Txn[type] + "']/*[ItemRef]");
                string item = first.SelectSingleNode("ItemRef/FullName").InnerText;
                // A quantity of 4, so an unchanged quantity is told apart from one the scan
                // recalculated.
                first.SelectSingleNode("Quantity").InnerText = "4";
                // The item has no sales price in the database and no purchase cost in QuickBooks, and takes price barcodes.
                XmlNode cost = company.SelectSingleNode("/*/*[FullName='" + item + "']/PurchaseCost");
                cost.ParentNode.RemoveChild(cost);
                company.Save(host.Company);
                using (var cn = new SqlConnection(LandeTo.Appconfig.DatabaseConnectionString))
                {
                    cn.Open();
                    // 54321 is the code inside the scanned 254321008405. SalesPrice 0 leaves no
                    // price to count a quantity by.
                    var command = new SqlCommand("update Item set Barcode = '54321', SalesPrice = 0 where FullName = @FullName", cn);
                    command.Parameters.AddWithValue("@FullName", item);
                    command.ExecuteNonQuery();
                }

                UserPrefrences.CurrentInstance.GroupSimilarItems = true;
                try
                {
                    Assert.Equal("", Scan(type, "254321008405"));   // 8.40
                }
                finally
                {
                    UserPrefrences.CurrentInstance.GroupSimilarItems = false;
                }
                XmlNode line = Transaction(host, type).SelectSingleNode("*[ItemRef]");
                Assert.Equal(Number(first, "Quantity"), Number(line, "Quantity"));
                // Compared to 2 decimal places, since double addition of 8.40 may not be exact.
                Assert.Equal(Number(first, "Amount") + 8.40, Number(line, "Amount"), 2);
            });
        }

        // A scan onto a transaction holding an item group line adds its line and keeps the group line as it is.
        [Theory]
        [InlineData("Bill", "ItemGroupLineRet", "ItemLineRet")]
        [InlineData("Estimate", "EstimateLineGroupRet", "EstimateLineRet")]
        [InlineData("Invoice", "InvoiceLineGroupRet", "InvoiceLineRet")]
        [InlineData("ItemReceipt", "ItemGroupLineRet", "ItemLineRet")]
        [InlineData("PurchaseOrder", "PurchaseOrderLineGroupRet", "PurchaseOrderLineRet")]
        [InlineData("SalesOrder", "SalesOrderLineGroupRet", "SalesOrderLineRet")]
        [InlineData("SalesReceipt", "SalesReceiptLineGroupRet", "SalesReceiptLineRet")]
        public void AScanKeepsAnItemGroupLine(string type, string groupLine, string line)
        {
            InCompany(host =>
            {
                XmlDocument company = host.CompanyXml();
                XmlNode transaction = company.SelectSingleNode("/*/" + type + "Ret[TxnID='" + Txn[type] + "']");
                XmlElement group = company.CreateElement(groupLine);
                group.InnerXml = "<TxnLineID>F01-1709301600</TxnLineID><ItemGroupRef><ListID>80000027-1709301600</ListID><FullName>Breakfast Pack</FullName></ItemGroupRef>" +
                    "<Desc>Juice and milk</Desc><Quantity>1</Quantity><TotalAmount>3.50</TotalAmount><" + line + "><TxnLineID>F02-1709301600</TxnLineID>" +
                    "<ItemRef><ListID>8000001D-1709301600</ListID><FullName>Apple Juice 1L</FullName></ItemRef><Quantity>1</Quantity><Amount>3.50</Amount></" + line + ">";
                // The group line sits after the first item line, so the scan's new line has to
                // pass it.
                transaction.InsertAfter(group, transaction.SelectSingleNode("*[ItemRef]"));
                company.Save(host.Company);
                int lines = transaction.SelectNodes("*[TxnLineID]").Count;

                Assert.Equal("", Scan(type, "9316626600182"));
                XmlNode after = Transaction(host, type);
                Assert.Equal(lines + 1, after.SelectNodes("*[TxnLineID]").Count);
                // The group line, with its nested line, must come back byte for byte.
                Assert.Equal(group.OuterXml, after.SelectSingleNode(groupLine).OuterXml);
            });
        }

        // QuickBooks refuses a change made on a transaction that was changed meanwhile; the scan says so.
        [Fact]
        public void AChangeQuickBooksRefusesIsAnError()
        {
            InCompany(host =>
            {
                var client = new InvoiceBarcodeClient(Txn["Invoice"]);
                XmlDocument company = host.CompanyXml();
                // A new EditSequence in the file stands for a change made elsewhere since the
                // client read the invoice.
                company.SelectSingleNode("/*/InvoiceRet[TxnID='" + Txn["Invoice"] + "']/EditSequence").InnerText = "1709309999";
                company.Save(host.Company);
                string before = Transaction(host, "Invoice").OuterXml, error = null;
                client.EndProcessing += (sender, e) => error = e.ErrorMessage;
                client.BarcodeScanned(new BarcodeReaderEventArgs("9316626600182"));
                Assert.NotEqual("", error);
                Assert.Equal(before, Transaction(host, "Invoice").OuterXml);
            });
        }

        [Fact]
        public void ACompanyFileWithoutDataExtensionsHasNoMidiID()
        {
            InCompany(host => Assert.Equal("", Utility.GetQBMidiID()));
        }

        // The ID set is stored on the company, and a later one replaces it.
        [Fact]
        public void AMidiIDSetIsReadBack()
        {
            InCompany(host =>
            {
                Utility.SetQBMidiID("7");
                Utility.SetQBMidiID("8");
                Assert.Equal("8", Utility.GetQBMidiID());
            });
        }

        [Fact]
        public void TheSessionIsAvailableWhileQuickBooksAnswers()
        {
            InCompany(host => Assert.True(SessionManager.getInstance().isSessionAvailable()));
        }

        [Fact]
        public void AnEmptyScanIsIgnored()
        {
            InCompany(host =>
            {
                string before = Transaction(host, "Invoice").OuterXml;
                Assert.Equal("Barcode Ignored", Scan("Invoice", ""));
                Assert.Equal(before, Transaction(host, "Invoice").OuterXml);
            });
        }

        /// <summary>A scan handled by the client of the transaction's type; returns its error message.</summary>
        static string Scan(string type, string barcode)
        {
            var client = (QBTransactionBarcodeClientBase)Activator.CreateInstance(
                typeof(QBTransactionBarcodeClientBase).Assembly.GetType("LandeTo.QB_Data_Classes." + type + "BarcodeClient"), Txn[type]);
            string error = null;
            // If EndProcessing never fires, Scan returns null, which fails every assertion
            // expecting "".
            client.EndProcessing += (sender, e) => error = e.ErrorMessage;
            client.BarcodeScanned(new BarcodeReaderEventArgs(barcode));
            return error;
        }

        static XmlNode Transaction(LandeToHost host, string type)
        {
            // The company file is read anew on each call, so changes written by the scan are seen.
            return host.CompanyXml().SelectSingleNode("/*/" + type + "Ret[TxnID='" + Txn[type] + "']");
        }

        static double Number(XmlNode line, string name)
        {
            // InvariantCulture, so parsing "8.40" does not depend on the machine's decimal
            // separator.
            return double.Parse(line.SelectSingleNode(name).InnerText, CultureInfo.InvariantCulture);
        }

        static void InCompany(Action<LandeToHost> test)
        {
            using (var host = new LandeToHost())
            using (var database = new MidiDatabase())
            {
                // Set before anything connects to the company, and cleared in the finally so it
                // does not carry into other tests.
                Environment.SetEnvironmentVariable("QB_COMPANY_FILE", host.Company);
                try
                {
                    database.Create(host.Company);
                    Program.ConnectToMidi(host.Company);
                    test(host);
                }
                finally
                {
                    // Closed even when a test fails, so the next InCompany does not find the
                    // previous session still open.
                    SessionManager.getInstance().closeConnection();
                    Environment.SetEnvironmentVariable("QB_COMPANY_FILE", null);
                }
            }
        }
    }
}
