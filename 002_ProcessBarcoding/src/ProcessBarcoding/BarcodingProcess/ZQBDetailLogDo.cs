using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ZQBDetailLogDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ZQBDetailLog
	/// Created     : 15-Feb-2008 12:27:48 By CSharp Script Generator 
	/// </summary>
	public partial class ZQBDetailLogDo
	{
	
	}
	#endregion 
	
}
