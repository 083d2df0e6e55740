using System;
using System.Text;
using DalleRex.CommonData;
using System.Windows.Forms;
using System.Xml;

namespace DalleRex.PlugIn
{
    /// <summary>
    /// Import/export format. The Support flags say which of the import and export members apply.
    /// </summary>
    public interface IPlugInFileFormat
    {
        // The character encoding to use
        Encoding TextEncoding { get; set; }

        //Is this file format involved in the import and/or export?
        string FormatID { get;}

        //The displayname to show in the menu (maybe this is not relevant for the Import)
        string DisplayName { get;}

        //The file extensions this format can import.
        string[] FileExtensions { get;}

        string FileTypeDescription { get;}

        string OutputPath { get; set;}
        
        /// <summary>
        /// A flags-style value; one format may cover several object types.
        /// </summary>
        ObjectType SupportedObjectTypes { get;} // can be Saver, Raw, Scan or any combination of the three

        /// <summary>
        /// Read and write this format's settings on the supplied XML element.
        /// </summary>
        void GetSettings(System.Xml.XmlElement objXmlNode);
        void SaveSettings(System.Xml.XmlElement objXmlNode);
        bool ImportSupport {get;}
        LoggingFunction [] ImportFile (string strFilename);
        bool ExportSupport {get;}
        bool EnableAdvancedExportOptions { get;}
        bool EnableMinuteOfDayExportOption { get; }
        bool EnableSelectedLocationExportOption { get;}
        bool EnableFrequencyExportOption { get;}
        /// <summary>
        /// Takes one of the FileAction values.
        /// </summary>
        FileAction FileActionProperty { get; set;}

        /// <summary>
        /// bAutoExport tells the dialog whether it is configuring a scheduled export.
        /// </summary>
        DialogResult ShowAdvancedExportOptions(IWin32Window objOwner, bool bAutoExport);
        int ExportObject(PWObject objPWObject, IPlugBI objExportPlugIn);
        void CheckAutoExportDates(DateTime a_dtOriginalStartTime, PWObject a_objPWObject);
        void ExportObject (LoggingFunction lfexisting, LoggingFunction lfnew, object data);
        void ExportObject (EventData evt, object data);
        bool CanExportAll { get;}
        void ExportAll(PWObject a_PWRoot, IPlugBI objExportPlugIn);
        bool CanExport(PWObject a_PWObject);
        bool UseTimer { get;} // The scheduled export can be based on a fixed time or on a timer (polling)
        string ExportTime { get;} // can be a fixed time or a timer
    }
}
