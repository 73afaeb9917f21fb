using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ZLocationCountTransListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ZLocationCountTransList
	/// Created     : 15-Feb-2008 12:27:43 By CSharp Script Generator 
	/// </summary>
	public partial class ZLocationCountTransListDo
	{
	
	}
	#endregion
}
