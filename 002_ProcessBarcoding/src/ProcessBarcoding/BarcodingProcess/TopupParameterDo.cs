using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    TopupParameterDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : TopupParameter
	/// Created     : 15-Feb-2008 12:27:29 By CSharp Script Generator 
	/// </summary>
	public partial class TopupParameterDo
	{
	
	}
	#endregion 
	
}
