using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Exception type thrown by Multi Component Dialog objects contained in this library.
	/// </summary>
	public class LDMultiEqDialogException : System.ApplicationException
	{
		/// <summary>
		/// Constructor, exception type thrown by Multi Component Dialog objects contained in this library.
		/// Allows a simpleString Message to be appended to typical error object.
		/// </summary>
		/// <param name="e">Caused StackTrace object.</param>
		/// <param name="EMessage">Appended message</param>
		public LDMultiEqDialogException
			(System.Exception e, string EMessage): base(EMessage,e)
		{
		}
		/// <summary>
		/// Constructor, exception type thrown by Multi Component Dialog objects contained in this library.
		/// Typical exception object used.
		/// </summary>
		/// <param name="e">Caused StackTrace object.</param>
		public LDMultiEqDialogException(System.Exception e): base(e.Message, e)
		{
		}
	}
}
