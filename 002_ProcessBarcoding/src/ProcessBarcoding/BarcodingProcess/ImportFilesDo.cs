using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ImportFilesDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ImportFiles
	/// Created     : 15-Feb-2008 12:26:46 By CSharp Script Generator 
	/// </summary>
	public partial class ImportFilesDo
	{
	
	}
	#endregion 
	
}
