using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ZReverseBarcodeInvoiceHistoryDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ZReverseBarcodeInvoiceHistory
	/// Created     : 15-Feb-2008 12:27:00 By CSharp Script Generator 
	/// </summary>
	public partial class ZReverseBarcodeInvoiceHistoryDo
	{
	
	}
	#endregion 
	
}
