using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ZErrorImportPiLogDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ZErrorImportPiLog
	/// Created     : 15-Feb-2008 12:27:10 By CSharp Script Generator 
	/// </summary>
	public partial class ZErrorImportPiLogDo
	{
	
	}
	#endregion 
	
}
