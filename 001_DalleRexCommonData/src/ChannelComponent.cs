/*
 * Maps an external file to a channel: a channel number, serial number, site, percentage of flow
 * (100 unless set) and three linked component objects P1, P2 and PL. Every setter except Channel
 * calls CheckModifyingWhole before it stores the value.
 */
using System.Resources;
using CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// - Wrapper to map an external file to any derived Logging Function object
	/// </summary>
	public partial class ChannelComponent : CC_FileWrapper
	{
		#region Accessors
		public int Channel
		{
			get {return mi_Channel;}
			set {mi_Channel = value;}
		}

		public string SerialNumber
		{
			get {return m_sSerialNumber;} 
			set {CheckModifyingWhole();m_sSerialNumber=value;}
		}

		public int Site
		{
			get {return m_iSite;}
			set {CheckModifyingWhole();m_iSite=value;}
		}

		private double m_dPercentOfFlow=100;

		public double PercentOfFlow
		{
			get { return m_dPercentOfFlow;	}
			set { CheckModifyingWhole();m_dPercentOfFlow = value;}
		}
		public CC_BaseObject P1
		{
			get {return mo_P1;} 
			set {CheckModifyingWhole();mo_P1=value;}
		}

		public CC_BaseObject P2
		{
			get {return mo_P2;} 
			set {CheckModifyingWhole();mo_P2=value;}
		}

		public CC_BaseObject PL
		{
			get {return mo_PL;} 
			// Storing PL also sets the new object's P1 to this component's P2 and its P2 to this
			// component's P1, so its ends are the reverse of ours; the value must not be null,
			// since both are written at once.
			set {CheckModifyingWhole();mo_PL=value;	mo_PL.P1 = this.P2; mo_PL.P2 = this.P1;}
		}
		#endregion

		#region Constructor
		public ChannelComponent()
		{
		}
		#endregion
	}
}
