using System;
using ProcessBarcoding.BarcodingProcess;
using Xunit;

namespace Tests
{
    public class BarcodingProcessTests
    {
        [Fact]
        public void LoadersReadTheRowsOfTheirTable()
        {
            // Each run gets a fresh database name, so tables left by an earlier run never collide
            // with these.
            string database = "Barcoding" + Guid.NewGuid().ToString("N").Substring(0, 8);
            LordaVexUi.Scalar("master", "CREATE DATABASE [" + database + "]");
            // @v11 is bound twice, so INV-2 gets two pick lines, Milk then Bread, in that order.
            LordaVexUi.Scalar(database, "CREATE TABLE Product (ProductID int, Name nvarchar(50), Barcode nvarchar(50));" +
                "INSERT INTO Product VALUES (@v0, @v1, @v2); INSERT INTO Product VALUES (@v3, @v4, @v5); INSERT INTO Product VALUES (@v6, @v7, @v8);" +
                "CREATE TABLE CustomerInvoicePickListList (RefNumber nvarchar(20), Item nvarchar(50));" +
                "INSERT INTO CustomerInvoicePickListList VALUES (@v9, @v10); INSERT INTO CustomerInvoicePickListList VALUES (@v11, @v12); INSERT INTO CustomerInvoicePickListList VALUES (@v11, @v13)",
                1, "Tea", "111", 2, "Milk", "222", 3, "Bread", "333", "INV-1", "Tea", "INV-2", "Milk", "Bread");

            ProductDo products = new ProductDo();
            // The 2 caps the load at two rows. Only Name and Barcode are read, which is why
            // ProductID comes back null.
            products.Load_All(null, 2, LordaVexUi.SqlServer(database), "Name", "Barcode");
            Assert.Equal(2, products.Count);
            Assert.Equal("Milk", products[1]["Name"]);
            Assert.Equal("222", products[1]["Barcode"]);
            Assert.Null(products[1]["ProductID"]);

            CustomerInvoicePickListListDo picks = new CustomerInvoicePickListListDo();
            SqlKeyCollection where = new SqlKeyCollection();
            where.Add("RefNumber", "INV-2");
            picks.Load_ByField(where, LordaVexUi.SqlServer(database));
            Assert.Equal(new object[] { "Milk", "Bread" }, new[] { picks[0]["Item"], picks[1]["Item"] });
            Assert.IsType<CustomerInvoicePickListDo>(picks[0]);
        }
    }
}
