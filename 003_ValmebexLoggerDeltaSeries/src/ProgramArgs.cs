/*
 * Holds the options for programming a logger: send only changes, delete data, force the DT send,
 * plus the comms method and FTP target. The shorter constructors chain to the four-argument one,
 * defaulting forceSendDT to false and the comms method to Auto.
 */
using System;

namespace Valmebex.Logger.DeltaSeries
{
    public class ProgramArgs
    {
        
        public bool ChangesOnly { get; private set; }
        public bool DeleteData { get; private set; }
        public bool ForceSendDT { get; private set; }
        /// <summary>
        /// Unlike the three flags, the comms method and FTP settings stay settable after
        /// construction.
        /// </summary>
        public CommunicationMethod CommsMethod { get; set; }
        /// <summary>
        /// The FTP address used if the comms method resolves to FTP.
        /// </summary>
        public Uri FTPAddress { get; set; }
        public System.Net.NetworkCredential FTPCredential { get; set; }

        public ProgramArgs(bool changesOnly, bool deleteData)
            : this(changesOnly, deleteData, false)
        {

        }

        public ProgramArgs(bool changesOnly, bool deleteData, bool forceSendDT)
            : this(changesOnly, deleteData, forceSendDT, CommunicationMethod.Auto)
        {

        }

        public ProgramArgs(bool changesOnly, bool deleteData, CommunicationMethod commsMethod)
            : this(changesOnly, deleteData, false, commsMethod)
        { 
        
        }

        public ProgramArgs(bool changesOnly, bool deleteData, bool forceSendDT, CommunicationMethod commsMethod)
        {
            DeleteData = deleteData;
            ChangesOnly = changesOnly;
            ForceSendDT = forceSendDT;
            CommsMethod = commsMethod;
        }
    }
}
