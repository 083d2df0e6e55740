/*
 * Reads and writes a data logger's configuration as XML, and tracks the same values as properties.
 * LoadXMLData parses a document under a fixed en-GB thread culture. It checks the PWCML header and
 * its namespace version, reads the Site and LoggerConfig elements, then builds one ChannelConfig
 * per Channel element through the virtual type and argument hooks. GetXMLData goes the other way:
 * it reopens FileName when that file exists and updates or creates each element in place, so that
 * elements this class does not write survive. Subclasses extend both directions through the
 * custom-section and Finished hooks, which can reach the document through XMLDocument only while a
 * load or save is running.
 */
using System;
using System.Collections;
using System.Xml ;
using System.Resources ;
using System.Reflection ;
using System.Windows.Forms ;
using System.IO ;
using System.Globalization ;
using System.Threading ;
using Valmebex.Utilities ;

using DalleRex.CommonLib ;

namespace DalleRex.CommonData
{
  /// <summary>
  /// Manages the configuration of a data logger
  /// </summary>
  public class LoggerConfig : PropertyChangeTracker
  {
    #region Member Variables
    /// <summary>
    /// Default Culture for configuration files
    /// </summary>
    public const string DEFAULT_CULTURE = "en-GB";
    /// <summary>
    /// Supplies the localized exception messages and the save prompt, looked up by resource key.
    /// </summary>
    public static ResourceManagerEx commonDataResourceManager = new ResourceManagerEx("DalleRex.CommonData.Language", Assembly.GetExecutingAssembly());
    /// <summary>
    /// Used only for its NumberFormat when parsing doubles in GetXMLAttributeDouble.
    /// </summary>
    private static LanguageConversion lc = new LanguageConversion();

    private string  m_strFileName = "" ;
    private string  m_strSiteName = "" ;
    private string  m_strLoggerFamily = "" ;
    private string  m_strDescription = "" ;
    private string  m_strPhoneNumber = "" ;
    private string  m_strNotes = "" ;

    private string m_strSerialNumber = "";
    private string m_strSiteID = ""; 
    private string m_strHardwareVersion = "";
    private string m_strSoftwareVersion = ""; 
    private XmlDocument m_objXMLDocument;
    private string m_strVirtualSiteName = "";
    private bool m_blnAutoExport = false ;

    /// <summary>
    /// Read from and written to the HasVirtualSite attribute of the VirtualSite element.
    /// </summary>
    private bool m_blnHasVirtualSite = false;
    /// <summary>
    /// The version of the config file read from its namespace.
    /// </summary>
    public double ConfigVersion = XML_VERSION;
    
    /// <summary>
    /// A collection of channel configurations 
    /// </summary>
    public ChannelConfigList Channels = new ChannelConfigList();

    /// <summary>
    /// XML version
    /// </summary>
    public const double XML_VERSION = 1.05;

    /// <summary>
    /// Root element name: LoadXMLData looks for it, and GetXMLData creates it when the document is
    /// empty.
    /// </summary>
    private const string XML_HEADER = "PWCML";
    private const string XML_CONFIG_SECTION = "LoggerConfig";
    private const string XML_CHANNELS_SECTION = "Channels";
    private const string XML_CHANNEL_SECTION = "Channel";
    #endregion Member Variables

    public virtual string SerialNumber
    {
      get { return m_strSerialNumber;}
      set { m_strSerialNumber = value; }
    }
    
    public virtual string HardwareVersion
    {
      get { return m_strHardwareVersion; }
      set { m_strHardwareVersion = value; }
    }

    public virtual string SoftwareVersion
    {
      get { return m_strSoftwareVersion; }
      set { m_strSoftwareVersion = value; }
    }

    public virtual string SiteName
    {
      get { return m_strSiteName; }
      // Embedded NUL characters are stripped, so "Site\0\0" is stored as "Site"; the same applies
      // to LoggerFamily, PhoneNumber and Notes.
      set { m_strSiteName = value.Replace("\0","" ) ; }
    }

    public virtual string SiteID
    {
      get{ return m_strSiteID; }
      set{ m_strSiteID = value; }
    }

    /// <summary>
    /// Get the logger family. 
    /// </summary>
    public virtual string LoggerFamily
    {
      get { return m_strLoggerFamily; }
      // Also used by default as the name of the custom XML section (see GetCustomSectionName), so
      // changing it changes which element load and save use.
      set { m_strLoggerFamily = value.Replace("\0","" ) ; }
    }

    /// <summary>
    /// Get the logger auto export setting.
    /// </summary>
    public bool AutoExport
    {
      get { return m_blnAutoExport; }
      set { m_blnAutoExport = value; }
    }

    public string LoggerDescription
    {
      get { return m_strDescription; }
      // The setter goes through the virtual SetLoggerDescription, so an override also sees values
      // assigned by LoadXMLData.
      set { SetLoggerDescription( value ); }
    }

    protected virtual void SetLoggerDescription(string description)
    {
      m_strDescription = description;
    }
    
    public virtual string PhoneNumber
    {
      get { return m_strPhoneNumber; }
      set { m_strPhoneNumber = value.Replace("\0","" ) ; }
    }
    
    public virtual string Notes
    {
      get { return m_strNotes; }
      set { m_strNotes = value.Replace("\0","" ) ; }
    }

    public virtual string VirtualSiteName
    {
      get { return m_strVirtualSiteName; }
      set { m_strVirtualSiteName = value; }
    }
    
    public bool HasVirtualSite
    {
      get { return m_blnHasVirtualSite; }
      set { m_blnHasVirtualSite = value; }
    }

    /// <summary>
    /// Non-null only while LoadXMLData or GetXMLData is running, because both clear the field in
    /// their finally blocks; the load and save hooks can use it during that window.
    /// </summary>
    public XmlDocument XMLDocument
    {
      get { return m_objXMLDocument ; }
    }

    public string FileName
    {
      get { return m_strFileName ; }
      set { m_strFileName = value ; }
    }

    #region Constructors
    /// <summary>
    /// Constructor
    /// </summary>
    public LoggerConfig():this("")
    {
      
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public LoggerConfig(string strSiteName)
    {
      // Copies the inherited m_arPropertiesToIgnore into an array three longer and appends
      // IsDirty, XMLDocument and Channels to the end of it.
      string[] arPropertiesToIgnore = new string[m_arPropertiesToIgnore.Length + 3]; 
      m_arPropertiesToIgnore.CopyTo(arPropertiesToIgnore, 0);
      arPropertiesToIgnore[m_arPropertiesToIgnore.Length] = "IsDirty"; 
      arPropertiesToIgnore[m_arPropertiesToIgnore.Length + 1] = "XMLDocument";
      arPropertiesToIgnore[m_arPropertiesToIgnore.Length + 2] = "Channels";
      m_arPropertiesToIgnore = arPropertiesToIgnore;

      SiteName = strSiteName;
      // Runs after SiteName is set, so the constructor's own assignment is part of the accepted
      // starting state.
      AcceptChanges();
    }
    #endregion Constructors

    #region Functions
    #region Static Functions
    /// <summary>
    /// Each XmlNode overload forwards with an as-cast to the matching XmlElement overload.
    /// </summary>
    public static float GetXMLAttributeSingle(XmlNode objXMLNode, string strItem, string strError)
    {
      return GetXMLAttributeSingle(objXMLNode as XmlElement,strItem,strError);
    }

    public static float GetXMLAttributeSingle(XmlElement objXMLElement, string strItem, string strError)
    {
      // float.Parse uses the thread's current culture, which LoadXMLData fixes to en-GB while it
      // runs.
      return float.Parse(GetXMLAttributeString(objXMLElement,strItem,strError));
    }

    public static ushort GetXMLAttributeUShort(XmlNode objXMLNode, string strItem, string strError)
    {
      return GetXMLAttributeUShort(objXMLNode as XmlElement,strItem,strError);
    }

    public static ushort GetXMLAttributeUShort(XmlElement objXMLElement, string strItem, string strError)
    {
      return ushort.Parse(GetXMLAttributeString(objXMLElement,strItem,strError));
    }

    public static short GetXMLAttributeShort(XmlNode objXMLNode, string strItem, string strError)
    {
      return GetXMLAttributeShort(objXMLNode as XmlElement,strItem,strError);
    }

    public static short GetXMLAttributeShort(XmlElement objXMLElement, string strItem, string strError)
    {
      return short.Parse(GetXMLAttributeString(objXMLElement,strItem,strError));
    }

    public static byte GetXMLAttributeByte(XmlNode objXMLNode, string strItem, string strError)
    {
      return GetXMLAttributeByte(objXMLNode as XmlElement,strItem,strError);
    }

    public static byte GetXMLAttributeByte(XmlElement objXMLElement, string strItem, string strError)
    {
      return byte.Parse(GetXMLAttributeString(objXMLElement,strItem,strError));
    }

    public static double GetXMLAttributeDouble(XmlNode objXMLNode, string strItem, string strError)
    {
      return GetXMLAttributeDouble(objXMLNode as XmlElement,strItem,strError);
    }

    public static double GetXMLAttributeDouble(XmlElement objXMLElement, string strItem, string strError)
    {
      // Unlike the other numeric readers, this one parses with lc.NumberFormat rather than the
      // thread culture.
      return double.Parse(GetXMLAttributeString(objXMLElement, strItem, strError), lc.NumberFormat);
    }

    public static float GetXMLAttributeFloat(XmlNode objXMLNode, string strItem, string strError)
    {
      return GetXMLAttributeFloat(objXMLNode as XmlElement,strItem,strError);
    }

    public static float GetXMLAttributeFloat(XmlElement objXMLElement, string strItem, string strError)
    {
      return float.Parse(GetXMLAttributeString(objXMLElement,strItem,strError));
    }

    public static bool GetXMLAttributeBoolean(XmlNode objXMLNode, string strItem, string strError)
    {
      return GetXMLAttributeBoolean(objXMLNode as XmlElement,strItem,strError);
    }

    public static bool GetXMLAttributeBoolean(XmlElement objXMLElement, string strItem, string strError)
    {
      return bool.Parse(GetXMLAttributeString(objXMLElement,strItem,strError));
    }

    public static uint GetXMLAttributeUInt(XmlNode objXMLNode, string strItem, string strError)
    {
      return GetXMLAttributeUInt(objXMLNode as XmlElement,strItem,strError);
    }

    public static uint GetXMLAttributeUInt(XmlElement objXMLElement, string strItem, string strError)
    {
      return uint.Parse(GetXMLAttributeString(objXMLElement,strItem,strError));
    }

    public static int GetXMLAttributeInt(XmlNode objXMLNode, string strItem, string strError)
    {
      return GetXMLAttributeInt(objXMLNode as XmlElement,strItem,strError);
    }

    public static int GetXMLAttributeInt(XmlElement objXMLElement, string strItem, string strError)
    {
      return int.Parse(GetXMLAttributeString(objXMLElement,strItem,strError));
    }

    /// <summary>
    /// Unlike the typed XmlNode overloads, this one checks the node type first and throws
    /// LoggedConfigException for anything but an element.
    /// </summary>
    public static string GetXMLAttributeString(XmlNode objXMLNode, string strItem, string strError)
    {
      string strAttribute = "";
      
      if (objXMLNode.NodeType == XmlNodeType.Element)
      {
        strAttribute = GetXMLAttributeString(objXMLNode as XmlElement,strItem,strError);
      }
      else
      {
        throw new LoggedConfigException("Node not an element type");
      }
      
      return strAttribute;
    }

    /// <summary>
    /// A missing attribute throws LoggedConfigException(strError) when strError is non-empty, and
    /// otherwise yields ""; the numeric and boolean readers then fail to parse that "", so only
    /// this string reader treats an empty strError as optional.
    /// </summary>
    public static string GetXMLAttributeString(XmlElement objXMLElement, string strItem, string strError)
    {
      string strAttribute = "";
      if (objXMLElement.HasAttribute(strItem))
      {
        strAttribute = objXMLElement.GetAttribute(strItem);
      }
      else
      {
        if (strError != "")
        {
          throw new LoggedConfigException(strError);
        }
      }
      
      return strAttribute;
    }

    /// <summary>
    /// The only reader with a fallback: a missing attribute returns blnDefault, but a present
    /// attribute that isn't "true" or "false" (any case) still throws from bool.Parse.
    /// </summary>
    public static bool GetXMLAttributeBool(XmlElement objXMLElement, string strItem, bool blnDefault)
    {
      string strAttribute = "";
      if (objXMLElement.HasAttribute(strItem))
      {
        strAttribute = objXMLElement.GetAttribute(strItem);
      }
      else
      {
        return blnDefault;
      }
      return bool.Parse(strAttribute);
    }
    #endregion Static Functions

		/// <summary>
		/// Make a copy of this configuration object
		/// </summary>
    public LoggerConfig Clone()
    {
      // MemberwiseClone is shallow, so the copy shares this object's Channels list and its
      // ChannelConfig objects.
      return MemberwiseClone() as LoggerConfig;
    }

    /// <summary>
    /// Gets the channel from the ID
    /// </summary>
    /// <param name="strID"></param>
    /// <returns></returns>
    public ChannelConfig GetChannelConfig(string strID)
    {
      ChannelConfig chanConfig = null;
      foreach(ChannelConfig channel in Channels)
      {
        // The match ignores case, so "a1" finds channel "A1"; the first match wins and null means
        // none.
        if (channel.ID.ToUpper() == strID.ToUpper())
        {
          chanConfig = channel;
          break;
        }
      }
      return chanConfig;
    }

    /// <summary>
    /// Gets the full description of the channels flow meter reading.
    /// </summary>
    /// <param name="strChannelID">The channel to get the description for</param>
    /// <returns>Full description as a string</returns>
    public string GetFullChannelDescription(string strChannelID)
    {
      ChannelConfig channel = GetChannelConfig(strChannelID);
      //First check the channel id passed is actually in there
      if (channel != null)
      {
        // When no channel matches, the ID passed in is returned unchanged as the description.
        strChannelID = channel.GetFullDescription();
      }
      
      return strChannelID;
    }

    public virtual bool GetCustomLoggerInfo(string strMessage, ref ArrayList arData)
    {
      return false;
    }

    /// <summary>
    /// When this returns an empty string, both load and save skip the custom section entirely.
    /// </summary>
    public virtual string GetCustomSectionName()
    {
      return LoggerFamily;
    }

    public virtual bool IsAutoExport()
    {
      return AutoExport;
    }

    public virtual Type GetChannelConfigType()
    {
      // LoadXMLData passes this type, together with the arguments from GetChannelArgs, to
      // Activator.CreateInstance, so an override of either must keep them consistent with a
      // constructor of the returned type.
      return typeof(DalleRex.CommonData.ChannelConfig);
    }

    public virtual object[] GetChannelArgs(XmlElement e)
    {
      return new object[]{this};
    }

    protected virtual void LoadXMLLoggerConfigSection(XmlElement objLoggerConfigElement)
    {
    }

    protected virtual void LoadXMLLoggerConfigFinished(XmlElement objLoggerConfigElement)
    {
      // An override that doesn't call the base skips this AcceptChanges call at the end of
      // loading.
      AcceptChanges();
    }

    /// <summary>
    /// Loads logger config data from an XML file
    /// </summary>
    /// <param name="strFileName">Filename of the XML file to load the data from</param>
    /// <returns>true if successful, or false on failure</returns>
    public bool LoadXMLData(string strFileName)
    {
      try
      {
        XmlDocument doc = new XmlDocument();
        // With no resolver, external DTDs and entities referenced by the file are not fetched.
        doc.XmlResolver = null;
        // The name is stored before loading, so a later GetXMLData works from this file even when
        // this load failed.
        m_strFileName = strFileName;
        doc.Load(m_strFileName);
        return LoadXMLData(doc);
      }
      catch(Exception e)
      {
        // Exceptions from reading the file and from LoadXMLData(XmlDocument), including its
        // LoggedConfigExceptions, are logged here and reported as false.
        ApplicationLog.Instance.Error(e) ;
      }

      return false;
    }
    
    /// <summary>
    /// Loads logger config data from an XML document
    /// </summary>
    /// <param name="doc">XML doc to load the data from</param>
    /// <returns>true if successful, or false on failure</returns>
    public bool LoadXMLData(XmlDocument doc)
    {
      CultureInfo objCI = Thread.CurrentThread.CurrentCulture;
      // Parsing runs under en-GB and the caller's culture is restored in finally, so
      // culture-sensitive parses behave the same on every machine.
      Thread.CurrentThread.CurrentCulture = new CultureInfo(DEFAULT_CULTURE);
      bool bOk = false;
      try
      {
        m_objXMLDocument = doc ;
        XmlNodeList objXMLNodeList = XMLDocument.GetElementsByTagName(XML_HEADER);
        string strNS = "";
        if (objXMLNodeList.Count > 0)
        {
          // The namespace carries the config version, so it is read first.
          strNS = objXMLNodeList[0].NamespaceURI;
          //NamespaceURI is an empty string under .Net 1.0, so read the attribute
          if (strNS.Length == 0 && objXMLNodeList[0].Attributes.Count > 0)
          {
            // A header without xmlns is reported as not being a configuration file.
            strNS = GetXMLAttributeString(
              objXMLNodeList[0],
              "xmlns",
              commonDataResourceManager.GetString("srNotADalleRexConfigFile")
              );
          }
          // Takes the text after the namespace prefix and its separating character; for example,
          // the "{namespace}/1.05" that GetXMLData writes gives the string "1.05", which is parsed
          // into ConfigVersion.
          ConfigVersion = LanguageConversion.NumberSeparatorDouble(
            strNS.Substring(
            ChannelConfig.XML_NAMESPACE.Length + 1, 
            strNS.Length - ChannelConfig.XML_NAMESPACE.Length - 1)
            );
          //config file v2.0
          objXMLNodeList = XMLDocument.GetElementsByTagName("Site");
          if (objXMLNodeList.Count == 0)
          {
            throw new LoggedConfigException(commonDataResourceManager.GetString("srNoConfigInformationFound"));
          }

          // The first Site element must carry an ID; it becomes SiteName.
          SiteName = GetXMLAttributeString(objXMLNodeList[0],"ID",
            commonDataResourceManager.GetString("srNoSiteNameFoundForSite"));

          objXMLNodeList = XMLDocument.GetElementsByTagName(XML_CONFIG_SECTION);
          if (objXMLNodeList.Count == 0)
          {
            throw new LoggedConfigException(commonDataResourceManager.GetString("srNoConfigInformationFound"));
          }
          XmlElement objLoggerConfigElement = objXMLNodeList[0] as XmlElement;

          // SerialNumber, LoggerFamily and LoggerDescription are required and throw when missing;
          // the four attributes that follow default to "".
          SerialNumber = GetXMLAttributeString(objLoggerConfigElement, "SerialNumber",
            commonDataResourceManager.GetString("srNoSerialNumberFoundForSite"));
          LoggerFamily = GetXMLAttributeString(objLoggerConfigElement, "LoggerFamily",
            commonDataResourceManager.GetString("srNoLoggerFamilyFoundForSite"));
          LoggerDescription = GetXMLAttributeString(objLoggerConfigElement, "LoggerDescription",
            commonDataResourceManager.GetString("srNoLoggerDescriptionFoundForSite"));
          PhoneNumber = GetXMLAttributeString(objLoggerConfigElement, "PhoneNumber","");
          SoftwareVersion = GetXMLAttributeString(objLoggerConfigElement, "SoftwareVersion","");
          HardwareVersion= GetXMLAttributeString(objLoggerConfigElement, "HardwareVersion","");
          SiteID= GetXMLAttributeString(objLoggerConfigElement, "SiteID","");
                    
          XmlNodeList objNotesNodeList = objLoggerConfigElement.GetElementsByTagName("Notes");
          if (objNotesNodeList.Count>0)
          {
            Notes = objNotesNodeList[0].InnerText;
          }

          // LoggerFamily has just been read, so the default section name here comes from the file
          // being loaded.
          if(GetCustomSectionName().Length > 0)
          {
            XmlElement objCustomConfigElement = null;
            string strCustomElementName = GetCustomSectionName();
            try
            {
              foreach(XmlNode node in objLoggerConfigElement.ChildNodes)
              {
                if (node is XmlElement && node.Name == strCustomElementName)
                {
                  objCustomConfigElement = node as XmlElement;
                  break;
                }
              }
            }
            catch(Exception ex)
            {
              ApplicationLog.Instance.Error(ex);
            }
            if (objCustomConfigElement == null)
            {
              //Maintain backward compatibility
              objXMLNodeList = objLoggerConfigElement.GetElementsByTagName(strCustomElementName);
              if (objXMLNodeList.Count > 0)
              {
                LoadXMLLoggerConfigSection(objXMLNodeList[0] as XmlElement);
              }
            }
            else
            {
              LoadXMLLoggerConfigSection(objCustomConfigElement);
            }
          }
          XmlNodeList objXMLVirtualSiteNodeList = objLoggerConfigElement.GetElementsByTagName("VirtualSite");
          if (objXMLVirtualSiteNodeList.Count>0)
          {
            m_strVirtualSiteName = GetXMLAttributeString(objXMLVirtualSiteNodeList[0],"Name","") ;
            // The empty error string means a missing HasVirtualSite yields "", which then makes
            // bool.Parse throw rather than default to false.
            m_blnHasVirtualSite = GetXMLAttributeBoolean(objXMLVirtualSiteNodeList[0],"HasVirtualSite","") ;
          }

          // This searches every descendant of LoggerConfig, not only the children of a Channels
          // element.
          XmlNodeList objXMLChannelsList = objLoggerConfigElement.GetElementsByTagName(XML_CHANNEL_SECTION);

          // Reloading replaces the channel list, so channels from an earlier load don't
          // accumulate.
          this.Channels.Clear();

          foreach(XmlElement objChannelElement in objXMLChannelsList)
          {
            object[] args = GetChannelArgs(objChannelElement);
            ChannelConfig objChannelConfig = Activator.CreateInstance(GetChannelConfigType(), args) as ChannelConfig;
            // A channel whose own LoadXMLData returns false is dropped silently, and loading
            // continues.
            if (objChannelConfig.LoadXMLData(objChannelElement))
            {
              Channels.Add(objChannelConfig) ;
            }
          }
          // Runs only after every section has loaded successfully; by default this accepts the
          // loaded values.
          LoadXMLLoggerConfigFinished(objLoggerConfigElement);
          bOk = true;
        }
        else
        {
          // A document with no PWCML header but a PWPLCML element returns false without throwing;
          // any other document throws.
          objXMLNodeList = XMLDocument.GetElementsByTagName("PWPLCML");
          if (objXMLNodeList.Count == 0)
          {
            throw new LoggedConfigException(commonDataResourceManager.GetString("srNotADalleRexConfigFile"));
          }
        }
      }
      finally
      {
        // Clearing the reference in finally leaves XMLDocument null after every load, whether it
        // succeeded or failed.
        m_objXMLDocument = null ;
        Thread.CurrentThread.CurrentCulture = objCI;
      }
      return bOk;
    }

    protected virtual void SaveXMLLoggerConfigSection(XmlElement objLoggerConfigElement)
    {
    }

    protected virtual void SaveXMLLoggerConfigFinished(XmlElement objLoggerConfigElement)
    {
    }

    /// <summary>
    /// Asks whether remote logger config data should be saved
    /// </summary>
    public static bool SaveRemote()
    {
      // Builds a throwaway instance only to run the prompt logic; no state of it is kept.
      return new LoggerConfig().SaveRemoteEx();
    }

    private bool SaveRemoteEx()
    {
      //Otherwise assume that we are running on the instrument
      if (SystemSettings.Instance.Application == SystemSettings.AppType.ManagerPro)
      {
        return false;
      }
      if (ModelessMessageBox.Show(
        commonDataResourceManager.GetString("srSaveRemote"),
        "DalleRexNet",
        MessageBoxButtons.YesNo,
        MessageBoxIcon.Question,
        MessageBoxDefaultButton.Button1) 
        == DialogResult.Yes)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns xmldoc object of config data
    /// </summary>
    /// <returns></returns>
    public XmlDocument CreateXmlDoc()
    {
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      // The document is rebuilt by parsing the string from GetXMLData, so it is independent of any
      // file.
      doc.LoadXml(GetXMLData());
      return doc ;
    }

    /// <summary>
    /// Returns xml string of config data
    /// </summary>
    /// <returns></returns>
    public string GetXMLData()
    {
      // The wait cursor is restored in the finally block, even when saving throws.
      Cursor.Current = Cursors.WaitCursor;
      string strXML = "";
      m_objXMLDocument = new XmlDocument();
      m_objXMLDocument.XmlResolver = null;
      CultureInfo objCI = Thread.CurrentThread.CurrentCulture;
      Thread.CurrentThread.CurrentCulture = new CultureInfo(DEFAULT_CULTURE);
      try
      {
        // Starting from the saved file keeps any elements and attributes this class doesn't write;
        // with no file name, or no such file, a new document is built.
        if (File.Exists(m_strFileName))
        {
          XMLDocument.Load(m_strFileName);
        }
        XmlElement objHeaderElement = XMLDocument.DocumentElement;
        if (objHeaderElement == null)
        {
          // An existing file's root element is reused whatever its name; PWCML is created only
          // when the document is empty.
          objHeaderElement = XMLDocument.AppendChild(
            XMLDocument.CreateElement(XML_HEADER)
            ) as XmlElement;
        }
        // Formatted under en-GB with two decimals, so XML_VERSION 1.05 becomes "{namespace}/1.05",
        // which is the form LoadXMLData parses back.
        objHeaderElement.SetAttribute(
          "xmlns", String.Format("{0}/{1:F2}",ChannelConfig.XML_NAMESPACE,XML_VERSION)
          );
        //Here we save the site ie changed from LoggerConfig to Site
        XmlNodeList doclist = objHeaderElement.GetElementsByTagName("Site");
        XmlElement objSiteConfigElement = null;
        if (doclist.Count>0)
        {
          objSiteConfigElement = doclist[0] as XmlElement;
        }
        else
        {
          objSiteConfigElement = objHeaderElement.AppendChild(
            XMLDocument.CreateElement("Site")
            ) as XmlElement;
        }
        // The first Site element anywhere under the root is reused, and its ID is overwritten with
        // the current SiteName.
        objSiteConfigElement.SetAttribute("ID",SiteName);

        doclist = objSiteConfigElement.GetElementsByTagName(XML_CONFIG_SECTION);
        XmlElement objLoggerConfigElement = null;
        if (doclist.Count>0)
        {
          objLoggerConfigElement = doclist[0] as XmlElement;
        }
        else
        {
          objLoggerConfigElement = objSiteConfigElement.AppendChild(
            XMLDocument.CreateElement(XML_CONFIG_SECTION)
            ) as XmlElement;
        }
        objLoggerConfigElement.SetAttribute("SerialNumber",SerialNumber);
        objLoggerConfigElement.SetAttribute("LoggerFamily",LoggerFamily);
        objLoggerConfigElement.SetAttribute("LoggerDescription",LoggerDescription);
        objLoggerConfigElement.SetAttribute("PhoneNumber",PhoneNumber);
        objLoggerConfigElement.SetAttribute("SoftwareVersion",SoftwareVersion);
        objLoggerConfigElement.SetAttribute("HardwareVersion",HardwareVersion);
        objLoggerConfigElement.SetAttribute("SiteID",SiteID);

        doclist = objLoggerConfigElement.GetElementsByTagName("Notes");
        XmlElement objNotesConfigElement = null;
        if (doclist.Count>0)
        {
          objNotesConfigElement = doclist[0] as XmlElement;
        }
        else
        {
          objNotesConfigElement = objLoggerConfigElement.AppendChild(
            XMLDocument.CreateElement("Notes")
            ) as XmlElement;
        }
        objNotesConfigElement.InnerText = Notes;
        
        if(GetCustomSectionName().Length > 0)
        {
          // The name is looked up through the virtual method each time, so the element that is
          // created and the one that is rewritten always carry the same name.
          doclist = objLoggerConfigElement.GetElementsByTagName(GetCustomSectionName());
          //Bug 863: now we check the result and create a new element if one does not exist
					if (objLoggerConfigElement[GetCustomSectionName()] == null)
					{
						// Ensures there is a direct child with the custom section name, so
						// the loop below can find one to rewrite.
						objLoggerConfigElement.AppendChild(objLoggerConfigElement.OwnerDocument.CreateElement(GetCustomSectionName()));
            doclist = objLoggerConfigElement.GetElementsByTagName(GetCustomSectionName());
          }
          //End Bug 863
					for(int i = 0; i < doclist.Count; i++)
          {
            // Only a direct child is replaced; matching elements deeper down are skipped, and
            // break stops at the first direct child.
            XmlElement objCustomConfigElement = (XmlElement)doclist[i];
            if (objLoggerConfigElement == objCustomConfigElement.ParentNode)
            {
              // The old section is removed and an empty one appended, so
              // SaveXMLLoggerConfigSection writes it from scratch and it moves to the end of
              // LoggerConfig; content the hook doesn't write again is lost.
              objLoggerConfigElement.RemoveChild(objCustomConfigElement);
              objCustomConfigElement = (XmlElement)objLoggerConfigElement.AppendChild(
                XMLDocument.CreateElement(GetCustomSectionName()));
              SaveXMLLoggerConfigSection(objCustomConfigElement);
              break;
            }
          }
        }
        doclist = objLoggerConfigElement.GetElementsByTagName("VirtualSite");
        XmlElement objVirtualSiteConfigElement = null;
        if (doclist.Count>0)
        {
          objVirtualSiteConfigElement = doclist[0] as XmlElement;
        }
        else
        {
          objVirtualSiteConfigElement = objLoggerConfigElement.AppendChild(
            XMLDocument.CreateElement("VirtualSite")
            ) as XmlElement;
        }
        objVirtualSiteConfigElement.SetAttribute("Name",m_strVirtualSiteName);
        // bool.ToString gives "True" or "False", which bool.Parse accepts on the next load.
        objVirtualSiteConfigElement.SetAttribute("HasVirtualSite",m_blnHasVirtualSite.ToString());

        //dynamically alter the Channel sub-section
        if(Channels.Count > 0 || objLoggerConfigElement.GetElementsByTagName(XML_CHANNELS_SECTION).Count > 0)
        {
          // This block runs when there are channels to write, or when an existing Channels element
          // may hold stale channels to remove.
          XmlNodeList objXMLChannelsList = objLoggerConfigElement.GetElementsByTagName(XML_CHANNELS_SECTION);
          XmlElement objChannelListElement = null;
          bool blnNewChannelsElement = false;

          if(objXMLChannelsList.Count == 0)
          {
            objChannelListElement = XMLDocument.CreateElement(XML_CHANNELS_SECTION);
            blnNewChannelsElement = true;
          }
          else
          {
            objChannelListElement = (XmlElement)objXMLChannelsList.Item(0);
            XmlNodeList objChannelXMLCollection = objChannelListElement.GetElementsByTagName(XML_CHANNEL_SECTION);

            //get a list of the existing channels, so that we can delete any that are no long present.
            ArrayList arChannelsToBeRemovedList = new ArrayList();
            // Stale elements are collected first and removed afterwards, because removing nodes
            // while enumerating the live node list would disturb the enumeration.
            foreach(XmlElement objChannelElement in objChannelXMLCollection)
            {
              string strChannelID = objChannelElement.GetAttribute("id");
              bool blnChannelIsPresent = false;
              foreach(ChannelConfig objChannelConfig in this.Channels)
              {
                // Here IDs are matched with case-sensitive Equals, unlike GetChannelConfig, so an
                // element "a1" doesn't match channel "A1" and is removed.
                if(objChannelConfig.ID.Equals(strChannelID))
                {
                  blnChannelIsPresent = true;
                  break;
                }
              }

              //if the channels was not present, add it to a list to be removed
              if(!blnChannelIsPresent){arChannelsToBeRemovedList.Add(objChannelElement);}
            }

            //remove the missing channels
            foreach(XmlElement objMissingChannel in arChannelsToBeRemovedList)
            {
              objChannelListElement.RemoveChild(objMissingChannel);
            }
          }

          //write the channels out
          //This will update every channel's XML node, whether updated or not.
          foreach(ChannelConfig objChannelConfig in this.Channels)
          {
            bool blnNewChannelElement = false;
            
            XmlElement objChannelElement = null;
            // Queried again for each channel, so the lookup reflects the removals above and any
            // elements already appended.
            XmlNodeList objChannelXMLCollection = objChannelListElement.GetElementsByTagName(XML_CHANNEL_SECTION);
            
            foreach(XmlElement objChannel in objChannelXMLCollection)
            {
              string strChannelID = objChannel.GetAttribute("id");
              if(objChannelConfig.ID.Equals(strChannelID))
              {
                objChannelElement = objChannel;
                break;
              }
            }
            if(objChannelElement == null)
            {
              objChannelElement = XMLDocument.CreateElement(XML_CHANNEL_SECTION);
              blnNewChannelElement = true;
            }

            // The non-short-circuit & means GetXMLData always runs, so existing elements are
            // updated in place; only a new element whose GetXMLData returns true is appended.
            if(objChannelConfig.GetXMLData(objChannelElement) & blnNewChannelElement)
            {
              objChannelListElement.AppendChild(objChannelElement);
            }
          }

          //write new element back to the config XML
          if(blnNewChannelsElement)
          {
            // A new Channels element is attached only after it has been filled, and it is placed
            // at the end of LoggerConfig.
            objLoggerConfigElement.AppendChild(objChannelListElement);
          }
        }

        // Subclasses get a last chance to change the LoggerConfig element before it is serialized.
        SaveXMLLoggerConfigFinished(objLoggerConfigElement);
      }
      finally
      {
        // The XML is captured before the document reference is dropped; if an exception is
        // propagating, this value is never returned.
        strXML = XMLDocument.InnerXml;
        m_objXMLDocument = null ;
        Thread.CurrentThread.CurrentCulture = objCI;
        Cursor.Current = Cursors.Default;
      }
      return strXML;
    }
    #endregion Functions
  }
}
