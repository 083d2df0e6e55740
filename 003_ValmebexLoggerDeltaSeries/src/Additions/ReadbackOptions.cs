using System;
using System.ComponentModel;
using System.Net;
using Valmebex.Logger.DeltaSeries;

namespace Valmebex.Logger.DeltaSeries.Additions
{
    /// <summary>
    /// Defines the readback type made from the CustomLoggerPlugin src/CustomLogger.dll. 
    /// </summary>
    public class ReadbackOptions : INotifyPropertyChanged
    {
        public enum ReadbackType
        {
            LastReadback = 0,
            AllData = 1,
            CustomDates = 2
        }
        /// <summary>
        /// The constructors overwrite both dates, so these initial values are never observed.
        /// </summary>
        private DateTime m_dtStart = DateTime.MinValue;
        private DateTime m_dtEnd = DateTime.MaxValue;
        private ReadbackType m_ReadbackType = ReadbackType.LastReadback;
        private CommunicationMethod m_CommunicationMode = CommunicationMethod.Auto;
        private Channel[] m_SelectedChannels = new Channel[] { };

        public bool SendSMSDataToHost { get; set; }
        public DateTime EndDateTime
        {
            get { return m_dtEnd; }
            set
            {
                m_dtEnd = value;
                NotifyPropertyChanged("EndDateTime");
            }
        }

        public DateTime StartDateTime
        {
            get { return m_dtStart; }
            set
            {
                m_dtStart = value;
                NotifyPropertyChanged("StartDateTime");
            }
        }

        public ReadbackType SelectedReadbackType
        {
            get { return m_ReadbackType; }
            set
            {
                m_ReadbackType = value;
                NotifyPropertyChanged("SelectedReadbackType");
            }
        }

        /// <summary>
        /// FTPUri, FTPCredentials and SendSMSDataToHost raise no PropertyChanged, so bound controls
        /// do not refresh when they change.
        /// </summary>
        public Uri FTPUri { get; set; }

        public NetworkCredential FTPCredentials { get; set; }

        public CommunicationMethod CommunicationMode
        {
            get { return m_CommunicationMode; }
            // Like every notifying setter here, it raises even when the value is unchanged.
            set
            {
                m_CommunicationMode = value;
                if(PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CommunicationMode"));
                }
            }
        }

        public Channel[] SelectedChannels
        {
            get { return m_SelectedChannels; }
            // Stores the array reference as given. Null is accepted, and later edits to the
            // array's elements raise nothing.
            set { m_SelectedChannels = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SelectedChannels"));
                }
            }
        }

        /// <summary>
        /// Parameterless Constructor, sets End Datetime to now, and start of readback sequence to now.
        /// </summary>
        public ReadbackOptions()
        {
            // Goes through the setters, but no handler can be attached yet, so nothing is raised.
            EndDateTime = DateTime.Now;
            StartDateTime = DateTime.Now;
        }

        /// <summary>
        /// Writes the fields directly, raising no notifications. Start is not checked against end.
        /// </summary>
        public ReadbackOptions(ReadbackType a_ReadbackType, DateTime a_dtStart, DateTime a_dtEnd)
        {
            m_ReadbackType = a_ReadbackType;
            m_dtStart = a_dtStart;
            m_dtEnd = a_dtEnd;
        }

        /// <summary>
        /// This method will notify the application of a property change, and ensure that the UI updates when the ReadbackOptions class changes.
        /// </summary>
        /// <param name="propertyName">The name of the property that has changed.</param>
        protected void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Event Handler for when a property changes in the readback options, 
        /// This allows for the application to use live binding and ensure that changes are saved immediately, rather than having to 
        /// wait for the values to be passed back through a specific neat encapuslated class.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
