using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ToiletPaperCountDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ToiletPaperCount
	/// Created     : 15-Feb-2008 12:27:31 By CSharp Script Generator 
	/// </summary>
	public partial class ToiletPaperCountDo
	{
	
	}
	#endregion 
	
}
