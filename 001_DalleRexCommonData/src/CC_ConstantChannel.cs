/*
 * A component that carries one constant number, Value, which starts at 0, and a public label
 * string that starts empty; neither is checked when set.
 */
namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for CC_ConstantChannel.
	/// </summary>
	public class CC_ConstantChannel : CC_BaseObject
	{
		public string sConstantLabel = "";
	
		#region Accessors
		public double Value
		{
			get {return m_dValue;}
			set {m_dValue = value;}
		}
		#endregion
		#region Privates
		private double m_dValue=0;
		#endregion

		public CC_ConstantChannel()
		{
			
		}
	}
}
