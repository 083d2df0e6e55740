/*
 * A flow component that owns one CC_Volume, created along with it; the objVolume property and the
 * public field m_objVolume reach the same instance, so either can replace it.
 */
using System.Resources;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for CC_Flow.
	/// </summary>
	public class CC_Flow : CC_BaseObject
	{
		#region Accessors
		#region Volume object
		public CC_Volume objVolume
		{
			get {return m_objVolume;} 
			set {m_objVolume = value;}
		}
		#endregion
		#endregion
		#region Privates
		public CC_Volume m_objVolume = new CC_Volume();
		#endregion

		public CC_Flow()
		{
		}
	}
}
