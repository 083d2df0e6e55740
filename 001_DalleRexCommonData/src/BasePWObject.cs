/*
 * The abstract base for objects in a site tree (root, groups, sites and their data sets). It holds
 * names, site details, optional notes and a data date range. Each object keeps a parent reference,
 * and an untyped child list is filled by whoever builds the tree. Display text is derived from the
 * object type: tool tips, type descriptions, a backslash path built by walking up the parents, and
 * long names that prefix the parent. Sorting goes through CompareTo, which a single static
 * CompareEvent handler can replace for every instance.
 */
using System;
using System.Collections.Generic;

namespace DalleRex.CommonData
{
    [Serializable]
    public abstract class BasePWObject : IComparable
    {
        #region Data Fields
        /// <summary>
        /// Set by the constructor without adding this object to the parent's Children. Only the
        /// Parent setter keeps both sides in step.
        /// </summary>
        private BasePWObject m_Parent;
        private ObjectType m_DataType;
        private ObjectType m_SubDataType;

        /// <summary>
        /// Holds BasePWObject items, although the ArrayList doesn't enforce it. ChildExists casts
        /// every element to BasePWObject.
        /// </summary>
        protected System.Collections.ArrayList m_Children = new System.Collections.ArrayList();
        private bool m_IsExpanded;
        private String m_Notes;
        #endregion Data Fields


        #region Members
        private String m_LoggerFamily = "";
        private String m_phoneNumber = "";
        private String m_strName = "";
        /// <summary>
        /// A value of zero ticks, DateTime.MinValue, marks a date that hasn't been set.
        /// </summary>
        private DateTime m_DataStart = new DateTime(0);
        private DateTime m_DataEnd = new DateTime(0);
        private String m_SerialNumber = string.Empty;
        private String m_SiteID = string.Empty;
        #endregion Members


        #region Properties
        /// <summary>
        /// Moves this object from the old parent's Children to the new one's. Both the current
        /// parent and the new value must be non-null, or a NullReferenceException is thrown.
        /// </summary>
        public BasePWObject Parent
        {
            get { return m_Parent; }
            set
            {
                m_Parent.m_Children.Remove(this);
                m_Parent = value;
                m_Parent.m_Children.Add(this);
            }
        }
        public ObjectType DataObjectType
        {
            get{return m_DataType;}
        }
        public ObjectType SubDataObjectType
        {
            get { return m_SubDataType; }
            set { m_SubDataType = value; }
        }
        public String Notes
        {
            get { return m_Notes; }
            set { m_Notes = value; }
        }
        public DateTime DataStart
        {
            get{return m_DataStart;}
            set{m_DataStart = value;}
        }
        public DateTime DataEnd
        {
            get { return m_DataEnd; }
            set { m_DataEnd = value; }
        }
        public virtual String ToolTipText
        {
            get
            {
                // Only Site objects get a detailed tip. Every other type shows just its Name.
                switch (this.DataObjectType)
                {
                    case ObjectType.Site:
                        // The "DeltaSeries" family is shown with its localized name. Any other
                        // family name is shown as stored.
                        String loggerFamily = LoggerFamily.Equals("DeltaSeries") ? DalleRex.CommonData.Language.srDeltaSeries : LoggerFamily;
                        String information = String.Format("{0} {1}",loggerFamily, Name);
                        // The phone, site ID and serial number lines are each added only when that
                        // value is non-empty. Each starts on a new line with a tab before the
                        // colon.
                        if (!String.IsNullOrEmpty(this.PhoneNumber))
                            information += String.Format("\r\n {0}\t : {1}", DalleRex.CommonData.Language.srMob, this.PhoneNumber);
                        if (!String.IsNullOrEmpty(this.SiteID))
                            information += String.Format("\r\n {0}\t : {1}", DalleRex.CommonData.Language.srSiteID, this.SiteID);
                        if(!string.IsNullOrEmpty(this.SerialNumber))
                            information += String.Format("\r\n {0}\t : {1}", DalleRex.CommonData.Language.srSerial, this.SerialNumber);
                        return information ;
                    default:
                        return this.Name;
                }
            }
        }
        /// <summary>
        /// Types not listed in the switch give an empty string.
        /// </summary>
        public String DataObjectTypeDesc
        {
            get
            {
                String desc = "";
                switch (DataObjectType)
                {
                    case ObjectType.Root:
                        desc = "Root";
                        break;
                    case ObjectType.Group:
                        desc = "Group";
                        break;
                    case ObjectType.SubGroup:
                        desc = "Sub Group";
                        break;
                    case ObjectType.Site:
                        desc = "Site";
                        break;
                    case ObjectType.LoggedData:
                        desc = "Logged Data";
                        break;
                    case ObjectType.SetupData:
                        desc = "Setup Data";
                        break;
                    case ObjectType.EventData:
                        desc = "Event Data";
                        break;
                }
                return desc;
            }
        }
        public String Name
        {
            get 
            { 
                return m_strName; 
            }
            set 
            { 
                m_strName = value; 
            }
        }
        public String Path
        {
            get
            {
                String path = "";
                // Walks from the parent up to the root, putting each ancestor in front. An
                // ancestor whose type value is above SubGroup contributes its Name, and the others
                // contribute their type description. For example, a parent named N ranked above
                // SubGroup, under an ancestor of type Group, gives "Group\N\". The trailing
                // backslash lets FullName simply append Name.
                for (BasePWObject pwObject = this.Parent; pwObject != null; pwObject = pwObject.Parent)
                    path = String.Format("{0}\\{1}", ((int)pwObject.DataObjectType > (int)ObjectType.SubGroup) ? pwObject.Name : pwObject.DataObjectTypeDesc, path);
                return path;
            }
        }
        public String FullName
        {
            get { return Path + Name; }
        }
        public String LongName
        {
            get { return GetLongName(); }
        }
        public String LoggerFamily
        {
            get { return this.m_LoggerFamily; }
            set { this.m_LoggerFamily = value; }
        }
        public string PhoneNumber
        {
            get { return this.m_phoneNumber; }
            set { this.m_phoneNumber = value; }
        }
        public String SerialNumber
        {
            get { return m_SerialNumber; }
            set { m_SerialNumber = value; }
        }
        public String SiteID
        {
            get { return m_SiteID; }
            set { m_SiteID = value; }
        }
        /// <summary>
        /// If Children has been set to null, reading it replaces it with a new empty list.
        /// </summary>
        public System.Collections.ArrayList Children
        {
            get 
            {
                if (this.m_Children == null)
                    this.m_Children = new System.Collections.ArrayList();

                return this.m_Children; 
            }
            set { this.m_Children = value; }
        }
        public Boolean IsExpanded { get { return m_IsExpanded; } set { m_IsExpanded = value; } }
        #endregion Properties


        #region Constructors
        protected BasePWObject(ObjectType a_enuObjectType, String a_strName, BasePWObject a_objParentPWObject)
        {
            m_DataType = a_enuObjectType;
            m_strName = a_strName;
            m_Parent = a_objParentPWObject;
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// This function returns the site object associated with this object. 
        /// If this object is a site object it will return itself, otherwise it will return the parents site.
        /// </summary>
        /// <returns></returns>
        public BasePWObject GetAssociatedSite()
        {
            BasePWObject associatedSite = null;
            // Relies on the ObjectType order. Types ranked above Site are taken to sit directly
            // under their site, and types ranked below Site return null.
            if ((int)DataObjectType > (int)ObjectType.Site)
                associatedSite = Parent;
            else if (DataObjectType == ObjectType.Site)
                associatedSite = this;
            return associatedSite;
        }		
		#endregion Methods

        #region Overrides
        public override string ToString()
        {
            return Name;
        }
        #endregion Overrides


        #region CompareEvent
        /// <summary>
        /// A static event, so a handler attached once changes the sort order of every BasePWObject.
        /// </summary>
        public delegate int CompareEventHandler(BasePWObject objPWObject1, BasePWObject objPWObject2);
        static public event CompareEventHandler CompareEvent;
        #endregion Compare Event

        #region IComparable Members
        public int CompareTo(Object obj)
        {
            // With no handler, objects sort by a culture-aware comparison of their names, and a
            // non-BasePWObject argument throws on the cast. With a handler, such an argument is
            // passed as null.
            if (CompareEvent == null)
                return this.ToString().CompareTo(((BasePWObject)obj).ToString());
            else
                return CompareEvent(this, obj as BasePWObject);
        }
        #endregion

        #region DateTest
        /// <summary>
        /// Subclasses supply the date range picked for display or export, kept apart from DataStart
        /// and DataEnd.
        /// </summary>
        public abstract DateTime SelectedDataStart
        {
            get;
            set;
        }
        public abstract DateTime SelectedDataEnd
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// For types ranked above Site the parent's name is put in front. A data set named "Logged"
        /// under site "North" gives "North - Logged".
        /// </summary>
        protected virtual String GetLongName()
        {
            String longName = this.Name;
            if ((int)DataObjectType > (int)ObjectType.Site)
                longName = String.Format("{0} - {1}", Parent.Name, longName);
            return longName;
        }

        /// <summary>
        /// Check if the node or one of the nodes children is equal to the supplied parameter
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        public Boolean ChildExists(BasePWObject child)
        {
            foreach (BasePWObject obj in this.m_Children)
            {
                if (obj == child)
                    return true;

                if (obj.ChildExists(child))
                    return true;
            }
            return false;
        }
    }
}
