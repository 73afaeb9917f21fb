/*
 * Plain data holder for one item record: identifiers, names, sales description, prices kept as
 * text, type, barcode and available quantity, with no behavior of its own.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using LandeTo.Library;

namespace LandeTo.MidiDAL
{
    public class MidiItemEntity
    {
        #region Public Members
        public double AvailableQuantity
        {
            get { return dblAvailableQuantity; }
            set { dblAvailableQuantity = value; }
        }
        public string Type
        {
            get { return strType; }
            set { strType = value; }
        }
        /// <summary>
        /// Both prices are held as strings, so any numeric parsing, rounding or formatting is left
        /// to whoever reads or fills them.
        /// </summary>
        public string PurchasePrice
        {
            get { return strPurchasePrice; }
            set { strPurchasePrice = value; }
        }
        public string SalesPrice
        {
            get { return strSalePrice; }
            set { strSalePrice = value; }
        }
        public string Fullname
        {
            get { return strFullname; }
            set { strFullname = value; }
        }
        public string SalesDescription
        {
            get { return strSaleDescription; }
            set { strSaleDescription = value; }
        }
        /// <summary>
        /// MidiItemList reads and writes strMidiId, and QBItemList below reads and writes
        /// strListId. Property and field names differ, so trace them by property.
        /// </summary>
        public string MidiItemList
        {
            get { return strMidiId; }
            set { strMidiId = value; }
        }
        public string QBItemList
        {
            get { return strListId; }
            set { strListId = value; }
        }
        public string Name
        {
            get { return strName; }
            set { strName = value; }
        }
        public string Barcode
        {
            get { return strBarcode; }
            set { strBarcode = value; }
        }
        #endregion

        #region Private Members
        private string strListId, strMidiId, strName, strFullname, strSaleDescription, strSalePrice, strBarcode;
        private string strPurchasePrice, strType;
        private bool blIsActive;
        private double dblAvailableQuantity;
        #endregion

        #region Public Methods
        #region Constructors
        /// <summary>
        /// Five text properties start as empty strings so callers can use them without null checks.
        /// Type, PurchasePrice and both list identifiers stay null, and AvailableQuantity is 0.
        /// </summary>
        public MidiItemEntity()
        {
            this.Name = string.Empty;
            this.Fullname = string.Empty;
            this.SalesDescription = string.Empty;
            this.SalesPrice = string.Empty;
            this.Barcode = string.Empty;
        }

        #endregion
        #endregion

    }
}
