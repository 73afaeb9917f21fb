using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    CustomerInvoiceListListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : CustomerInvoiceListList
	/// Created     : 15-Feb-2008 12:26:21 By CSharp Script Generator 
	/// </summary>
	public partial class CustomerInvoiceListListDo
	{
	
	}
	#endregion 
	
}
