using System;
namespace Session_Framework
{
	/// <summary>
	/// Carries an index and a message; the parameterless constructor is private, so both are always
	/// set.
	/// </summary>
	public class QBNoResponseException : System.Exception 
	{
		readonly int _index;
		// Force Exception Type

		private QBNoResponseException()
		{
		} // constructor
		
		public QBNoResponseException(int index, string errorMsg) : base(errorMsg)
		{
			_index = index;
		} // constructor

		public int ErrorIndex {
			get
			{
				return _index;
			}
		} // property ErrorIndex

		public override string ToString()
		{
			return base.ToString();
		} // ToString()
	}	// class QBNoResponseException
}		// Session_Framework
