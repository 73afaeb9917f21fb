using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    POItemsDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : POItems
	/// Created     : 15-Feb-2008 12:27:24 By CSharp Script Generator 
	/// </summary>
	public partial class POItemsDo
	{
	
	}
	#endregion 
	
}
