using System.Collections.Generic;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Class that holds the properties of the plugin src/CustomLogger.dll.
    /// </summary>
    public class DeltaProperties : PluginProperties
    {
        private List<string> m_FtpUris = new List<string>();
        private List<FTPCredential> m_Credentials = new List<FTPCredential>();

        /// <summary>
        /// A new array on every read. Changing it does not touch the stored list; use the Add and
        /// Remove methods.
        /// </summary>
        public FTPCredential[] Credentials
        {
            get { return m_Credentials.ToArray(); }
        }

        public string[] FTPUris
        {
            get { return m_FtpUris.ToArray(); }
        }
        
        /// <summary>
        /// Adds a URI string into the list of remembered URIs to connect to.
        /// </summary>
        /// <param name="uri">The URI to add.</param>
        public void AddNewFTPUri(string uri)
        {
            // No validation or duplicate check; the same URI can be stored twice.
            m_FtpUris.Add(uri);
            NotifyPropertyChanged("FTPUris");
        }

        /// <summary>
        /// Removes a URI from the list of remembered URIs.
        /// </summary>
        /// <param name="uriIndex">The index of the URI to delete.</param>
        public void RemoveFTPUri(int uriIndex)
        {
            // An index outside the list throws ArgumentOutOfRangeException before any notification
            // is raised.
            m_FtpUris.RemoveAt(uriIndex);
            NotifyPropertyChanged("FTPUris");
        }

        public void AddNewCredential(FTPCredential newCredential)
        {
            m_Credentials.Add(newCredential);
            NotifyPropertyChanged("Credentials");
        }

        public void RemoveCredential(FTPCredential credential)
        {
            // Matches by FTPCredential's Equals. When nothing matches, nothing is removed but the
            // notification still fires.
            m_Credentials.Remove(credential);
            NotifyPropertyChanged("Credentials");
        }
    }
}
