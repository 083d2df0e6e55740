using System;
using System.Xml;

namespace DalleRex.CommonData
{
	/// <summary>
	/// One event of an event data block. EventData reads and writes the Time and Type attributes;
	/// each kind of entry loads and saves its own fields as further attributes of the same element.
	/// </summary>
	public abstract class EventEntry
	{
		private EventType m_eEventType;
		private DateTime m_dtEventTime;

		protected EventEntry(EventType eEventType)
		{
			m_eEventType = eEventType;
		}

		public EventType EventType
		{
			get {return m_eEventType;}
			set {m_eEventType = value;}
		}

		public DateTime EventTime
		{
			get {return m_dtEventTime;}
			set {m_dtEventTime = value;}
		}

		/// <summary>
		/// Reads this entry's own attributes; a missing attribute keeps the current value.
		/// </summary>
		public virtual void LoadXMLData(XmlElement objEventElement)
		{
		}

		/// <summary>
		/// Writes this entry's own attributes.
		/// </summary>
		public virtual void SaveXMLData(XmlElement objEventElement)
		{
		}

		/// <summary>
		/// The enum value named by the attribute (ignoring case), or eDefault when it is missing.
		/// </summary>
		protected static T GetEnumAttribute<T>(XmlElement objEventElement, string strName, T eDefault)
		{
			if (!objEventElement.HasAttribute(strName))
				return eDefault;
			return (T)Enum.Parse(typeof(T), objEventElement.GetAttribute(strName), true);
		}
	}

	/// <summary>
	/// An event that belongs to one channel of the logger.
	/// </summary>
	public abstract class ChannelEventEntry : EventEntry
	{
		private string m_strChannel = "";

		protected ChannelEventEntry(EventType eEventType) : base(eEventType)
		{
		}

		public string Channel
		{
			get {return m_strChannel;}
			set {m_strChannel = value == null ? "" : value;}
		}

		/// <summary>
		/// An entry without its own Channel attribute takes the channel of its EventData element.
		/// </summary>
		public override void LoadXMLData(XmlElement objEventElement)
		{
			base.LoadXMLData(objEventElement);
			XmlElement objParent = objEventElement.ParentNode as XmlElement;
			if (objEventElement.HasAttribute(EventData.CHANNEL))
				Channel = objEventElement.GetAttribute(EventData.CHANNEL);
			else if (objParent != null && objParent.HasAttribute(EventData.CHANNEL))
				Channel = objParent.GetAttribute(EventData.CHANNEL);
		}

		public override void SaveXMLData(XmlElement objEventElement)
		{
			base.SaveXMLData(objEventElement);
			objEventElement.SetAttribute(EventData.CHANNEL, Channel);
		}
	}

	/// <summary>
	/// A digital input of a channel changed level.
	/// </summary>
	public class ChangeOfStateEventEntry : ChannelEventEntry
	{
		private ChangeOfStateEventState m_eEventState = ChangeOfStateEventState.Unknown;
		private EventDataBlockTypes m_eDataBlockType = EventDataBlockTypes.Generic;
		// True when the change raised an alarm.
		private bool m_bAlarm;

		public ChangeOfStateEventEntry() : base(EventType.ChangeOfState)
		{
		}

		public ChangeOfStateEventEntry(DateTime dtEventTime, ChangeOfStateEventState eEventState, string strChannel, bool bAlarm) : this()
		{
			EventTime = dtEventTime;
			m_eEventState = eEventState;
			Channel = strChannel;
			m_bAlarm = bAlarm;
		}

		public ChangeOfStateEventState EventState
		{
			get {return m_eEventState;}
		}

		/// <summary>
		/// The kind of block (pump, rain gauge...) the entry belongs in; it comes from the block,
		/// so it is not saved with the entry.
		/// </summary>
		public EventDataBlockTypes DataBlockType
		{
			get {return m_eDataBlockType;}
			set {m_eDataBlockType = value;}
		}

		public override void LoadXMLData(XmlElement objEventElement)
		{
			base.LoadXMLData(objEventElement);
			m_eEventState = GetEnumAttribute(objEventElement, "State", m_eEventState);
			if (objEventElement.HasAttribute("Alarm"))
				m_bAlarm = bool.Parse(objEventElement.GetAttribute("Alarm"));
		}

		public override void SaveXMLData(XmlElement objEventElement)
		{
			base.SaveXMLData(objEventElement);
			objEventElement.SetAttribute("State", m_eEventState.ToString());
			objEventElement.SetAttribute("Alarm", m_bAlarm.ToString());
		}
	}

	/// <summary>
	/// The logger was programmed, reprogrammed or read back.
	/// </summary>
	public class SystemEventEntry : EventEntry
	{
		private SystemEventState m_eEventState = SystemEventState.Unknown;

		public SystemEventEntry() : base(EventType.System)
		{
		}

		public SystemEventState EventState
		{
			get {return m_eEventState;}
		}

		public override void LoadXMLData(XmlElement objEventElement)
		{
			base.LoadXMLData(objEventElement);
			m_eEventState = GetEnumAttribute(objEventElement, "State", m_eEventState);
		}

		public override void SaveXMLData(XmlElement objEventElement)
		{
			base.SaveXMLData(objEventElement);
			objEventElement.SetAttribute("State", m_eEventState.ToString());
		}
	}

	/// <summary>
	/// Something happened to the logger's data memory (buffer full, alternate logging...).
	/// </summary>
	public class DataLoggingEventEntry : EventEntry
	{
		private DataLoggingEventState m_eEventState = DataLoggingEventState.Unknown;

		public DataLoggingEventEntry() : base(EventType.DataLogging)
		{
		}

		public override void LoadXMLData(XmlElement objEventElement)
		{
			base.LoadXMLData(objEventElement);
			m_eEventState = GetEnumAttribute(objEventElement, "State", m_eEventState);
		}

		public override void SaveXMLData(XmlElement objEventElement)
		{
			base.SaveXMLData(objEventElement);
			objEventElement.SetAttribute("State", m_eEventState.ToString());
		}
	}

	/// <summary>
	/// A channel's reading crossed a configured threshold.
	/// </summary>
	public class ThresholdEventEntry : ChannelEventEntry
	{
		public ThresholdEventEntry() : base(EventType.Threshold)
		{
		}
	}

	/// <summary>
	/// A noise event on a channel.
	/// </summary>
	public class NoiseEventEntry : ChannelEventEntry
	{
		public NoiseEventEntry() : base(EventType.Noise)
		{
		}
	}

	/// <summary>
	/// An alarm raised on a channel.
	/// </summary>
	public class PhocusAlarmEventEntry : ChannelEventEntry
	{
		public PhocusAlarmEventEntry() : base(EventType.Alarm)
		{
		}
	}
}
