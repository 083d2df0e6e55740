using CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// RT6080SiteBlock class
	/// </summary>
	public class RT6080SiteBlock
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public RT6080SiteBlock()
		{
		}
	}
}
