using System;

namespace ProcessBarcoding.BarcodingProcess
{
	#region ====================    ImportFilesListDo    ====================
	/// <summary>
	/// Purpose     : Zed Business Object class for Table : ImportFilesList
	/// Created     : 15-Feb-2008 12:26:49 By CSharp Script Generator 
	/// </summary>
	public partial class ImportFilesListDo
	{
	
	}
	#endregion 
	
}
