using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Resources;
using Valmebex.Utilities;


namespace DalleRex.CommonData
{
    /// <summary>
    /// Class based on BasePWObject.
    /// It holds the data tree of groups, sites and logging functions.
    /// </summary>
    [Serializable]
    public class PWObject : BasePWObject
    {
        /// <summary>
        /// A reference node points at the node it mirrors; IsReferenced is true exactly when this
        /// is set.
        /// </summary>
        public PWObject ReferencedParent { get; set; } //The parent node of which this node is a reference
        public List<PWObject> ReferencedChildren { get; private set; }
        public bool IsReferenced { get { return ReferencedParent != null; } }
        public bool HasReferencedChildren { get { return ReferencedChildren.Count > 0; } }

        public string Location { get; set; }
        public static bool M_bIsDalleRex = false;
        private Valmebex.Utilities.GenericDictionary m_CustomValues = null;
        private ValmebexPoint m_Cordinates = null;
        public ArrayList m_ForwardDerivedSites = new ArrayList();
        public ArrayList m_BackwardDerivedSites = new ArrayList();

        public delegate void OnEventDelegate(PWObject pwObject, EventData eventData);

        /// <summary>
        /// Usage: OnEventHandler(PWObject pwObject, EventData eventData)
        /// pwObject -> the object raising the event
        /// eventData -> the event data
        /// </summary>
        public event OnEventDelegate OnEvent;

        protected PWObject(ObjectType a_enuObjectType, string a_strName, PWObject a_objParentPWObject)
            : base (a_enuObjectType, a_strName, a_objParentPWObject)
        {
            // Initialised here so HasReferencedChildren can read Count without a null check.
            ReferencedChildren = new List<PWObject>();
        }

        public void CallOnEvent(EventData eventData)
        {
            if (OnEvent != null)
            {
                OnEvent(this, eventData);
            }
        }

        /// <summary>
        /// This method is used by any module (off line or on-line) in this
        /// application to recieve custom double click events from the tree
        /// </summary>
        /// <param name="pwObject">The node that was cicked</param>
        public delegate void OnLoggerClickDel(PWObject pwObject);
        public static event OnLoggerClickDel OnLoggerClicked;
        public static void CallOnLoggerClicked(PWObject pwObject)
        {
            if (OnLoggerClicked != null)
            {
                OnLoggerClicked(pwObject);
            }
        }

        //Call this to initiate a drag event on any module (off line or on-line)
        //used in this application
        public delegate void OnDragStartDelegate(PWObject pwObject);
        public static event OnDragStartDelegate OnDragStart;
        public static void CallOnDragStart(PWObject pwObject)
        {
            if (OnDragStart != null)
            {
                OnDragStart(pwObject);
            }
        }
        
        /// <summary>
        /// Null clears the map position; OnSave then removes the saved coordinate section.
        /// </summary>
        public void SetCoordinates(ValmebexPoint point)
        {
            m_Cordinates = point;
        }

        public ValmebexPoint GetCoordinates()
        {
            return m_Cordinates;   
        }


        /// <summary>
        /// Created on first read, so the getter never returns null unless null was assigned through
        /// the setter.
        /// </summary>
        public Valmebex.Utilities.GenericDictionary CustomValues
        {
            get
            {
                if (m_CustomValues == null)
                {
                    m_CustomValues = new Valmebex.Utilities.GenericDictionary();
                }
                return m_CustomValues;
            }
            set
            {
                m_CustomValues = value;
            }
        }

        /// <summary>
        /// Returns True if the parent of this object is a derived site
        /// </summary>
        public bool IsFromDerivedSite()
        {
            PWObject parentObject = Parent as PWObject;
            return parentObject != null && parentObject.IsDerivedSite;
        }

        #region Overrides
        private bool m_bIsDerivedSite = false;

        /// <summary>
        /// Retreives the tooltiptext for the respective nodes.
        /// Useful as this is the text that is shown when placing the pointer
        /// over a logger node.
        /// </summary>
        public override string ToolTipText
        {
            get
            {
                string text = base.ToolTipText;
                if (GetCoordinates() != null)
                    text += "\n" + GetCoordinates().ToString();
                return text;
            }
        }

        /// <summary>
        /// Returns True if the PW Object is actually a derived logger
        /// </summary>
        public bool IsDerivedSite
        {
            get { return m_bIsDerivedSite; }
            set { m_bIsDerivedSite = value; }
        }

        /// <summary>
        /// Override the original DateTime Setting property to pass it to children.
        /// </summary>
        private DateTime m_dtSelectedDataStart = new DateTime(0);
        /// <summary>
        /// Setting the value on one node pushes it to this node and every descendant through
        /// RecurseObjects.
        /// </summary>
        public override DateTime SelectedDataStart
        {
            get { return m_dtSelectedDataStart; }
            set 
            {
                m_dtSelectedDataStart = value;
                // The handlers return null, so the recursion never stops early and reaches the
                // whole subtree.
                RecurseObjects(new RecurseObjectsHandler(SetSelectedDataStart), this);
            }
        }

        /// <summary>
        /// Override the original DateTime Setting property to pass it to children.
        /// </summary>
        private DateTime m_dtSelectedDataEnd = new DateTime(0);
        public override DateTime SelectedDataEnd
        {
            get { return m_dtSelectedDataEnd; }
            set
            {
                m_dtSelectedDataEnd = value;
                RecurseObjects(new RecurseObjectsHandler(SetSelectedDataEnd), this);
            }
        }
        #endregion Overrides


        
        public static PWObject Create(ObjectType a_enuObjectType, string a_strName, PWObject a_objParentPWObject)
        {            
            return Create(a_enuObjectType, a_strName, a_objParentPWObject, false);
        }

        /// <summary>
        /// The new node is added to its parent's children and the list is re-sorted, so sibling
        /// order stays sorted after every insert.
        /// </summary>
        public static PWObject Create(ObjectType a_enuObjectType, string a_strName, PWObject a_objParentPWObject, bool isExpanded)
        {
            PWObject newObject = new PWObject(a_enuObjectType, a_strName, a_objParentPWObject);            
            newObject.IsExpanded = isExpanded;
            if (newObject.Parent != null)
            {
                newObject.Parent.Children.Add(newObject);
                newObject.Parent.Children.Sort();
            }
            return newObject;
        }

               

        /// <summary>
        /// Determinse if a node is a Site type node
        /// </summary>
        /// <returns></returns>
        public bool IsSite()
        {
            return (DataObjectType == ObjectType.Site);
        }

        /// <summary>
        /// Determines if a node is a logging function node
        /// </summary>
        /// <returns></returns>
        public bool IsLoggingFunction()
        {
            return (DataObjectType == ObjectType.LoggedData);
        }

        /// <summary>
        /// Determins if a node is a end or leaf node
        /// </summary>
        /// <returns></returns>
        public bool IsLeafNode()
        {
            return (DataObjectType == ObjectType.SetupData) ||
                (DataObjectType == ObjectType.LoggedData)   ||
                (DataObjectType == ObjectType.EventData);
        }

        public PWObject GetObjectOfType(object[] types) {
            return GetObjectOfType(this, types);
        }

        /// <summary>
        /// Nodes count as equal when their full names match, even if they are different instances.
        /// </summary>
        public bool IsEqualTo(PWObject pwObject) {
            return (pwObject != null && this.FullName == pwObject.FullName);
        }

        /// <summary>
        /// Walks up from the given node through its parents and returns the first node whose type
        /// is in the list, or null at the root.
        /// </summary>
        public PWObject GetObjectOfType(PWObject pwObject, object[] types) {
            if (pwObject != null) {
                foreach (ObjectType type in types) {
                    if (pwObject.DataObjectType == type) {
                        return pwObject;
                    }
                }
                return GetObjectOfType(pwObject.Parent as PWObject, types);
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Returns the name of the file containing derived site data for a given name
        /// </summary>
        /// <returns></returns>
        public static string GetDerivedSiteFileName(string name)
        {
            return name + ".DerivedSite.xml";
        }

        /// <summary>
        /// Organizes how a file name looks in the tree. This may
        /// need to be customized for a custom node to be included in the tree.
        /// </summary>
        /// <returns>The node path as a string representing the directory</returns>
        public override string ToString()
        {
            return FullName;
        }

        /// <summary>
        /// Clones the datastructure and return a clone
        /// </summary>
        /// <returns>Clone of the data structure</returns>
        public PWObject Clone()
        {
            // The copy is shallow, so it shares its child list, derived site lists, custom values
            // and coordinates with the original.
            return MemberwiseClone() as PWObject;
        }
        

        /// <summary>
        /// Called by child objects that need to select objects based on a predicate
        /// </summary>
        /// <param name="pwObject">The object to be tested</param>
        /// <returns></returns>
        public delegate bool PredicateDelegate(PWObject pwObject);

        /// <summary>
        /// All objects can call the Select function at the root to select objects based on a
        /// specifed predicate
        /// </summary>
        /// <param name="Predicate">Predicate to be used to make selection</param>
        /// <returns>Selected objects.</returns>
        public List<PWObject> Select(PredicateDelegate Predicate, bool bDerivedSites)
        {
            // The starting node is tested too, so it can appear first in the result.
            List<PWObject> objSelectedObjects = new List<PWObject>();

            //  Check to see if this object conforms to the expression PWObject...
            if (Predicate(this))
            {
                objSelectedObjects.Add(this);
            }
            
            //  Go through each of the children and repeat the procedure for each..
            SelectChildren(Predicate, bDerivedSites, objSelectedObjects);

            return objSelectedObjects;
        }

        public PWObject SelectChild(PredicateDelegate Predicate)
        {
            foreach (PWObject childObject in m_Children)
            {
                if (Predicate(childObject))
                {
                    return childObject;
                }
            }
            return null;
        }

        private void SelectChildren(PredicateDelegate Predicate, bool bDerivedSites, List<PWObject> list)
        {
            // With bDerivedSites set, the walk follows forward derived sites instead of children;
            // a logging function node uses its parent's list, so it needs a parent that is a
            // PWObject.
            foreach (PWObject childObject in
                bDerivedSites ? IsLoggingFunction() ? (Parent as PWObject).m_ForwardDerivedSites : m_ForwardDerivedSites : m_Children)
            {
                // The Contains check stops a node reached by two paths from being listed twice,
                // but its subtree is still walked again each time.
                if (Predicate(childObject) && !list.Contains(childObject))
                {
                    list.Add(childObject);
                }
                childObject.SelectChildren(Predicate, bDerivedSites, list);
            }
        }
        

        /// <summary>
        /// The following delegate is used in an OnRecurseObjectsHandler method - we declare the type...
        /// </summary>
        /// <param name="a_objPWObject">The child object that this delegate has finally been passed to</param>
        /// <param name="a_objData">The data that has been filtered from the root object - and is ready to be passed to the child</param>
        public delegate PWObject RecurseObjectsHandler(PWObject a_objPWObject, object a_objData);

        /// <summary>
        /// This procedure is called by the root and then cascades down the tree... provided a contective
        /// OnRecurseObjectsHandler is passed into it ... that the object fires it's contects upon the current
        /// object
        /// </summary>
        /// <param name="OnRecurseObjectsHandler"></param>
        /// <returns></returns>
        public PWObject RecurseObjects(RecurseObjectsHandler OnRecurseObjectsHandler, object a_objData)
        {
            // Stops at the first node for which the handler returns something non-null, searching
            // depth first with this node before its children.
            PWObject objFoundPWObject = null;

            //  Check to see if this object conforms to the expression PWObject...
            objFoundPWObject = OnRecurseObjectsHandler(this, a_objData);
            if (objFoundPWObject == null && m_Children != null)
            {                
                //  Not this object - then try the children
                foreach (object childObject in m_Children)
                {
                    objFoundPWObject = (childObject as PWObject).RecurseObjects(OnRecurseObjectsHandler, a_objData);
                    if (objFoundPWObject != null)
                        break;
                }
            }
            return objFoundPWObject;
        }

        
        /// <summary>
        /// The data argument is the node where the change started; every visited node copies its
        /// value.
        /// </summary>
        private PWObject SetSelectedDataStart(PWObject a_objPWObject, object a_objOriginatingPWObject)
        {
            a_objPWObject.m_dtSelectedDataStart = (a_objOriginatingPWObject as PWObject).SelectedDataStart;
            return null;
        }

        private PWObject SetSelectedDataEnd(PWObject a_objPWObject, object a_objOriginatingPWObject)
        {
            a_objPWObject.m_dtSelectedDataEnd = (a_objOriginatingPWObject as PWObject).SelectedDataEnd;
            return null;
        }

      
        /// <summary>
        /// Assigning each property to itself pushes the current dates down to all descendants.
        /// </summary>
        public void UpdateSelectedChildDates()
        {
            // Call getters and setters to ensure types are valid, etc..
            SelectedDataStart = SelectedDataStart;
            SelectedDataEnd = SelectedDataEnd;
        }        

        /// <summary>
        /// Only site nodes read coordinates; other node types keep whatever coordinates they
        /// already hold.
        /// </summary>
        public void OnLoad(XmlDocument xmlDocument)
        {
            if (DataObjectType == ObjectType.Site)
            {
                m_Cordinates = ValmebexPoint.OnLoad(xmlDocument);
            }
        }

        public void OnSave(XmlDocument xmlDocument)
        {
            if (m_Cordinates != null)
            {
                m_Cordinates.OnSave(xmlDocument);
            }
            else
            {
                RemoveSiteProperty(xmlDocument, ValmebexPoint.M_ConfigSectionName);
            }
        }

        /// <summary>
        /// Returns only the first matching section, or null when the section is missing.
        /// </summary>
        public static Dictionary<string, string> LoadProperties(XmlDocument doc, string sectionName, bool bAttributes) {
            List<Dictionary<string, string>> list = BaseLoadProperties(doc, sectionName, bAttributes);
            if (list == null || list.Count == 0) {
                return null;
            }
            return list[0];
        }

        /// <summary>
        /// Returns one dictionary per matching section, each keyed by attribute or child element
        /// name; null when the document has no element with that name.
        /// </summary>
        public static List<Dictionary<string, string>> BaseLoadProperties(XmlDocument doc, string sectionName, bool bAttributes) {
            XmlNodeList xnList = doc.GetElementsByTagName(sectionName);
            if (xnList == null || xnList.Count == 0)
            {
                return null;
            }

            // Iterate through configuration sections
            List<Dictionary<string, string>> properties = new List<Dictionary<string, string>>();
            // Sections are looked for only as direct children of the first LoggerConfig element,
            // so a same-named element elsewhere makes the result non-null but possibly empty.
            XmlElement loggerConfigElement = doc.GetElementsByTagName("LoggerConfig")[0] as XmlElement;
            foreach (XmlElement element in loggerConfigElement)
            {
                if (element.Name != sectionName) {
                    continue;
                }
                Dictionary<string, string> property = new Dictionary<string, string>();
                if (bAttributes) {
                    foreach (XmlNode node in element.Attributes)
                    {
                        // Undoes the ampersand escaping done on save, so values round-trip.
                        string value = (node.Value.Clone() as string).Replace("&amp;", "&");
                        property[node.Name] = value;
                    }
                }
                else
                {
                    // In element mode a repeated child name keeps the last value.
                    foreach (XmlNode node in element)
                    {
                        string value = (node.InnerText.Clone() as string).Replace("&amp;", "&");
                        property[node.Name] = value;
                    }
                }
                properties.Add(property);
            }
            return properties;
        }

        public static void SaveSiteProperties(XmlDocument doc, Dictionary<string, string> properties,
            string sectionName, bool bAttributes) 
        {
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            list.Add(properties);
            BaseSaveSiteProperties(doc, list, sectionName, bAttributes);
        }

        public static void RemoveSiteProperty(XmlDocument doc, string sectionName)
        {
            // Matches are gathered first and removed afterwards, because removing nodes while
            // enumerating the parent would break the enumeration.
            XmlElement loggerConfigElement = doc.GetElementsByTagName("LoggerConfig")[0] as XmlElement;
            List<XmlElement> sections = new List<XmlElement>();
            foreach (XmlElement element in loggerConfigElement)
            {
                if (element.Name == sectionName) {
                    sections.Add(element);
                }
            }
            foreach (XmlElement element in sections)
            {
                loggerConfigElement.RemoveChild(element);
            }
        }

        public static void BaseSaveSiteProperties(XmlDocument doc, List<Dictionary<string, string>> properties, 
            string sectionName, bool bAttributes)
        {
            XmlElement loggerConfigElement = doc.GetElementsByTagName("LoggerConfig")[0] as XmlElement;
            
            // Any existing sections with this name are cleared first, so a save replaces them
            // rather than adding to them.
            RemoveSiteProperty(doc, sectionName);
            foreach (Dictionary<string, string> property in properties)
            {
                XmlElement element = doc.CreateElement(sectionName);
                loggerConfigElement.AppendChild(element);
                
                foreach (string key in property.Keys)
                {
                    // Ampersands are escaped by hand on top of the escaping the XML writer already
                    // does; loading reverses it.
                    string value = (property[key].Clone() as string).Replace("&", "&amp;");
                    if (bAttributes)
                    {
                        XmlAttribute attribute = doc.CreateAttribute(key);
                        attribute.Value = value;
                        element.Attributes.Append(attribute);
                    }
                    else
                    {
                        XmlElement prop = doc.CreateElement(key);
                        prop.InnerText = value;
                        element.AppendChild(prop);
                    }
                }
            }
        }

        public List<PWObject> GetMappedLoggers()
        {
            return GetLoggers().FindAll(delegate(PWObject pwObject2) { return pwObject2.GetCoordinates() != null; } );
        }

        public List<PWObject> GetLoggers()
        {
            return Select (delegate(PWObject pwObject2) { return pwObject2.DataObjectType == ObjectType.Site; }, false);
        }

        /// <summary>
        /// Returns the midpoint of the bounding box of all mapped sites, or null when none are
        /// mapped. Example: latitudes 10 and 20 give 15.
        /// </summary>
        public ValmebexPoint GetMapCentre()
        {
            List<PWObject> loggers = GetMappedLoggers();
            if (loggers.Count == 0) {
                return null;
            }

            double maxLatitude = double.MinValue, maxLongitutde = double.MinValue;
            double minLatitude = double.MaxValue, minLongitutde = double.MaxValue;
            foreach (PWObject logger in loggers) {
                maxLatitude = logger.GetCoordinates().m_latitude > maxLatitude ? logger.GetCoordinates().m_latitude : maxLatitude;
                maxLongitutde = logger.GetCoordinates().m_longitude > maxLongitutde ? logger.GetCoordinates().m_longitude : maxLongitutde;
                minLatitude = logger.GetCoordinates().m_latitude < minLatitude ? logger.GetCoordinates().m_latitude : minLatitude;
                minLongitutde = logger.GetCoordinates().m_longitude < minLongitutde ? logger.GetCoordinates().m_longitude : minLongitutde;
            }
            // The last two arguments are passed as 0.
            return new ValmebexPoint(minLatitude + (maxLatitude - minLatitude) / 2,
                                minLongitutde + (maxLongitutde - minLongitutde) / 2, 0 , 0);
        }

        //can only drag Non-derived loggers that don't currently have a mapped coordinate value
        public bool CanDragToMap() {
            return DataObjectType == ObjectType.Site && !IsDerivedSite && m_Cordinates == null;
        }

        
        /// <summary>
        /// The root can always be mapped; a group can be mapped when any node under it has
        /// coordinates; a plain site only when it has its own coordinates; derived sites and other
        /// types never.
        /// </summary>
        public bool CanMap()
        {
            bool bCanMap = false;
            if (DataObjectType == ObjectType.Root) {
                bCanMap = true;
            }
            else if (DataObjectType == ObjectType.Group || DataObjectType == ObjectType.SubGroup) {
                bCanMap = Select(delegate(PWObject pwObject2) { return pwObject2.GetCoordinates() != null; }, false).Count > 0;
            }
            else if (DataObjectType == ObjectType.Site) {
                if (!IsDerivedSite) {
                    bCanMap = m_Cordinates != null;
                }
            }
            return bCanMap;
        }
    }

    /// <summary>
    /// Orders tree nodes by object type first and then by name.
    /// </summary>
    public class PWObjectNodeSorter : IComparer {
        public int Compare(Object x, Object y)
        {
            BasePWObject pwObjectX = (x as TreeNode).Tag as BasePWObject;
            BasePWObject pwObjectY = (y as TreeNode).Tag as BasePWObject;

            // A node without a data object sorts before one with it; two without are equal.
            if (null == pwObjectX)
                return (null == pwObjectY) ? 0 : -1;
            if (null == pwObjectY)
                return 1;

            if (pwObjectX.DataObjectType < pwObjectY.DataObjectType)
                return -1;

            else if (pwObjectX.DataObjectType > pwObjectY.DataObjectType)
                return 1;

            return string.Compare(pwObjectX.Name, pwObjectY.Name);
        }

    }
}
