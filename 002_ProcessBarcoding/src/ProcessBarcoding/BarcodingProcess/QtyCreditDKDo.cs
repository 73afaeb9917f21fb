/*
 * Overrides bulk loading. After clearing, it builds a query from the keys, the field names and the
 * row limit, then adds one new QtyCreditDKDo for each row read.
 */
using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    QtyCreditDKDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : QtyCreditDK
	/// Created     : 15-Feb-2008 12:27:14 By CSharp Script Generator 
	/// </summary>
	public partial class QtyCreditDKDo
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
				QtyCreditDKDo cls_Local_QtyCreditDKDo = new QtyCreditDKDo();
				cls_Local_QtyCreditDKDo.get_DataFromReader(dd);
				

				this.Add(cls_Local_QtyCreditDKDo);
			}

			dd.Close();
			ds.Destroy();
		}
	}
	#endregion 
	
}
