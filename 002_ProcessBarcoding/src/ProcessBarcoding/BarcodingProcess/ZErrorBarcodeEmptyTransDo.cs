using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ZErrorBarcodeEmptyTransDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ZErrorBarcodeEmptyTrans
	/// Created     : 15-Feb-2008 12:27:56 By CSharp Script Generator 
	/// </summary>
	public partial class ZErrorBarcodeEmptyTransDo
	{
	
	}
	#endregion 
	
}
