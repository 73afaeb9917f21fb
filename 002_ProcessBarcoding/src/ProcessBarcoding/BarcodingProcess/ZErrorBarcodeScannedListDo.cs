using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ZErrorBarcodeScannedListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ZErrorBarcodeScannedList
	/// Created     : 15-Feb-2008 12:28:08 By CSharp Script Generator 
	/// </summary>
	public partial class ZErrorBarcodeScannedListDo
	{
	
	}
	#endregion 
	
}
