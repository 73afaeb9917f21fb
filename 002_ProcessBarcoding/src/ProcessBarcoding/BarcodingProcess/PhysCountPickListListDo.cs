/*
 * Overrides field-based loading for this list. After clearing, it queries with the given keys and
 * adds one PhysCountPickListDo for each row. The finally block releases the reader and the session
 * even if reading throws.
 */
using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    PhysCountPickListListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : PhysCountPickListList
	/// Created     : 15-Feb-2008 12:27:12 By CSharp Script Generator 
	/// </summary>
	public partial class PhysCountPickListListDo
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
				while (dd.Read())
				{
					PhysCountPickListDo cls_Local_PhysCountPickListDo = new PhysCountPickListDo();
					cls_Local_PhysCountPickListDo.get_DataFromReader(dd);

					this.Add(cls_Local_PhysCountPickListDo);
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
