// Stand-in for the maker's DalleRex.CommonLib library and for the host program's SystemSettings and
// ModelessMessageBox, which can't be had. Written from the callers in part 001: only the members they
// call, doing the plain work the callers expect.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace DalleRex.CommonLib
{
	/// <summary>
	/// Number and date formats used for the files the library reads and writes (en-GB: '.' decimal
	/// point, dd/MM/yyyy HH:mm:ss dates), whatever the culture of the user.
	/// </summary>
	public class LanguageConversion
	{
		private static readonly CultureInfo m_objCulture = CultureInfo.ReadOnly(new CultureInfo("en-GB"));

		public NumberFormatInfo NumberFormat
		{
			get { return m_objCulture.NumberFormat; }
		}

		public DateTimeFormatInfo DateTimeFormat
		{
			get { return m_objCulture.DateTimeFormat; }
		}

		/// <summary>
		/// Parses a number written with either ',' or '.' as the decimal separator.
		/// </summary>
		public static double NumberSeparatorDouble(string strValue)
		{
			return double.Parse(strValue.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// A telephone number as text.
	/// </summary>
	public class PhoneNumber
	{
		private readonly string m_strNumber;

		public PhoneNumber(string strNumber)
		{
			m_strNumber = strNumber == null ? "" : strNumber.Trim();
		}

		public override string ToString()
		{
			return m_strNumber;
		}
	}

	/// <summary>
	/// Application-wide error log; writes to the trace listeners.
	/// </summary>
	public class ApplicationLog
	{
		private static readonly ApplicationLog m_objInstance = new ApplicationLog();

		public static ApplicationLog Instance
		{
			get { return m_objInstance; }
		}

		public void Error(Exception e)
		{
			Trace.TraceError(e == null ? "(null)" : e.ToString());
		}
	}

	/// <summary>
	/// Resource manager over the host application's resources (strBaseName in objAssembly, the entry
	/// assembly). Where that assembly holds none (no entry assembly, or a test runner), the calling
	/// library's own resources of the same last name stand in ("Engineer.Language" falls back to the
	/// library's "….Language"). A name the resources lack, or resources that are missing, read as null.
	/// </summary>
	public class ResExtManager : ResourceManager
	{
		private const string RESOURCES = ".resources";

		public ResExtManager(string strBaseName, Assembly objAssembly)
			: this(FindResources(strBaseName, objAssembly, Assembly.GetCallingAssembly()))
		{
		}

		private ResExtManager(KeyValuePair<string, Assembly> objResources)
			: base(objResources.Key, objResources.Value)
		{
		}

		private static KeyValuePair<string, Assembly> FindResources(string strBaseName, Assembly objAssembly, Assembly objCaller)
		{
			if (objAssembly != null && objAssembly.GetManifestResourceInfo(strBaseName + RESOURCES) != null)
				return new KeyValuePair<string, Assembly>(strBaseName, objAssembly);
			string strSuffix = "." + strBaseName.Substring(strBaseName.LastIndexOf('.') + 1) + RESOURCES;
			foreach (string strName in objCaller.GetManifestResourceNames())
			{
				if (strName.EndsWith(strSuffix, StringComparison.Ordinal))
					return new KeyValuePair<string, Assembly>(strName.Substring(0, strName.Length - RESOURCES.Length), objCaller);
			}
			return new KeyValuePair<string, Assembly>(strBaseName, objAssembly ?? objCaller);
		}

		public override string GetString(string name)
		{
			try
			{
				return base.GetString(name);
			}
			catch (MissingManifestResourceException)
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Stand-in for the host program's settings: which application is running.
	/// </summary>
	public class SystemSettings
	{
		public enum AppType
		{
			Unknown,
			ManagerPro
		}

		private static readonly SystemSettings m_objInstance = new SystemSettings();

		public static SystemSettings Instance
		{
			get { return m_objInstance; }
		}

		/// <summary>
		/// Unknown here: the stand-in is no particular application.
		/// </summary>
		public AppType Application { get; }
	}

	/// <summary>
	/// Stand-in for the host program's message box; shows a standard message box.
	/// </summary>
	public static class ModelessMessageBox
	{
		public static DialogResult Show(string strText, string strCaption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
		{
			return MessageBox.Show(strText, strCaption, buttons, icon, defaultButton);
		}
	}
}

namespace DalleRex.CommonLib.Xml
{
	/// <summary>
	/// Part 001 imports this namespace (DataUnitsType.cs) but calls nothing from it; a namespace of a
	/// referenced assembly exists only through a public type.
	/// </summary>
	public static class NamespaceMarker
	{
	}
}
