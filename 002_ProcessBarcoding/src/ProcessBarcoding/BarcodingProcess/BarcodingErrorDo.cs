using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    BarcodingErrorDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : BarcodingError
	/// Created     : 15-Feb-2008 12:26:44 By CSharp Script Generator 
	/// </summary>
	public partial class BarcodingErrorDo
	{
	
	}
	#endregion 
	
}
