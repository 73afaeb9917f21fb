using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    BarcodingErrorListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : BarcodingErrorList
	/// Created     : 15-Feb-2008 12:26:47 By CSharp Script Generator 
	/// </summary>
	public partial class BarcodingErrorListDo
	{
	
	}
	#endregion 
	
}
