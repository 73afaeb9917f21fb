/*
 * Overrides bulk loading. After clearing, it builds a query from the where keys, the requested
 * field names and the row limit, then adds one new BarcodingParameterDo for each row read.
 */
using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    BarcodingParameterDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : BarcodingParameter
	/// Created     : 15-Feb-2008 12:26:32 By CSharp Script Generator 
	/// </summary>
	public partial class BarcodingParameterDo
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
				BarcodingParameterDo cls_Local_BarcodingParameterDo = new BarcodingParameterDo();
				cls_Local_BarcodingParameterDo.get_DataFromReader(dd);
				

				this.Add(cls_Local_BarcodingParameterDo);
			}

			// The reader and the session are released only after the read loop completes.
			dd.Close();
			ds.Destroy();
		}
	}
	#endregion 
	
}
