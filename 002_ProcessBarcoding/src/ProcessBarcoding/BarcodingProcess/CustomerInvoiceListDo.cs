using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    CustomerInvoiceListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : CustomerInvoiceList
	/// Created     : 15-Feb-2008 12:26:19 By CSharp Script Generator 
	/// </summary>
	public partial class CustomerInvoiceListDo
	{
	
	}
	#endregion 
	
}
