using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    BarcodeInvoicesItemListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : BarcodeInvoicesItemList
	/// Created     : 15-Feb-2008 12:26:41 By CSharp Script Generator 
	/// </summary>
	public partial class BarcodeInvoicesItemListDo
	{
	
	}
	#endregion 
	
}
