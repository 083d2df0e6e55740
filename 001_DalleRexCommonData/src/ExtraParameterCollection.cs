using System.Collections;


namespace DalleRex.CommonData
{
	/// <summary>
	/// A Collection for scanned and processed information
	/// </summary>
	public class ExtraParameterCollection
	{
		#region Accessors
		public string this[string s]
		{
			get
			{
				// Missing keys read as "", and null writes are stored as "", so callers never get
				// null.
				return tcollections[s] == null ? "" : tcollections[s].ToString();
			}
			set 
			{
				tcollections[s] = value == null ? "" : value;
			}
		}
		#endregion

		#region Privates
		private Hashtable tcollections = new Hashtable();
		#endregion
	}
}
