using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ZErrorBarcodeMasterListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ZErrorBarcodeMasterList
	/// Created     : 15-Feb-2008 12:27:52 By CSharp Script Generator 
	/// </summary>
	public partial class ZErrorBarcodeMasterListDo
	{
	
	}
	#endregion 
	
}
