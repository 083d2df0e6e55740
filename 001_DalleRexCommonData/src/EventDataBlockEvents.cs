using System.Collections;
using System.Collections.Specialized;
using CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// The events of an event data block.
	/// </summary>
	public partial class EventDataBlock
	{
		private ArrayList m_arEventDataEntries;

		public EventDataBlock() : this(new ArrayList(), EventDataBlockTypes.Generic)
		{
		}

		public EventDataBlock(EventDataBlockTypes eType) : this(new ArrayList(), eType)
		{
		}

		/// <summary>
		/// The block keeps the given list.
		/// </summary>
		public EventDataBlock(ArrayList arEventDataEntries, EventDataBlockTypes eType)
		{
			m_arEventDataEntries = arEventDataEntries;
			mbtType = eType;
		}

		/// <summary>
		/// The EventEntry objects of the block, in time order.
		/// </summary>
		public ArrayList EventDataEntries
		{
			get {return m_arEventDataEntries;}
			set {m_arEventDataEntries = value;}
		}

		/// <summary>
		/// The name information of the file, under the name the site checks read it by.
		/// </summary>
		public FileNameInformation objFileNameInformation
		{
			get {return FileNameInformation;}
		}

		/// <summary>
		/// The localised name of the block's type (resource "sr" + type), or the type's name when
		/// the resources lack it.
		/// </summary>
		public string TypeDescription
		{
			get
			{
				string strDescription = EventData.resMan.GetString("sr" + mbtType.ToString());
				return strDescription == null ? mbtType.ToString() : strDescription;
			}
		}

		/// <summary>
		/// Copies the parameters into ExtraParameters, replacing values of the same key; null adds
		/// nothing.
		/// </summary>
		public void AddParameters(StringDictionary objParameters)
		{
			if (objParameters == null)
				return;
			foreach (DictionaryEntry objEntry in objParameters)
				ExtraParameters[(string)objEntry.Key] = (string)objEntry.Value;
		}

		public void AddEvent(EventEntry objEvent)
		{
			m_arEventDataEntries.Add(objEvent);
		}

		/// <summary>
		/// The last read-back system event of the block, or null when there is none.
		/// </summary>
		public SystemEventEntry GetLastReadBack()
		{
			for (int i = m_arEventDataEntries.Count - 1; i >= 0; i--)
			{
				SystemEventEntry objEvent = m_arEventDataEntries[i] as SystemEventEntry;
				if (objEvent != null && objEvent.EventState == SystemEventState.LoggerReadBack)
					return objEvent;
			}
			return null;
		}
	}
}
