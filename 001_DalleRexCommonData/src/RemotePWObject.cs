/*
 * Represents a tree node whose data is fetched through an IRemoteCallback rather than held in the
 * node. Construction links the node into its parent's child list, and Data, DataCollection and
 * ContainsData each hand the node itself and a DataTypes value to the callback. The selected date
 * range defaults to the day before construction, and its setters replace values that fall outside
 * DataStart to DataEnd.
 */
using System;
using System.Collections;
using System.Resources;
using Valmebex.Utilities;

namespace DalleRex.CommonData
{
    [Serializable()]
    public class RemotePWObject : BasePWObject
	{

        /// <summary>
        /// Chains to the five-argument constructor first, so the node is already in its parent's
        /// children before the event block type is set.
        /// </summary>
        public RemotePWObject(IRemoteCallback callback, 
							  ObjectType type,
							  EventDataBlockTypes eventDataType,
							  string strName,
							  RemotePWObject parent,
                              object dataSource)
			: this(callback, type, strName, parent, dataSource)
		{
			m_EventDataBlockType = eventDataType;
		}


		private EventDataBlockTypes m_EventDataBlockType = EventDataBlockTypes.Unknown;
        public RemotePWObject(IRemoteCallback callback, 
            ObjectType type,
            string strName,
			RemotePWObject parent,
            object dataSource) : base(type, strName, parent)
        {
            m_DataSource = dataSource;
            m_Callback = callback;
            // A null parent leaves this node as a root; otherwise the node appends itself to the
            // parent's child list.
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
        }

        
        /// <summary>
        /// Long names carry the prefix and a space, for example "(R) " followed by the base long
        /// name.
        /// </summary>
        protected override string GetLongName()
        {
            return m_LongNamePrefix + " " + base.GetLongName();
        }

        private IRemoteCallback m_Callback;

        private object m_DataSource;
        public object DataSource 
        {
            get { return m_DataSource; }
            set { m_DataSource = value; }
        }

        /// <summary>
        /// The selected date range of this object
        /// </summary>
        private DateTime m_SelectedDateStart = DateTime.Now - new TimeSpan(1, 0, 0, 0, 0);
        private DateTime m_SelectedDateEnd = DateTime.Now;


        private string m_LongNamePrefix = "(R)";
        public string LongNamePrefix
        {
            get { return m_LongNamePrefix; }
            set { m_LongNamePrefix = value; }
        }

		public EventDataBlockTypes EventDataBlockType
		{
			get { return m_EventDataBlockType; }
		}

        public object Data(DataTypes dataType)
        {            
            // Need to know the type of data requested
            return m_Callback.GetData(this, dataType);
        }

        public ArrayList DataCollection(DataTypes dataType)
        {            
            // Need to know the type of data requested
            return m_Callback.GetDataCollection(this, dataType);
        }

        /// <summary>
        /// Answered by the callback for this node, like Data and DataCollection.
        /// </summary>
        public bool ContainsData(DataTypes type)
        {
            return m_Callback.ContainsData(this, type);
        }
        

        public override DateTime SelectedDataStart
        {
            get
            {
                return m_SelectedDateStart;
            }
            set
            {
                // A start outside DataStart to DataEnd snaps to DataStart; a start inside that
                // range is kept as given.
                if ((value < DataStart) || (value > DataEnd))
                {
                    m_SelectedDateStart = DataStart;
                }
                else
                {
                    m_SelectedDateStart = value;
                }
            }
        }
        public override DateTime SelectedDataEnd
        {
            get
            {
                return m_SelectedDateEnd;
            }
            set
            {
                // An end outside DataStart to DataEnd becomes DataEnd, even one lying before
                // DataStart.
                if ((value < DataStart) || (value > DataEnd))
                {
                    m_SelectedDateEnd = DataEnd;
                }
                else
                {
                    m_SelectedDateEnd = value;
                }
            }
        }
    }
}
