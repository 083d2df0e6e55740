// Stand-in for the maker's Valmebex.Utilities library, which can't be had. Written from the callers in
// parts 001 and 003: only the members they call, doing the real work (ConfigFile keeps its sections in a
// small XML settings file under the user's application-data folder).
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml;

namespace Valmebex.Utilities
{
	/// <summary>
	/// A settings file of sections holding named string values. A section name may be a path
	/// ("Network/Network1"), each part a nested element under the file's root.
	/// </summary>
	public class ConfigFile
	{
		private const string SETTINGS_FILE = "Settings.ini";
		private const string ROOT = "Settings";

		private readonly string m_strFilePath;
		private readonly XmlDocument m_objDocument = new XmlDocument();
		/// <summary>
		/// The root element of the file; sections are its children.
		/// </summary>
		protected XmlElement m_objConfigXmlElement;

		/// <summary>
		/// The application's Settings.ini.
		/// </summary>
		public ConfigFile() : this(SETTINGS_FILE, null, null)
		{
		}

		/// <summary>
		/// A file of its own, kept in a folder named after the assembly (the application's folder when
		/// none is given); the section is the one the owner works on.
		/// </summary>
		protected ConfigFile(string strFileName, string strSection, string strAssemblyName)
		{
			string strFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Valmebex");
			if (!string.IsNullOrEmpty(strAssemblyName))
				strFolder = Path.Combine(strFolder, new AssemblyName(strAssemblyName).Name);
			m_strFilePath = Path.Combine(strFolder, strFileName);
			if (File.Exists(m_strFilePath))
				m_objDocument.Load(m_strFilePath);
			else
				m_objDocument.AppendChild(m_objDocument.CreateElement(ROOT));
			m_objConfigXmlElement = m_objDocument.DocumentElement;
		}

		public string GetString(string strSection, string strKey, string strDefault)
		{
			XmlElement objSection = FindSection(strSection, false);
			string strName = XmlConvert.EncodeLocalName(strKey);
			if (objSection == null || !objSection.HasAttribute(strName))
				return strDefault;
			return objSection.GetAttribute(strName);
		}

		public void SetString(string strSection, string strKey, string strValue)
		{
			FindSection(strSection, true).SetAttribute(XmlConvert.EncodeLocalName(strKey), strValue ?? "");
			Save();
		}

		/// <summary>
		/// The default also stands for a value that is not a whole number.
		/// </summary>
		public int GetInteger(string strSection, string strKey, int iDefault)
		{
			int iValue;
			if (int.TryParse(GetString(strSection, strKey, null), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out iValue))
				return iValue;
			return iDefault;
		}

		public bool SectionExists(string strSection)
		{
			return FindSection(strSection, false) != null;
		}

		/// <summary>
		/// The section's element itself (null when missing); change it and hand it to SetXMLElement.
		/// </summary>
		public XmlElement GetXMLElement(string strSection)
		{
			return FindSection(strSection, false);
		}

		/// <summary>
		/// Stores a section element: one of this file's own replaces itself, one of another document is
		/// imported in place of the section of the same name.
		/// </summary>
		public void SetXMLElement(XmlElement objElement)
		{
			if (objElement.OwnerDocument != m_objDocument)
			{
				XmlElement objImported = (XmlElement)m_objDocument.ImportNode(objElement, true);
				XmlElement objOld = m_objConfigXmlElement[objElement.Name];
				if (objOld != null)
					m_objConfigXmlElement.ReplaceChild(objImported, objOld);
				else
					m_objConfigXmlElement.AppendChild(objImported);
			}
			Save();
		}

		public XmlElement CreateElement(string strName)
		{
			return m_objDocument.CreateElement(strName);
		}

		public XmlAttribute CreateAttribute(string strName)
		{
			return m_objDocument.CreateAttribute(strName);
		}

		/// <summary>
		/// Reversible text encoding (Base64 of the UTF-8 bytes) for values such as passwords kept in
		/// settings; Decrypt(Encrypt(s)) == s.
		/// </summary>
		public static string Encrypt(string strText)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(strText ?? ""));
		}

		public static string Decrypt(string strText)
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(strText ?? ""));
		}

		private XmlElement FindSection(string strSection, bool bCreate)
		{
			XmlElement objElement = m_objConfigXmlElement;
			foreach (string strPart in strSection.Split('/'))
			{
				string strName = XmlConvert.EncodeLocalName(strPart);
				XmlElement objChild = objElement[strName];
				if (objChild == null)
				{
					if (!bCreate)
						return null;
					objChild = (XmlElement)objElement.AppendChild(m_objDocument.CreateElement(strName));
				}
				objElement = objChild;
			}
			return objElement;
		}

		private void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(m_strFilePath));
			m_objDocument.Save(m_strFilePath);
		}
	}

	/// <summary>
	/// String-keyed dictionary of objects; a missing key reads as null.
	/// </summary>
	public class GenericDictionary : Hashtable
	{
	}

	/// <summary>
	/// Resource manager over the named resources of an assembly.
	/// </summary>
	public class ResourceManagerEx : ResourceManager
	{
		public ResourceManagerEx(string strBaseName, Assembly objAssembly) : base(strBaseName, objAssembly)
		{
		}
	}

	public static class DateTimeUtilities
	{
		/// <summary>
		/// The time rounded down to a whole number of intervals since the start of DateTime (so a
		/// 15-minute interval gives :00, :15, :30, :45). An interval of zero leaves the time unchanged.
		/// </summary>
		public static DateTime RoundDateTimeDown(DateTime dtTime, TimeSpan tsInterval)
		{
			if (tsInterval.Ticks <= 0)
				return dtTime;
			return new DateTime(dtTime.Ticks - dtTime.Ticks % tsInterval.Ticks, dtTime.Kind);
		}
	}

	public static class ADSUtilities
	{
		/// <summary>
		/// True when the application's settings name it the ADS version (section "Application", key
		/// "Version" = "ADS").
		/// </summary>
		public static bool IsADSVersion()
		{
			return string.Equals(new ConfigFile().GetString("Application", "Version", ""), "ADS", StringComparison.OrdinalIgnoreCase);
		}
	}
}
