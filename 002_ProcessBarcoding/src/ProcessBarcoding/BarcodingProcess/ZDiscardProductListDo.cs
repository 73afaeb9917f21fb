using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ZDiscardProductListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ZDiscardProductList
	/// Created     : 15-Feb-2008 12:27:17 By CSharp Script Generator 
	/// </summary>
	public partial class ZDiscardProductListDo
	{
	
	}
	#endregion 
	
}
