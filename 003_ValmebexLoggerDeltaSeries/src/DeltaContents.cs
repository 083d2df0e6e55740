/*
 * Holds one entry from a logger's flash-card directory listing: name, date, time, size and
 * attribute, filled by parsing one listing line. A folder entry can ask its logger for the entries
 * inside it. Each child gets that logger as its parent, so it can list its own contents in turn.
 * Setting the parent logger or the children raises PropertyChanged so listeners are told.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Valmebex.Logger.DeltaSeries.Fields;
using Valmebex.Logger.DeltaSeries.Enumerations;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// It represents a logger contents list
    /// </summary>
    public class DeltaContents : INotifyPropertyChanged
    {
        private string m_strName = string.Empty;
        private string m_strPath = string.Empty;
        /// <summary>
        /// The date and time fields keep their own display formats, and Parse writes into these
        /// instances rather than replacing them.
        /// </summary>
        private FieldDateTime m_time = new FieldDateTime(FieldDateTime.DisplayType.TimeHourMinuteLeadingZero);
        private FieldDateTime m_date = new FieldDateTime(FieldDateTime.DisplayType.DateEuropean);
        private FieldUInt32 m_size = new FieldUInt32(0);
        private DeltaFileAttribute m_attribute;
        private DeltaContents[] m_Children = new DeltaContents[]{};
        private DeltaLogger m_ParentLogger;

        /// <summary>
        /// File path in the flash card.
        /// </summary>
        public string CompletePath
        {
            get
            {
                // Trailing backslashes are cut from the path and any from the name, so Path \DATA\
                // and Name LOG1.DAT give \DATA\LOG1.DAT.
                return m_strPath.TrimEnd('\\')+"\\"+m_strName.Trim('\\');
            }
        }
        /// <summary>
        /// Path of the file in the flash card.
        /// </summary>
        public string Path
        {
            get
            {
                return m_strPath;
            }
            set
            {
                m_strPath = value;
            }
        }
        /// <summary>
        /// File name.
        /// </summary>
        public string Name
        {
            get
            {
                return m_strName;
            }
        }
        /// <summary>
        /// Date Stamp.
        /// </summary>
        public FieldDateTime Date
        {
            get
            {
                return m_date;
            }
        }
        /// <summary>
        /// Time Stamp
        /// </summary>
        public FieldDateTime Time
        {
            get
            {
                return m_time;
            }
        }
        /// <summary>
        /// File Size
        /// </summary>
        public FieldUInt32 Size
        {
            get
            {
                return m_size;
            }
            set
            {
                m_size = value;
            }
        }
        /// <summary>
        /// File attribute (read only, hidden or system).
        /// </summary>
        public DeltaFileAttribute Attribute
        {
            get
            {
                return m_attribute;
            }
        }

        /// <summary>
        /// Logger file belongs to.
        /// </summary>
        public DeltaLogger ParentLogger
        {
            get
            {
                return m_ParentLogger;
            }
            // The logger is set only by the constructor or by a parent's GetChildren. Each set
            // raises PropertyChanged, even when the value is unchanged.
            private set
            {
                m_ParentLogger = value;
                if(PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ParentLogger"));
                }
            }
        }
        /// <summary>
        /// Only applicable pathnames, folder will have this information.
        /// </summary>
        public DeltaContents[] Children
        {
            get
            {
                return m_Children;
            }
            // GetChildren assigns a new array each time, and each assignment is announced.
            private set
            {
                m_Children = value;
                if (PropertyChanged != null )
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Children"));
                }
            }
        }
        /// <summary>
        /// Default constructor;
        /// </summary>
        public DeltaContents()
        {

        }
        /// <summary>
        /// Constructor using path.
        /// </summary>
        /// <param name="path"></param>
        public DeltaContents(string path)
            : this()
        {
            this.Path = path;
        }
        public DeltaContents(DeltaLogger logger, string path)
            : this(path)
        {
            this.ParentLogger = logger;
        }
        /// <summary>
        /// Gets Children content files if the instance is folder.
        /// </summary>
        /// <param name="logger">Indicates source logger.</param>
        /// <returns></returns>
        public bool GetChildren(DeltaLogger logger)
        {
            bool bIsSucceeded = false;

            // Without a connected logger nothing is sent; the method returns false and Children
            // stays as it was.
            if (logger!= null && logger.IsConnected)
            {
                List<EventReport> reports = new List<EventReport>();
                Commands.ListDirectory command = new Commands.ListDirectory("#", "d");
                // Unlike CompletePath, this trims backslashes from both ends of Path, so Path
                // \DATA\ and Name LOG1 give DATA\LOG1.
                command.Path.Value = this.Path.Trim('\\') + "\\" + Name;
                command.AcceptChanges();
                // The report list is filled by the send but never examined, so the result shows
                // only that a request was made, not what came back.
                logger.SendCommand(command, reports, "", Commands.CommandFormat.Verifiable, CommunicationMethod.TCP_IP);
                // The . and .. entries are dropped, and every kept entry gets this logger as its
                // parent, which also raises that child's PropertyChanged.
                Children = command.Contents.FindAll(item =>
                    {
                        if (item.Name != "." && item.Name != "..")
                        {
                            item.ParentLogger = logger;
                            return true;
                        }
                        return false;
                    }).ToArray();
                bIsSucceeded = true;
            }

            return bIsSucceeded;
        }
        /// <summary>
        /// Gets its chratdren if the instance represents folder.
        /// </summary>
        /// <returns></returns>
        public bool GetChildren()
        {
            // An entry built without a logger has a null ParentLogger, so this overload returns
            // false.
            return GetChildren(ParentLogger);
        }

        /// <summary>
        /// Parse the ContentsListing message.
        /// </summary>
        /// <param name="strContentListing"></param>
        /// <returns></returns>
        public bool Parse(string strContentListing)
        {
            bool bResult = true;
            // Repeated spaces collapse, so a name containing a space yields more than four fields
            // and fails.
            string[] arFields = strContentListing.Split(new char[]{' '},StringSplitOptions.RemoveEmptyEntries);
            // Expects four fields: the name, the date and time joined by a comma, the size, and a
            // numeric attribute.
            if (arFields.Length == 4)
            {
                // The name is stored before anything else is checked and stays even when the rest
                // of the line fails.
                m_strName = arFields[0];
                string[] arTimeStamps = arFields[1].Split(new char[] { ','});
                if (arTimeStamps.Length == 2)
                {

                    // Date
                    

                    if (m_date.Parse(arTimeStamps[0]))
                    {
                        // Time
                        if (!m_time.Parse(arTimeStamps[1]))
                        {
                            bResult = false;
                        }
                    }
                    else
                    {
                        bResult = false;
                    }

                }
                else
                {
                    bResult = false;
                }



                // Size and attribute are still parsed after a bad timestamp, so one failure does
                // not stop later fields from being filled.
                if (m_size.Parse(arFields[2]))
                {

                    int iTemp = 0;
                    if (int.TryParse(arFields[3], out iTemp))
                    {
                        // The integer is cast with no range check, so values outside
                        // DeltaFileAttribute's members are kept as they are.
                        m_attribute = (DeltaFileAttribute)iTemp;
                                         
                    }
                    else
                    {
                        bResult = false;
                    }
                }
                else
                {
                    bResult = false;
                }


            }
            else
            {
                bResult = false;
            }

            return bResult;
        }

        /// <summary>
        /// For debugging purpose.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("{0}, {1} {2}, {3} bytes , {4}", m_strName, m_date, m_time, m_size, m_attribute);
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
