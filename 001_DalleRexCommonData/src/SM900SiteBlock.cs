using CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// SM900SiteBlock class
	/// </summary>
	public class SM900SiteBlock
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public SM900SiteBlock()
		{
		}
	}
}
