/*
 * Holds the volume settings of a component: a numeric Offset that starts at 0 and an InvertOutput
 * flag that starts false, as an uninitialised bool field does.
 */
using System.Resources;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for CC_Volume.
	/// </summary>
	public class CC_Volume : CC_BaseObject
	{
		#region Accessors
		public double Offset
		{
			get {return m_dOffset;}
			set {m_dOffset = value;}
		}
		public bool InvertOutput
		{
			get {return m_bInvertOutput;}
			set {m_bInvertOutput = value;}
		}
		#endregion
		#region Privates
		private	double		m_dOffset = 0;
		private bool		m_bInvertOutput;
		#endregion
		public CC_Volume()
		{
		}

	}
}
