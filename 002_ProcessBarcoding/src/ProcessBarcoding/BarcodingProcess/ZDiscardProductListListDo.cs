using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ZDiscardProductListListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ZDiscardProductListList
	/// Created     : 15-Feb-2008 12:27:18 By CSharp Script Generator 
	/// </summary>
	public partial class ZDiscardProductListListDo
	{
	
	}
	#endregion 
	
}
