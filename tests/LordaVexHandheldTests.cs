using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main form's handheld jobs behind the licence check, against the SQL Server, QuickBooks
    /// and device stand-ins.
    /// </summary>
    public class LordaVexHandheldTests
    {
        [Fact]
        public void HandheldPanelConnectsTheDeviceAndTheStatusFollowsIt()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                // The device was docked before the form was built.
                Label status = world.Control<Label>("lblStatus");
                // The status follows the device by polling, so the test waits on it.
                Assert.True(world.Until(() => status.Text == "Connected" && world.Rapi.Connected));
                world.OpenHandheldPanel();
                Assert.True(world.Control<Panel>("pnlSyncHandle").Visible);
                // Removing the device folder undocks the device here, and creating it again docks
                // it.
                Directory.Delete(world.Device);
                Assert.True(world.Until(() => status.Text == "Disconnected"));
                Assert.False(world.Rapi.Connected);
                // A sync with no device sets the status at once, so no wait is needed.
                world.Control<Button>("btnSyncDevice").PerformClick();
                Assert.Equal("Not Connected", status.Text);
                Directory.CreateDirectory(world.Device);
                Assert.True(world.Until(() => status.Text == "Connected" && world.Rapi.Connected));
            }
        }

        [Fact]
        public void CopyToDeviceWritesTheHandheldListsAndTheOrdersWithTheSummary()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                world.Insert("Address", "Addr1, City, CompanyID", "1 Main St", "Springfield", 1);
                // Bob has IsHandheld 0 and stays off the device, as does Whole Milk 2L.
                world.Insert("customer", "QBListID, IsActive, Name, FullName, AddressID, IsHandheld, CompanyID",
                    "8000001A-1709301600", 1, "Alice Brown", "Alice Brown", 1, 1, 1,
                    "8000001B-1709301600", 1, "Bob's Bakery", "Bob's Bakery", 1, 0, 1);
                // Alice's points are 50 and -20, which gives the ClubBalance of 30 checked below.
                world.Insert("PointsRegister", "QBTxnID, PointsValue, CustomerRefListID, CompanyID", "1", 50, "8000001A-1709301600", 1, "2", -20, "8000001A-1709301600", 1);
                world.Insert("Item", "QBListID, IsActive, Name, FullName, IsHandheld, CompanyID",
                    "8000001D-1709301600", 1, "Apple Juice 1L", "Apple Juice 1L", 1, 1,
                    "8000001E-1709301600", 1, "Whole Milk 2L", "Whole Milk 2L", 0, 1);
                world.Insert("TermsList", "QBListID, Name, IsActive, CompanyID", "8000000E-1709301600", "Net 30", 1, 1);
                world.Insert("PaymentMethodList", "QBListID, Name, IsActive, CompanyID", "80000013-1709301600", "Cash", 1, 1);
                world.OpenHandheldPanel();
                world.Control<CheckBox>("chkPurchaseOrder").Checked = true;
                world.Control<CheckBox>("chkSalesOrder").Checked = true;
                string[] summary = null;
                LordaVexWorld.Run(world.Control<Button>("btnCopytoDevice").PerformClick, shown =>
                {
                    summary = new[] { "labelCustomerValue", "labelItemValue", "labelPOValue", "labelSOValue" }.Select(l => LordaVexUi.Get<Label>((Rewards.CopyToDeviceSummary)shown, l).Text).ToArray();
                    shown.Close();
                });
                // One handheld customer, one handheld item, one purchase order and one sales
                // order.
                Assert.Equal(new[] { "1", "1", "1", "1" }, summary);
                DataSet lists = world.OnDevice("Rewards.xml");
                Assert.Equal("RewardDeskTopDB", lists.DataSetName);
                Assert.Equal("Alice Brown", lists.Tables["CustomerAdd"].Rows.Cast<DataRow>().Single()["Name"]);
                Assert.Equal("30", lists.Tables["CustomerAdd"].Rows[0]["ClubBalance"]);
                Assert.Equal("Apple Juice 1L", lists.Tables["Item"].Rows.Cast<DataRow>().Single()["Name"]);
                Assert.Equal("Net 30", lists.Tables["TermsList"].Rows[0]["Name"]);
                Assert.Equal("Cash", lists.Tables["PaymentMethodList"].Rows[0]["Name"]);
                Assert.Equal("133-1709301600", world.OnDevice("PurchaseOrder.xml").Tables["QBPuchaseOrder"].Rows[0]["QBTxnID"]);
                Assert.Equal("12E-1709301600", world.OnDevice("SalesOrder.xml").Tables["QBSalesOrder"].Rows[0]["QBTxnID"]);
                // The purchase order box is cleared once its orders have been copied.
                Assert.False(world.Control<CheckBox>("chkPurchaseOrder").Checked);
            }
        }

        const string Alice = "8000001A-1709301600", Juice = "8000001D-1709301600";

        [Fact]
        public void CopyFromDeviceSendsEachFileToQuickBooksWithTheSummary()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                world.Insert("Address", "Addr1, CompanyID", "1 Main St", 1);
                world.Insert("customer", "QBListID, IsActive, Name, FullName, AddressID, IsHandheld, CompanyID", Alice, 1, "Alice Brown", "Alice Brown", 1, 1, 1);
                world.Insert("customertype", "QBListID, Name, FullName, IsActive, CompanyID", "8000000A-1709301600", "Retail", "Retail", 1, 1);
                world.Insert("TermsList", "QBListID, Name, IsActive, CompanyID", "8000000E-1709301600", "Net 30", 1, 1);
                world.Insert("PaymentMethodList", "QBListID, Name, IsActive, CompanyID", "80000013-1709301600", "Cash", 1, 1);
                string sale = "<QbItemRef>" + Juice + "</QbItemRef><ItemFullName>Apple Juice 1L</ItemFullName><QbCustRefListID>" + Alice + "</QbCustRefListID><QbCustRefFullName>Alice Brown</QbCustRefFullName><TxnDate>2024-03-05</TxnDate>";
                // Two rows with SalesRecieptID 1 make one receipt of two lines, which the summary
                // counts once.
                world.Place("RewardsPDA_SRTable.xml",
                    "<SalesRecieptID>1</SalesRecieptID>" + sale + "<Quantity>2</Quantity><PaymentMethodRef>80000013-1709301600</PaymentMethodRef>",
                    "<SalesRecieptID>1</SalesRecieptID>" + sale + "<Quantity>1</Quantity><PaymentMethodRef>80000013-1709301600</PaymentMethodRef>");
                // Invoice 7 for 7.00 is paid by the payment's AppliedToID 7 and Amount 7, leaving
                // a balance of 0.00.
                world.Place("RewardsPDA_INVTable.xml", "<SalesRecieptID>7</SalesRecieptID>" + sale + "<Quantity>2</Quantity><Amount>7.00</Amount>");
                world.Place("RewardsPDA_CustomerDetails.xml", "<QBListID>" + Alice + "</QBListID><RCJoiningDate>2024-03-01</RCJoiningDate><RCExpiryDate>2026-03-01</RCExpiryDate><customertype>Retail</customertype><TermsID>1</TermsID><Name>Alice Brown</Name><IsActive>true</IsActive><AddressID>1</AddressID>");
                world.Place("RewardsPDA_PaymentDetails.xml", "<IsAutoApply>false</IsAutoApply><Memo>At the door</Memo><AppliedToID>7</AppliedToID><QbCustRefID>" + Alice + "</QbCustRefID><PaymentMethodRef>80000013-1709301600</PaymentMethodRef><Amount>7</Amount><TxnDate>2024-03-06</TxnDate>");
                world.Place("RewardsPDA_ItemReceipt.xml", "<QBListID>80000016-1709301600</QBListID><QBTxnID>133-1709301600</QBTxnID><ItemID>Apple Juice 1L</ItemID><QBTxnLineID>131-1709301600</QBTxnLineID><ReceivedQty>24</ReceivedQty><Desc>Apple Juice 1L</Desc>");
                world.Place("RewardsPDA_ItemInvoice.xml", "<QBListID>" + Alice + "</QBListID><QBTxnID>12E-1709301600</QBTxnID><ItemID>Apple Juice 1L</ItemID><QBTxnLineID>12D-1709301600</QBTxnLineID><Qty_Despatched>6</Qty_Despatched><Desc>Apple Juice 1L</Desc>");
                // Cheddar Cheese's count of 40 becomes its quantity on hand.
                world.Place("RewardsPDA_StockTake.xml", "<Memo>March count</Memo><ItemRefFullName>Cheddar Cheese</ItemRefFullName><PhysicalCount>40</PhysicalCount>");
                world.OpenHandheldPanel();
                string[] summary;
                var boxes = CopyFromDevice(world, out summary);
                Assert.Empty(boxes);
                Assert.Equal(new[] { "1", "1", "1", "1", "1", "1", "1" }, summary);
                // Every file sent without a failure is removed from the device.
                Assert.Empty(Directory.GetFiles(world.Device));
                var company = world.CompanyXml();
                Assert.Equal(2, company.SelectNodes("/*/SalesReceiptRet[TxnDate='2024-03-05']/SalesReceiptLineRet").Count);
                // TransList maps the device's id 7 to the invoice's QuickBooks TxnID.
                string invoice = (string)world.Sql("SELECT TxnID FROM TransList WHERE SalesOrInvoiceID = @v0", "7");
                Assert.Equal("0.00", company.SelectSingleNode("/*/InvoiceRet[TxnID='" + invoice + "']/BalanceRemaining").InnerText);
                Assert.Equal("Retail", company.SelectSingleNode("/*/CustomerRet[ListID='" + Alice + "']/CustomerTypeRef/FullName").InnerText);
                Assert.Equal("Net 30", company.SelectSingleNode("/*/CustomerRet[ListID='" + Alice + "']/TermsRef/FullName").InnerText);
                // The customer type and the joining date from the details file are written back to
                // the customer row.
                Assert.Equal("Retail", world.Sql("SELECT CutomerType FROM customer WHERE TermsID = @v0 AND RCJoiningDate = @v1", 1, new DateTime(2024, 3, 1)));
                Assert.Equal("24", company.SelectSingleNode("/*/PurchaseOrderRet/PurchaseOrderLineRet[TxnLineID='131-1709301600']/ReceivedQuantity").InnerText);
                Assert.Equal("6", company.SelectSingleNode("/*/SalesOrderRet/SalesOrderLineRet/Invoiced").InnerText);
                Assert.Equal("40", company.SelectSingleNode("/*/ItemInventoryRet[Name='Cheddar Cheese']/QuantityOnHand").InnerText);
                // What the exports sent: the payment applied to the invoice recorded in TransList,
                // order lines linked without their item, the stock take on the chosen account.
                var payment = world.Sent("ReceivePaymentQBRequest.xml");
                Assert.Equal(invoice, payment.SelectSingleNode("//AppliedToTxnAdd/TxnID").InnerText);
                Assert.Equal("7.00", payment.SelectSingleNode("//TotalAmount").InnerText);
                Assert.Equal("Accounts Receivable", payment.SelectSingleNode("//ARAccountRef/FullName").InnerText);
                foreach (string request in new[] { "QBItemReceiptRequest.xml", "QBItemInvoiceRequest.xml" })
                    Assert.Null(world.Sent(request).SelectSingleNode("//ItemLineAdd/ItemRef|//InvoiceLineAdd/ItemRef"));
                Assert.Equal("Inventory Adjustments", world.Sent("QBInventoryAdjustmentRequest.xml").SelectSingleNode("//AccountRef/FullName").InnerText);
            }
        }

        [Fact]
        public void ASaleAndAnInvoiceThatCannotBeReadAreWarnedAndStayOnTheDevice()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                // The second sale and the second invoice carry a date written day first.
                string sale = "<QbItemRef>" + Juice + "</QbItemRef><ItemFullName>Apple Juice 1L</ItemFullName><Quantity>1</Quantity><Amount>3.50</Amount><QbCustRefListID>" + Alice + "</QbCustRefListID><QbCustRefFullName>Alice Brown</QbCustRefFullName><PaymentMethodRef>80000013-1709301600</PaymentMethodRef>";
                world.Place("RewardsPDA_SRTable.xml", "<SalesRecieptID>1</SalesRecieptID>" + sale + "<TxnDate>2024-03-05</TxnDate>", "<SalesRecieptID>2</SalesRecieptID>" + sale + "<TxnDate>31/03/2024</TxnDate>");
                world.Place("RewardsPDA_INVTable.xml", "<SalesRecieptID>7</SalesRecieptID>" + sale + "<TxnDate>2024-03-05</TxnDate>", "<SalesRecieptID>8</SalesRecieptID>" + sale + "<TxnDate>31/03/2024</TxnDate>");
                world.OpenHandheldPanel();
                string[] summary;
                var boxes = CopyFromDevice(world, out summary);
                Assert.Contains("Sales Receipt could not added to QuickBooks.Please try again.Please check the error logs.", boxes);
                Assert.Contains("Invoices could not be added to QuickBooks.Please try again.Please check the error logs.", boxes);
                // Only the readable first sale and the readable first invoice are counted.
                Assert.Equal(new[] { "1", "1" }, summary.Take(2));
                // One log row for each record that could not be read.
                Assert.Equal(2, Convert.ToInt32(world.Sql("SELECT COUNT(*) FROM ConnectionErroLog")));
                // Both files stay whole; GetFiles returns no set order, so the names are sorted
                // before comparing.
                Assert.Equal(new[] { "RewardsPDA_INVTable.xml", "RewardsPDA_SRTable.xml" }, Directory.GetFiles(world.Device).Select(Path.GetFileName).OrderBy(f => f));
            }
        }

        [Fact]
        public void SalesAndInvoicesWhileQuickBooksHasNoCompanyFileAreWarnedAndStayOnTheDevice()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                string sale = "<QbItemRef>" + Juice + "</QbItemRef><ItemFullName>Apple Juice 1L</ItemFullName><Quantity>1</Quantity><Amount>3.50</Amount><QbCustRefListID>" + Alice + "</QbCustRefListID><QbCustRefFullName>Alice Brown</QbCustRefFullName><TxnDate>2024-03-05</TxnDate><PaymentMethodRef>80000013-1709301600</PaymentMethodRef>";
                world.Place("RewardsPDA_SRTable.xml", "<SalesRecieptID>1</SalesRecieptID>" + sale);
                world.Place("RewardsPDA_INVTable.xml", "<SalesRecieptID>7</SalesRecieptID>" + sale);
                world.OpenHandheldPanel();
                // QuickBooks' company file is closed after the program connected.
                File.Move(world.Company, world.Company + ".closed");
                string[] summary;
                var boxes = CopyFromDevice(world, out summary);
                Assert.Contains("Sales Receipt could not added to QuickBooks.Please try again.Please check the error logs.", boxes);
                Assert.Contains("Invoices could not be added to QuickBooks.Please try again.Please check the error logs.", boxes);
                // With no company file open, nothing is counted.
                Assert.Equal(new[] { "0", "0" }, summary.Take(2));
                Assert.Equal(new[] { "RewardsPDA_INVTable.xml", "RewardsPDA_SRTable.xml" }, Directory.GetFiles(world.Device).Select(Path.GetFileName).OrderBy(f => f));
            }
        }

        [Fact]
        public void ASaleAndAnInvoiceWithOnlyTheClassNameGoToQuickBooksInThatClass()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                string sale = "<QbItemRef>" + Juice + "</QbItemRef><ItemFullName>Apple Juice 1L</ItemFullName><Quantity>1</Quantity><Amount>3.50</Amount><QbCustRefListID>" + Alice + "</QbCustRefListID><QbCustRefFullName>Alice Brown</QbCustRefFullName><QbClassRefFullName>Store</QbClassRefFullName><TxnDate>2024-03-05</TxnDate><PaymentMethodRef>80000013-1709301600</PaymentMethodRef>";
                // Two receipts and one invoice, each carrying only the class's full name.
                world.Place("RewardsPDA_SRTable.xml", "<SalesRecieptID>1</SalesRecieptID>" + sale, "<SalesRecieptID>2</SalesRecieptID>" + sale);
                world.Place("RewardsPDA_INVTable.xml", "<SalesRecieptID>7</SalesRecieptID>" + sale);
                world.OpenHandheldPanel();
                string[] summary;
                var boxes = CopyFromDevice(world, out summary);
                Assert.Empty(boxes);
                Assert.Equal(new[] { "2", "1" }, summary.Take(2));
                var company = world.CompanyXml();
                Assert.Equal(new[] { "Store", "Store" }, company.SelectNodes("/*/SalesReceiptRet[TxnDate='2024-03-05']/ClassRef/FullName").Cast<System.Xml.XmlNode>().Select(n => n.InnerText));
                string invoice = (string)world.Sql("SELECT TxnID FROM TransList WHERE SalesOrInvoiceID = @v0", "7");
                Assert.Equal("Store", company.SelectSingleNode("/*/InvoiceRet[TxnID='" + invoice + "']/ClassRef/FullName").InnerText);
            }
        }

        [Fact]
        public void CopyToDeviceTellsWhyTheOrdersCouldNotBeFetched()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                world.OpenHandheldPanel();
                world.Control<CheckBox>("chkSalesOrder").Checked = true;
                // QuickBooks' company file is closed after the program connected.
                File.Move(world.Company, world.Company + ".closed");
                var boxes = LordaVexWorld.Run(world.Control<Button>("btnCopytoDevice").PerformClick, shown => shown.Close());
                // The only box shown gives QuickBooks' reason, and no sales order file is written.
                Assert.Contains("no company file is open", Assert.Single(boxes));
                Assert.False(File.Exists(Path.Combine(world.Device, "SalesOrder.xml")));
            }
        }

        /// <summary>
        /// Copy from device, naming the stock take's account when asked; returns the message
        /// boxes and the summary's seven counts.
        /// </summary>
        static System.Collections.Generic.List<string> CopyFromDevice(LordaVexWorld world, out string[] summary)
        {
            string[] counts = null;
            var boxes = LordaVexWorld.Run(world.Control<Button>("btnCopyFromDevice").PerformClick, dialog =>
            {
                // This dialog comes before the summary whenever a stock take is on the device;
                // returning leaves the counts to the summary.
                if (dialog is Rewards.InventoryAdjustmentAccount)
                {
                    LordaVexUi.Get<TextBox>(dialog, "textBoxAccount").Text = "Inventory Adjustments";
                    LordaVexUi.Get<Button>(dialog, "buttonOK").PerformClick();
                    return;
                }
                // The order is sales receipts, invoices, customer details, payments, item
                // receipts, item invoices, stock take, and the tests index by it.
                counts = new[] { "labelSalesReceiptValue", "labelInvoicesValue", "labelCustomerDetailsValue", "labelCustomerPaymentsValue", "labelItemReceiptValue", "labelItemInvoicesValue", "labelSAValue" }.Select(l => LordaVexUi.Get<Label>((Rewards.CopyFromDeviceSummary)dialog, l).Text).ToArray();
                dialog.Close();
            });
            // If no summary was shown, summary stays null.
            summary = counts;
            return boxes;
        }

        [Fact]
        public void RejectionsAreLoggedAndWarnedAndAnEmptyStockTakeEndsWithTheSummary()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                // Two lines of one sale, and of one invoice, for a customer QuickBooks doesn't know.
                string line = "<SalesRecieptID>3</SalesRecieptID><QbItemRef>" + Juice + "</QbItemRef><ItemFullName>Apple Juice 1L</ItemFullName><Quantity>1</Quantity><QbCustRefListID>80000099-1709301600</QbCustRefListID><QbCustRefFullName>Nobody</QbCustRefFullName><TxnDate>2024-03-05</TxnDate><PaymentMethodRef>80000013-1709301600</PaymentMethodRef>";
                // The same line twice is one sale of two lines, so it is refused once.
                world.Place("RewardsPDA_SRTable.xml", line, line);
                world.Place("RewardsPDA_INVTable.xml", line, line);
                world.Place("RewardsPDA_ItemReceipt.xml", "<QBListID>80000016-1709301600</QBListID><QBTxnID>999-1709301600</QBTxnID><ItemID>Apple Juice 1L</ItemID><QBTxnLineID>998-1709301600</QBTxnLineID><ReceivedQty>5</ReceivedQty><Desc>Apple Juice 1L</Desc>");
                // An empty stock take still lets the import finish with the summary.
                File.WriteAllText(Path.Combine(world.Device, "RewardsPDA_StockTake.xml"), "<NewDataSet />");
                world.OpenHandheldPanel();
                string[] summary;
                var boxes = CopyFromDevice(world, out summary);
                Assert.Contains("Sales Receipt could not added to QuickBooks.Please try again.Please check the error logs.", boxes);
                Assert.Contains("Invoices could not be added to QuickBooks.Please try again.Please check the error logs.", boxes);
                Assert.Contains("Item Reciept could not updated to QuickBooks.Please check the error logs.", boxes);
                Assert.Equal(new[] { "0", "0", "0", "0", "0", "0", "0" }, summary);
                // Three rows: the sale, the invoice, and the item receipt for the unknown order
                // 999-1709301600.
                Assert.Equal(3, Convert.ToInt32(world.Sql("SELECT COUNT(*) FROM ConnectionErroLog")));
                Assert.Contains("999-1709301600", (string)world.Sql("SELECT ErrorMessage FROM ConnectionErroLog WHERE ErrorMessage LIKE @v0", "%999-%"));
                // Records QuickBooks refused are only logged, and their files still leave the
                // device, unlike records that cannot be read.
                Assert.Empty(Directory.GetFiles(world.Device));
            }
        }

        [Fact]
        public void CopyToDeviceTakesTheOrdersOfThePeriodAndNeedsTheHandheld()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                // A minute ago keeps the time inside the last day; the sales order keeps its older
                // time and is left out.
                string today = DateTime.Now.AddMinutes(-1).ToString("yyyy-MM-ddTHH:mm:ss");
                // Replace must match the file's text exactly, indentation included; otherwise the
                // purchase order stays old and its count is 0.
                File.WriteAllText(world.Company, File.ReadAllText(world.Company).Replace("<TxnID>133-1709301600</TxnID>\n    <TimeCreated>2024-03-01T09:00:00-05:00</TimeCreated>\n    <TimeModified>2024-03-01T09:00:00-05:00</TimeModified>",
                    "<TxnID>133-1709301600</TxnID>\n    <TimeCreated>2024-03-01T09:00:00-05:00</TimeCreated>\n    <TimeModified>" + today + "</TimeModified>"));
                world.OpenHandheldPanel();
                world.Control<CheckBox>("chkPurchaseOrder").Checked = true;
                world.Control<CheckBox>("chkSalesOrder").Checked = true;
                world.Control<RadioButton>("rdoTranLastDay").Checked = true;
                string[] summary = null;
                LordaVexWorld.Run(world.Control<Button>("btnCopytoDevice").PerformClick, shown =>
                {
                    summary = new[] { "labelPOValue", "labelSOValue" }.Select(l => LordaVexUi.Get<Label>((Rewards.CopyToDeviceSummary)shown, l).Text).ToArray();
                    shown.Close();
                });
                Assert.Equal(new[] { "1", "0" }, summary);
                Assert.True(File.Exists(Path.Combine(world.Device, "PurchaseOrder.xml")));
                Assert.False(File.Exists(Path.Combine(world.Device, "SalesOrder.xml")));
                // The folder now holds PurchaseOrder.xml, and Directory.Delete without true throws
                // on a folder that is not empty.
                Directory.Delete(world.Device, true);
                Assert.Equal(new[] { "LordaVex could not detect a handheld. Please connect the handheld." },
                    LordaVexWorld.Run(world.Control<Button>("btnCopytoDevice").PerformClick, shown => shown.Close()));
            }
        }

        [Fact]
        public void AFileWithoutAColumnStaysOnTheDeviceAndQbXml61InvoicesTheItemsWithoutTheOrderLink()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                Rewards.CommonUtilities.GetInstance().SuportedVersion = "6.1";
                // Without ReceivedQty this file cannot be read, so it stays on the device.
                world.Place("RewardsPDA_ItemReceipt.xml", "<QBListID>80000016-1709301600</QBListID><QBTxnID>133-1709301600</QBTxnID><ItemID>Apple Juice 1L</ItemID><QBTxnLineID>131-1709301600</QBTxnLineID><Desc>Apple Juice 1L</Desc>");
                world.Place("RewardsPDA_ItemInvoice.xml", "<QBListID>" + Alice + "</QBListID><QBTxnID>12E-1709301600</QBTxnID><ItemID>Apple Juice 1L</ItemID><QBTxnLineID>12D-1709301600</QBTxnLineID><Qty_Despatched>4</Qty_Despatched><Desc>Apple Juice 1L</Desc>");
                world.OpenHandheldPanel();
                string[] summary;
                CopyFromDevice(world, out summary);
                // Skip(4).Take(2) picks the item receipt and item invoice counts.
                Assert.Equal(new[] { "0", "1" }, summary.Skip(4).Take(2));
                Assert.Equal(new[] { "RewardsPDA_ItemReceipt.xml" }, Directory.GetFiles(world.Device).Select(Path.GetFileName));
                Assert.Null(world.Sent("QBItemInvoiceRequest.xml").SelectSingleNode("//LinkToTxn"));
                var company = world.CompanyXml();
                // With no order link the sales order line shows nothing invoiced, while the
                // invoice itself carries the line of 4.
                Assert.Equal("0", company.SelectSingleNode("/*/SalesOrderRet/SalesOrderLineRet/Invoiced").InnerText);
                Assert.NotNull(company.SelectSingleNode("/*/InvoiceRet[CustomerRef/ListID='" + Alice + "']/InvoiceLineRet[Quantity='4']"));
            }
        }

        [Fact]
        public void CustomerDetailsWithADateTheProgramCannotReadAreWarnedAndStayOnTheDevice()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                world.Insert("customer", "QBListID, IsActive, Name, FullName, AddressID, CompanyID", Alice, 1, "Alice Brown", "Alice Brown", 1, 1);
                // Dates written day first, which the program cannot read.
                world.Place("RewardsPDA_CustomerDetails.xml", "<QBListID>" + Alice + "</QBListID><RCJoiningDate>31/03/2024</RCJoiningDate><RCExpiryDate>31/03/2026</RCExpiryDate><Name>Alice Brown</Name><IsActive>true</IsActive><AddressID>1</AddressID>");
                world.OpenHandheldPanel();
                string[] summary;
                Assert.Equal(new[] { "customer details could not updated to QuickBooks.Please check the error logs." }, CopyFromDevice(world, out summary));
                Assert.Equal(1, Convert.ToInt32(world.Sql("SELECT COUNT(*) FROM ConnectionErroLog")));
                Assert.Equal(new[] { "RewardsPDA_CustomerDetails.xml" }, Directory.GetFiles(world.Device).Select(Path.GetFileName));
            }
        }

        [Fact]
        public void CustomerDetailsOfSeveralCustomersAreSentOnAPoolOfThreeConnections()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                world.Insert("customer", "QBListID, IsActive, Name, FullName, AddressID, CompanyID", Alice, 1, "Alice Brown", "Alice Brown", 1, 1, "8000001B-1709301600", 1, "Bob's Bakery", "Bob's Bakery", 1, 1);
                world.Insert("TermsList", "QBListID, Name, IsActive, CompanyID", "8000000E-1709301600", "Net 30", 1, 1);
                world.Place("RewardsPDA_CustomerDetails.xml",
                    "<QBListID>" + Alice + "</QBListID><TermsID>1</TermsID><Name>Alice Brown</Name><IsActive>true</IsActive><AddressID>1</AddressID>",
                    "<QBListID>8000001B-1709301600</QBListID><TermsID>1</TermsID><Name>Bob's Bakery</Name><IsActive>true</IsActive><AddressID>1</AddressID>");
                world.OpenHandheldPanel();
                // The import holds one connection for the file and takes another for each customer,
                // and a third while it asks QuickBooks for the customer's edit sequence.
                world.Pool(3);
                string[] summary;
                Assert.Empty(CopyFromDevice(world, out summary));
                // Index 2 is the customer details count, one for each of the two customers.
                Assert.Equal("2", summary[2]);
                Assert.Equal("Net 30", world.CompanyXml().SelectSingleNode("/*/CustomerRet[ListID='8000001B-1709301600']/TermsRef/FullName").InnerText);
            }
        }

        [Fact]
        public void APaymentQuickBooksRefusesStaysOnTheDeviceWithoutThePostedOne()
        {
            using (LordaVexWorld world = new LordaVexWorld())
            {
                world.Insert("customer", "QBListID, IsActive, Name, FullName, AddressID, CompanyID", Alice, 1, "Alice Brown", "Alice Brown", 1, 1);
                world.Insert("PaymentMethodList", "QBListID, Name, IsActive, CompanyID", "80000013-1709301600", "Cash", 1, 1);
                string payment = "<IsAutoApply>true</IsAutoApply><Memo>At the door</Memo><PaymentMethodRef>80000013-1709301600</PaymentMethodRef><Amount>5</Amount><TxnDate>2024-03-06</TxnDate><QbCustRefID>";
                // The second payment names a customer QuickBooks does not know.
                world.Place("RewardsPDA_PaymentDetails.xml", payment + Alice + "</QbCustRefID>", payment + "80000099-1709301600</QbCustRefID>");
                world.OpenHandheldPanel();
                string[] summary;
                Assert.Equal(new[] { "Payment could not added to QuickBooks.Please try again.Please check the error logs." }, CopyFromDevice(world, out summary));
                Assert.Equal("1", summary[3]);
                // Only the refused payment is left in the file on the device.
                Assert.Equal(new[] { "80000099-1709301600" }, world.OnDevice("RewardsPDA_PaymentDetails.xml").Tables[0].Rows.Cast<DataRow>().Select(r => r["QbCustRefID"]));
            }
        }
    }
}
