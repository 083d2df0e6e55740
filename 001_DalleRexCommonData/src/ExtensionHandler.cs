/*
 * Sorts files into an ExtensionCollection by extension: AddNext takes a FileInfo, picks an event,
 * command or general command-file entry for its extension and stores it keyed by the dotted
 * extension. The public checks read the static lists and the file index held by EventConfig.
 */
using System;
using System.IO;
using System.Linq;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for ExtensionHandler.
	/// </summary>
	public class ExtensionHandler
	{

        #region Extensions and command extensions...
        /// <summary>
        /// FileInfo.Extension includes the dot, so the lists that AddNext checks hold dotted
        /// entries.
        /// </summary>
        private bool CommandExtension(string extension) { return new[] { ".apV" }.Contains(extension); }

        private bool EventExtension(string extension) { return new[] { "Z" }.Contains(extension); }

        private bool DataCollector(string extension) { return new[] { ".#", ".$" }.Contains(extension); }

        private bool SaveFileExtension(string extension)
        {
            return
                    new[] {
                    "PWL", "EBK", "EXT", "PAT", "STR", "AVI", "PWM", "SMS", "SMX", "SMT", "PDA", "PDX", "PDT", "PWP",
                    "XML", "SPL", "SPS", "SPT", "SAM", "WD24_TP01", "oxf", "ezf", "lef", "apZ", "R16apZ" 
                    }.Contains(extension);
        }

        private bool ExcludedExtensions(string extension) { return EventConfig.FILE_EXCLUSIONS.Any(s => s.Contains(extension)); }
        #endregion

		private ExtensionCollection m_extCollection= new ExtensionCollection();

        #region Accessors
        public int Count { get { return this.m_extCollection.Count; } }

        public bool IsExcludedExtension(string extension)
        {
            // True only when ExcludedExtensions accepts the extension and some entry of
            // EventConfig.FILE_EXTENSIONS contains it as a substring; an empty string is a
            // substring of every entry.
            string knownExtension = EventConfig.FILE_EXTENSIONS.FirstOrDefault((s) => s.Contains(extension));
            return this.ExcludedExtensions(extension) && !string.IsNullOrEmpty(knownExtension);
        }

        public bool IsDataCollector(string extension) { return this.DataCollector(extension); }

        /// <summary>
        /// With no file index loaded nothing counts as an event extension; with one, any extension
        /// that is not a key in it does.
        /// </summary>
        public bool IsEventExtension(string extension) { return EventConfig.m_filesIndex != null && !EventConfig.m_filesIndex.ContainsKey(extension); }

        public ExtensionCollection ECollection { get { return this.m_extCollection; } }
        #endregion

        #region Variables moved from accessor to class
        /// <summary>
        /// Holds the undotted name from the most recent AddNext call and is overwritten on each
        /// call.
        /// </summary>
        string m_extensionn_name;
        #endregion

        /// <summary>
        /// Always returns true. An object that is not a FileInfo is ignored; otherwise ".#", ".$"
        /// or an event extension wins over the command extension, and anything else becomes a
        /// general command-file entry.
        /// </summary>
        public bool AddNext(object obj)
        {
            bool breturn = true;

            FileInfo fi = obj as FileInfo;

            if (fi != null)
            {

                if (this.IsDataCollector(fi.Extension) || this.IsEventExtension(fi.Extension))
                {
                    // The entry keeps the extension without its dot, e.g. ".EVT" becomes "EVT",
                    // while the collection key keeps the dot.
                    this.m_extensionn_name = fi.Extension.TrimStart('.');
                    ExtensionEvent ext_event = new ExtensionEvent();
                    ext_event.extension = m_extensionn_name;
                    ext_event.fileType = "EventExt";
                    // A later file with the same extension replaces the earlier entry; keys
                    // compare case-sensitively, so ".evt" and ".EVT" get separate entries.
                    this.m_extCollection[fi.Extension] = ext_event;
                }
                else
                {
                    if (this.CommandExtension(fi.Extension))
                    {
                        this.m_extensionn_name = fi.Extension.TrimStart('.');
                        ExtensionCommands ext_command = new ExtensionCommands();
                        ext_command.extension = m_extensionn_name;
                        ext_command.fileType = "CommandExt";
                        this.m_extCollection[fi.Extension] = ext_command;
                    }
                    else
                    {
                        this.m_extensionn_name = fi.Extension.TrimStart('.');
                        ExtensionComFile ext_com = new ExtensionComFile();
                        ext_com.extension = this.m_extensionn_name;
                        ext_com.fileType = "ComExt";
                        this.m_extCollection[fi.Extension] = ext_com;
                    }
                }
            }

            return breturn;
        }
    }
}
