using CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// DR1600SiteBlock class
	/// </summary>
	public class DR1600SiteBlock
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public DR1600SiteBlock()
		{
		}
	}
}
