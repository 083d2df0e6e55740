using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Exception derived specificly for LDMultiEqDialog types.
	/// </summary>
	public class LDMultiEqDialogNotAllowedException : System.Exception
	{
		/// <summary>
		/// Constructor, allows a simple string Message to be appended to typical error object.
		/// Specificly for LDMultiEqDialog classes.
		/// </summary>
		/// <param name="e">Caused StackTrace object.</param>
		/// <param name="EMessage">Appended message</param>
		public LDMultiEqDialogNotAllowedException
			(System.Exception e, string EMessage): base(EMessage,e)
		{
		}
		/// <summary>
		/// Constructor, exception type thrown by Multi Component Dialog objects contained in this library.
		/// Typical exception object used.
		/// </summary>
		/// <param name="e">Caused StackTrace object.</param>
		public LDMultiEqDialogNotAllowedException(System.Exception e): base(e.Message, e)
		{
		}
	}
}
