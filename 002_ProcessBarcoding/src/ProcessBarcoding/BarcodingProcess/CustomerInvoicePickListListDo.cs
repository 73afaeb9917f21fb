/*
 * Overrides field-based loading to fill this list. It clears the list, builds a query from the key
 * collection and adds one CustomerInvoicePickListDo for each returned row. The finally block
 * closes the reader and destroys the session even when reading throws.
 */
using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    CustomerInvoicePickListListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : CustomerInvoicePickListList
	/// Created     : 15-Feb-2008 12:26:23 By CSharp Script Generator 
	/// </summary>
	public partial class CustomerInvoicePickListListDo
	{
		public override void Load_ByField( SqlKeyCollection where, string cnstr )
		{
			this.Clear();

			Zed.DrawDB.DataSession ds = this.GetDrawSession();
			get_DataHandler( where );
			SqlStructure structure = BuildSqlStatement();
			Zed.DrawDB.DataDraw dd = ds.CreateDraw( cnstr, false, structure.SqlQuery, m_CmdParameters );

			try
			{
				while(dd.Read())
				{
					CustomerInvoicePickListDo cls_Local_CustomerInvoicePickListDo = new 
						CustomerInvoicePickListDo();
					cls_Local_CustomerInvoicePickListDo.get_DataFromReader(dd);

					this.Add(cls_Local_CustomerInvoicePickListDo);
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
