/*
 * Overrides bulk loading. It clears this object, builds a query from the where keys, the chosen
 * fields and the row limit, and adds one new ProductDo for each row read.
 */
using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ProductDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : Product
	/// Created     : 15-Feb-2008 12:27:35 By CSharp Script Generator 
	/// </summary>
	public partial class ProductDo
	{
		public override void Load_All( SqlKeyCollection where, int limit, string cnstr, params 
		 string[] fields)
		{
			this.Clear();

			Zed.DrawDB.DataSession ds = this.GetDrawSession();
			get_DataHandler( where );
			SqlStructure structure = BuildSqlStatement(new WordCollection( fields ), limit);
			Zed.DrawDB.DataDraw dd = ds.CreateDraw( cnstr, false, structure.SqlQuery, m_CmdParameters );

			while(dd.Read())
			{
				ProductDo cls_Local_ProductDo = new ProductDo();
				cls_Local_ProductDo.get_DataFromReader(dd);
				

				this.Add(cls_Local_ProductDo);
			}

			dd.Close();
			ds.Destroy();
		}
	}
	#endregion 
	
}
