using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ProductListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ProductList
	/// Created     : 15-Feb-2008 12:31:17 By CSharp Script Generator 
	/// </summary>
	public partial class ProductListDo
	{
	
	}
	#endregion 
	
}
