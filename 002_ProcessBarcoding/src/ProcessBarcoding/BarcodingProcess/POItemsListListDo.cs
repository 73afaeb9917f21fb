using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    POItemsListListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : POItemsListList
	/// Created     : 15-Feb-2008 12:27:26 By CSharp Script Generator 
	/// </summary>
	public partial class POItemsListListDo
	{
	
	}
	#endregion 
	
}
