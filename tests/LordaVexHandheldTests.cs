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
            using (LordaVexHandheld world = new LordaVexHandheld())
            {
                Label status = world.Control<Label>("lblStatus");
                world.OpenHandheldPanel();
                Assert.True(world.Control<Panel>("pnlSyncHandle").Visible);
                Directory.Delete(world.Device);
                Assert.True(world.Until(() => status.Text == "Disconnected"));
                Assert.False(world.Rapi.Connected);
                world.Control<Button>("btnSyncDevice").PerformClick();
                Assert.Equal("Not Connected", status.Text);
                Directory.CreateDirectory(world.Device);
                Assert.True(world.Until(() => status.Text == "Connected" && world.Rapi.Connected));
            }
        }

        [Fact]
        public void CopyToDeviceWritesTheHandheldListsAndTheOrdersWithTheSummary()
        {
            using (LordaVexHandheld world = new LordaVexHandheld())
            {
                world.Sql("INSERT INTO Address (Addr1, City, CompanyID) VALUES ('1 Main St', 'Springfield', 1);" +
                    "INSERT INTO customer (QBListID, IsActive, Name, FullName, AddressID, IsHandheld, CompanyID) VALUES ('8000001A-1709301600', 1, 'Alice Brown', 'Alice Brown', 1, 1, 1);" +
                    "INSERT INTO customer (QBListID, IsActive, Name, FullName, AddressID, IsHandheld, CompanyID) VALUES ('8000001B-1709301600', 1, 'Bob''s Bakery', 'Bob''s Bakery', 1, 0, 1);" +
                    "INSERT INTO PointsRegister (QBTxnID, PointsValue, CustomerRefListID, CompanyID) VALUES ('1', 50, '8000001A-1709301600', 1);" +
                    "INSERT INTO PointsRegister (QBTxnID, PointsValue, CustomerRefListID, CompanyID) VALUES ('2', -20, '8000001A-1709301600', 1);" +
                    "INSERT INTO Item (QBListID, IsActive, Name, FullName, IsHandheld, CompanyID) VALUES ('8000001D-1709301600', 1, 'Apple Juice 1L', 'Apple Juice 1L', 1, 1);" +
                    "INSERT INTO Item (QBListID, IsActive, Name, FullName, IsHandheld, CompanyID) VALUES ('8000001E-1709301600', 1, 'Whole Milk 2L', 'Whole Milk 2L', 0, 1);" +
                    "INSERT INTO TermsList (QBListID, Name, IsActive, CompanyID) VALUES ('8000000E-1709301600', 'Net 30', 1, 1);" +
                    "INSERT INTO PaymentMethodList (QBListID, Name, IsActive, CompanyID) VALUES ('80000013-1709301600', 'Cash', 1, 1)");
                world.OpenHandheldPanel();
                world.Control<CheckBox>("chkPurchaseOrder").Checked = true;
                world.Control<CheckBox>("chkSalesOrder").Checked = true;
                string[] summary = null;
                LordaVexUi.Drive(world.Control<Button>("btnCopytoDevice").PerformClick, delegate
                {
                    Form shown = Application.OpenForms.OfType<Rewards.CopyToDeviceSummary>().Single();
                    summary = new[] { "labelCustomerValue", "labelItemValue", "labelPOValue", "labelSOValue" }.Select(l => LordaVexUi.Get<Label>(shown, l).Text).ToArray();
                    shown.Close();
                });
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
                Assert.False(world.Control<CheckBox>("chkPurchaseOrder").Checked);
            }
        }
    }
}
