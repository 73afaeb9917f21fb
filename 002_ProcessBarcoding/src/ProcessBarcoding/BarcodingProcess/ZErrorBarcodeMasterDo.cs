using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ZErrorBarcodeMasterDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ZErrorBarcodeMaster
	/// Created     : 15-Feb-2008 12:27:50 By CSharp Script Generator 
	/// </summary>
	public partial class ZErrorBarcodeMasterDo
	{
	
	}
	#endregion 
	
}
