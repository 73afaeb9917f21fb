using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    PoItemsListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : PoItemsList
	/// Created     : 15-Feb-2008 12:27:21 By CSharp Script Generator 
	/// </summary>
	public partial class PoItemsListDo
	{
	
	}
	#endregion 
	
}
