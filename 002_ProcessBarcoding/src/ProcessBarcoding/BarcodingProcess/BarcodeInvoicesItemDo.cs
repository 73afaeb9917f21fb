/*
 * Overrides single-record loading. It clears the object, builds the query from the given keys,
 * copies at most the first matching row into this object and marks it loaded. The finally block
 * closes the reader and destroys the session even if reading throws.
 */
using System;

namespace ProcessBarcoding.BarcodingProcess
{
    #region ====================    BarcodeInvoicesItemDo    ====================
    /// <summary>
    /// Purpose     : Zed Business Object class for Table : BarcodeInvoicesItem
    /// Created     : 15-Feb-2008 12:26:37 By CSharp Script Generator 
    /// </summary>
    public partial class BarcodeInvoicesItemDo
    {
        public override void Load_ByField(SqlKeyCollection where, string cnstr)
        {
            this.Clear();

            Zed.DrawDB.DataSession ds = this.GetDrawSession();
            get_DataHandler(where);
            SqlStructure structure = BuildSqlStatement();
            Zed.DrawDB.DataDraw dd = ds.CreateDraw(cnstr, false, structure.SqlQuery, m_CmdParameters);

            try
            {
                // Only the first row is read. When no row matches, isLoaded is not set here.
                if (dd.Read())
                {
                    get_DataFromReader(dd);
                    isLoaded = true;
                }
            }
            finally
            {
                dd.Close();
                ds.Destroy();
            }
        }
    }
    #endregion

}
