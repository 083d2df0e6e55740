namespace DalleRex.PlugIn
{
	/// <summary>
	/// Summary description for FileAction.
	/// </summary>
	public enum FileAction
	{
		/// <summary>
		/// Values for IPlugInFileFormat.FileActionProperty.
		/// </summary>
		N, U, D, DN, C
	}
}
