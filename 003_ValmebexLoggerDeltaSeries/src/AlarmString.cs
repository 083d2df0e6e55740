/*
 * Holds the editable wording (type text, high-state text and low-state text) for four built-in
 * kinds of alarm, and persists user edits to an XML file. The static constructor builds the four
 * entries from resource strings, records those texts as defaults, then calls Load to overlay saved
 * customisations matched by ID. Save writes only entries that differ from their defaults, and
 * nulls out the texts that did not change. As a result, Load leaves those texts at the resource
 * values. Load and Save both swallow every exception, so a missing, unreadable or malformed file
 * leaves the current texts in place.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Provides the wording for alarm messages.
    /// </summary>
    [Serializable]
    public class AlarmString : ICloneable
    {

        /// <summary>
        /// Fixed order: dataalarm, pump, raingauge, overflow. Entries copies this list into a new
        /// array on each call, so callers cannot add or remove entries. They do receive the same
        /// shared instances, and edits to those instances are what Save writes.
        /// </summary>
        private static List<AlarmString> InternalEntries = null;
        
        /// <summary>
        /// All available alarm strings [Type, High message, Low message].
        /// </summary>
        public static AlarmString[] Entries => InternalEntries.ToArray();

        /// <summary>
        /// These fields reference the same objects placed in InternalEntries, so text edited
        /// through them is seen by Save and IsCustom.
        /// </summary>
        public static AlarmString raingauge;
        public static AlarmString pump;
        public static AlarmString overflow;
        public static AlarmString dataalarm;

        #region Initialisation        
        static AlarmString()
        {
            // These fixed IDs are the keys Load uses to match saved entries. Changing one would
            // leave any saved customisation for that entry unmatched.
            raingauge = new AlarmString(new Guid("3959B2EA-4D87-40A1-9298-1171FF74BCF3"))
                {
                    AlarmTypeText = Resources.String_EventType_RainGauge,
                    HighStateText = Resources.String_AlarmMessage_Tipped,
                    LowStateText = Resources.String_AlarmMessage_Tipped
                };

            pump = new AlarmString(new Guid("3959B2EA-4D87-40A1-9298-1171FF74BCF4"))
                {
                    AlarmTypeText = Resources.String_EventType_Pump,
                    HighStateText = Resources.String_AlarmMessage_On,
                    LowStateText = Resources.String_AlarmMessage_Off
                };

            overflow = new AlarmString(new Guid("3959B2EA-4D87-40A1-9298-1171FF74BCF2"))
                {
                    AlarmTypeText = Resources.String_EventType_Overflow,
                    HighStateText = Resources.String_AlarmMessage_Submerged,
                    LowStateText = Resources.String_AlarmMessage_Exposed
                }; 

            // dataalarm is the only entry with DisallowTypeEditing set. That property is
            // XmlIgnore, so the file never changes it.
            dataalarm = new AlarmString(new Guid("3959B2EA-4D87-40A1-9298-1171FF74BCF1"))
                {
                    AlarmTypeText = Resources.String_DataAlarm,
                    HighStateText = Resources.String_AlarmMessage_High,
                    LowStateText = Resources.String_AlarmMessage_Low,
                    DisallowTypeEditing = true
                };

            InternalEntries = new List<AlarmString>() { dataalarm, pump, raingauge, overflow };
            // Defaults are captured before Load runs, so they stay the resource texts and IsCustom
            // compares against those rather than against file contents.
            foreach (var entry in InternalEntries)
            {
                entry.DefaultAlarmTypeText = entry.AlarmTypeText;
                entry.DefaultHighStateText = entry.HighStateText;
                entry.DefaultLowStateText = entry.LowStateText;
            }
            Load();
        }

        private static void Load()
        {
            try
            {
                var file = GetFile();

                // No file means no customisations, and the resource texts stay in use.
                if (!file.Exists) return;

                var ser = new XmlSerializer(typeof(AlarmStringSet));
                using (var fs = file.Open(FileMode.Open, FileAccess.Read))
                using (var reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    var set = (AlarmStringSet)ser.Deserialize(reader);
                    // If an exception occurs partway through this loop, entries already updated
                    // keep their new text, because the catch below does not undo them.
                    foreach (var item in set.Entries)
                    {
                        // Saved items whose ID matches none of the four entries are ignored. If
                        // the file lists the same ID twice, the later item's non-empty texts
                        // overwrite the earlier one's.
                        var entry = InternalEntries.FirstOrDefault(p => p.ID == item.ID);
                        if (entry != null)
                        {
                            // A null or empty text keeps the current value, so a text that Save
                            // wrote as null stays at its resource default.
                            if (!String.IsNullOrEmpty(item.AlarmTypeText))
                                entry.AlarmTypeText = item.AlarmTypeText;
                            if (!String.IsNullOrEmpty(item.HighStateText))
                                entry.HighStateText = item.HighStateText;
                            if (!String.IsNullOrEmpty(item.LowStateText))
                                entry.LowStateText = item.LowStateText;
                        }
                    }
                }
            }
            catch
            {
                // Failure to load custom alarm strings should not be a major error.
                // Ignore.
            }
        }
        /// <summary>
        /// Load and Save both call this, so they read and write the same path.
        /// </summary>
        private static FileInfo GetFile()
        {
            // The file sits under local application data in a folder named after the entry
            // assembly, so each executable has its own copy. A host with no entry assembly (an
            // AppDomain a test runner made) uses this library's name instead.
            return new FileInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                              Path.Combine((Assembly.GetEntryAssembly() ?? typeof(AlarmString).Assembly).GetName().Name, "alarmstrings.xml")));
        }

        /// <summary>
        /// Nothing in this class calls Save, so edited texts persist only when some caller invokes
        /// it.
        /// </summary>
        public static void Save()
        {
            try
            {
                var file = GetFile();
                // The per-application folder is created on the first save.
                if (!file.Directory.Exists)
                    file.Directory.Create();

                // Save only items for which they have changed
                var set = new AlarmStringSet();
                // Entries are cloned so that nulling out unchanged texts does not touch the live
                // entries. Example: if only pump's HighStateText was edited, the saved pump item
                // has HighStateText set and null AlarmTypeText and LowStateText, and the unedited
                // raingauge is omitted entirely.
                set.Entries = Entries.Where(p => p.IsCustom)
                        .Select(p =>
                        {
                            var clone = (AlarmString)p.Clone();
                            if (clone.AlarmTypeText == clone.DefaultAlarmTypeText)
                                clone.AlarmTypeText = null;
                            if (clone.HighStateText == clone.DefaultHighStateText)
                                clone.HighStateText = null;
                            if (clone.LowStateText == clone.DefaultLowStateText)
                                clone.LowStateText = null;
                            return clone;
                        }).ToArray();
                var ser = new XmlSerializer(typeof(AlarmStringSet));
                // FileMode.Create truncates any existing file, so entries reset to their defaults
                // disappear from it. If nothing is customised, the file holds an empty Entries
                // array.
                using (var fs = file.Open(FileMode.Create, FileAccess.Write))
                {
                    ser.Serialize(fs, set);
                }
            }
            catch
            {
                // Failure to save custom alarm strings should not be a major error.
                // Ignore.
            }
        }

               
        #endregion

        /// <summary>
        /// Serializable form of the entries.
        /// </summary>
        [Serializable]
        public class AlarmStringSet
        {
            public AlarmString[] Entries { get; set; }
            public AlarmStringSet() { }
        }

        /// <summary>
        /// Initializes a new instance of the AlarmString class.
        /// </summary>
        public AlarmString()
        { }

        /// <summary>
        /// XmlSerializer needs the public parameterless constructor above. This private one gives
        /// built-in entries and clones their fixed ID.
        /// </summary>
        private AlarmString(Guid id)
        {
            this.ID = id;
        }

        /// <summary>
        /// The ID is written as an XML attribute and is the only link between a saved item and a
        /// built-in entry.
        /// </summary>
        [XmlAttribute]
        public Guid ID { get; set; }

        #region Properties

        /// <summary>
        /// Returns whether the alarmstring has been customized
        /// </summary>
        [XmlIgnore]
        public bool IsCustom => (this.AlarmTypeText != this.DefaultAlarmTypeText) ||
                    (this.HighStateText != this.DefaultHighStateText) ||
                    (this.LowStateText != this.DefaultLowStateText);

        /// <summary>
        /// The defaults are neither serialized nor settable from outside, so deserialized items
        /// carry null defaults. Load copies only the three texts from them.
        /// </summary>
        [XmlIgnore]
        public string DefaultAlarmTypeText { get; private set; }
        [XmlIgnore]
        public string DefaultHighStateText { get; private set; }
        [XmlIgnore]
        public string DefaultLowStateText { get; private set; }

        /// <summary>
        /// XmlSerializer omits null strings, which is how unchanged texts are left out of the saved
        /// file.
        /// </summary>
        public string AlarmTypeText { get; set; }

        public string HighStateText { get; set; }
        public string LowStateText { get; set; }

        /// <summary>
        /// Whether the alarm type may not be edited by the user.
        /// </summary>
        [XmlIgnore]
        public bool DisallowTypeEditing { get; set; }        
       
        #endregion

        /// <summary>
        /// Every property is copied, including the defaults, so the clone's IsCustom matches the
        /// original and Save can compare each text against its default.
        /// </summary>
        public object Clone()
        {
            var entry = new AlarmString(this.ID);
            entry.DefaultAlarmTypeText = this.DefaultAlarmTypeText;
            entry.DefaultHighStateText = this.DefaultHighStateText;
            entry.DefaultLowStateText = this.DefaultLowStateText;
            entry.AlarmTypeText = this.AlarmTypeText;
            entry.HighStateText = this.HighStateText;
            entry.LowStateText = this.LowStateText;
            entry.DisallowTypeEditing = this.DisallowTypeEditing;
            return entry;
        }
    }
}
