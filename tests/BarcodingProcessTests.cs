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
            string database = "Barcoding" + Guid.NewGuid().ToString("N").Substring(0, 8);
            LordaVexUi.Scalar("master", "CREATE DATABASE [" + database + "]");
            LordaVexUi.Scalar(database, "CREATE TABLE Product (ProductID int, Name nvarchar(50), Barcode nvarchar(50));" +
                "INSERT INTO Product VALUES (1, 'Tea', '111'); INSERT INTO Product VALUES (2, 'Milk', '222'); INSERT INTO Product VALUES (3, 'Bread', '333');" +
                "CREATE TABLE CustomerInvoicePickListList (RefNumber nvarchar(20), Item nvarchar(50));" +
                "INSERT INTO CustomerInvoicePickListList VALUES ('INV-1', 'Tea'); INSERT INTO CustomerInvoicePickListList VALUES ('INV-2', 'Milk'); INSERT INTO CustomerInvoicePickListList VALUES ('INV-2', 'Bread')");

            ProductDo products = new ProductDo();
            products.Load_All(null, 2, LordaVexUi.SqlServer(database), "Name", "Barcode");
            Assert.Equal(2, products.Count);
            Assert.IsType<ProductDo>(products[1]);

            CustomerInvoicePickListListDo picks = new CustomerInvoicePickListListDo();
            SqlKeyCollection where = new SqlKeyCollection();
            where.Add("RefNumber", "INV-2");
            picks.Load_ByField(where, LordaVexUi.SqlServer(database));
            Assert.Equal(2, picks.Count);
            Assert.IsType<CustomerInvoicePickListDo>(picks[0]);
        }
    }
}
