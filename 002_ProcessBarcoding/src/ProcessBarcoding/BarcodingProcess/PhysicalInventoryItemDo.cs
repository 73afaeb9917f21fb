using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    PhysicalInventoryItemDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : PhysicalInventoryItem
	/// Created     : 15-Feb-2008 12:27:08 By CSharp Script Generator 
	/// </summary>
	public partial class PhysicalInventoryItemDo
	{
	
	}
	#endregion 
	
}
