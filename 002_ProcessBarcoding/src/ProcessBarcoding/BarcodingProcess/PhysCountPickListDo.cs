using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    PhysCountPickListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : PhysCountPickList
	/// Created     : 15-Feb-2008 12:27:13 By CSharp Script Generator 
	/// </summary>
	public partial class PhysCountPickListDo
	{

    }
    #endregion

}
