/*
 * Writes one item row into the Item table, either inserting a new row or updating the row matched
 * by its QBListID. Both methods trim the text fields, strip apostrophes and pass every value as a
 * parameter on the given connection, which must already be open for ExecuteNonQuery to run. The
 * insert stamps CompanyID from the CommonUtilities singleton's MidiQBFileID, while the update
 * narrows its match with that singleton's company criteria text.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace Rewards
{
    public partial class Rewards : Form
    {
        /// <summary>
        /// Every text argument except Barcode, SalesTaxCode and type has Trim called on it, so a
        /// null there throws NullReferenceException; a null type or SalesTaxCode is stored as an
        /// empty string.
        /// </summary>
        private void InsertItem(SqlConnection cn, string ListID, string IsActive, string Name, string FullName, string SalesOrPurchaseDesc, string SalesOrPurchasePrice, string AmountIncludesVAT, DateTime TimeCreated, DateTime TimeModified, string Barcode, string SalesTaxCode, string type)
        {
            SqlCommand Cmd = new SqlCommand("Insert into Item(QBListID,IsActive,Name,FullName,SalesDescription,SalesPrice,AmountsIncTax,DateCreated,DateModified,Type,Barcode,SalesTaxCode,CompanyID)" +
				"values(@QBListID,@IsActive,@Name,@FullName,@SalesDescription,@SalesPrice,@AmountsIncTax,@DateCreated,@DateModified,@Type,@Barcode,@SalesTaxCode,@CompanyID)", cn);
            Cmd.Parameters.AddWithValue("@QBListID", ListID.Trim().Replace("'", ""));
            Cmd.Parameters.AddWithValue("@IsActive", IsActive.Trim().Replace("'", ""));
            Cmd.Parameters.AddWithValue("@Name", Name.Trim().Replace("'", ""));
            Cmd.Parameters.AddWithValue("@FullName", FullName.Trim().Replace("'", ""));
            // Carriage returns and line feeds are removed so the description is stored on one
            // line, e.g. "Red\r\nMug" becomes "RedMug".
            Cmd.Parameters.AddWithValue("@SalesDescription", SalesOrPurchaseDesc.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
            Cmd.Parameters.AddWithValue("@SalesPrice", SalesOrPurchasePrice.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
            Cmd.Parameters.AddWithValue("@AmountsIncTax", AmountIncludesVAT.Trim().Replace("'", ""));
            // Dates go as datetime values with their time of day, not as text that the culture and
            // the server's date format would read differently.
            Cmd.Parameters.AddWithValue("@DateCreated", TimeCreated);
            Cmd.Parameters.AddWithValue("@DateModified", TimeModified);
            Cmd.Parameters.AddWithValue("@Type", type ?? string.Empty);
            // A null or empty barcode is stored as database NULL rather than an empty string.
            Cmd.Parameters.AddWithValue("@Barcode", string.IsNullOrEmpty(Barcode) ? (object)DBNull.Value : Barcode);
            Cmd.Parameters.AddWithValue("@SalesTaxCode", SalesTaxCode ?? string.Empty);
            // The cast to object lets ?? replace a null MidiQBFileID with DBNull, so CompanyID is
            // then written as NULL.
            Cmd.Parameters.AddWithValue("@CompanyID", (object)CommonUtilities.GetInstance().MidiQBFileID ?? DBNull.Value);
            Cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Unlike the insert, this leaves Type and CompanyID unchanged and does not trim ListID, so
        /// an ID passed with leading spaces will not match the trimmed value the insert stored.
        /// </summary>
        private void UpdateItem(SqlConnection cn, string ListID, string IsActive, string Name, string FullName, string SalesOrPurchaseDesc, string SalesOrPurchasePrice, string AmountIncludesVAT, DateTime TimeCreated, DateTime TimeModified, string Barcode, string SalesTaxCode)
        {
            SqlCommand Cmd = new SqlCommand("update Item set IsActive=@IsActive,Name=@Name,FullName=@FullName" +
                ",SalesDescription=@SalesDescription,SalesPrice=@SalesPrice" +
                ",AmountsIncTax=@AmountsIncTax,DateCreated=@DateCreated,DateModified =@DateModified, Barcode=" +
                "@Barcode, SalesTaxcode=@SalesTaxCode where QBListID=@QBListID and " + CommonUtilities.GetInstance().GetCompanyIDCriteria(), cn);
            Cmd.Parameters.AddWithValue("@IsActive", IsActive.Trim().Replace("'", ""));
            Cmd.Parameters.AddWithValue("@Name", Name.Trim().Replace("'", ""));
            Cmd.Parameters.AddWithValue("@FullName", FullName.Trim().Replace("'", ""));
            Cmd.Parameters.AddWithValue("@SalesDescription", SalesOrPurchaseDesc.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
            Cmd.Parameters.AddWithValue("@SalesPrice", SalesOrPurchasePrice.Trim().Replace("'", "").Replace("\r", "").Replace("\n", ""));
            Cmd.Parameters.AddWithValue("@AmountsIncTax", AmountIncludesVAT.Trim().Replace("'", ""));
            Cmd.Parameters.AddWithValue("@DateCreated", TimeCreated);
            Cmd.Parameters.AddWithValue("@DateModified", TimeModified);
            Cmd.Parameters.AddWithValue("@Barcode", string.IsNullOrEmpty(Barcode) ? (object)DBNull.Value : Barcode);
            Cmd.Parameters.AddWithValue("@SalesTaxCode", SalesTaxCode ?? string.Empty);
            // A null ListID becomes an empty string instead of throwing.
            Cmd.Parameters.AddWithValue("@QBListID", ListID ?? string.Empty);
            Cmd.ExecuteNonQuery();
        }
    }
}
