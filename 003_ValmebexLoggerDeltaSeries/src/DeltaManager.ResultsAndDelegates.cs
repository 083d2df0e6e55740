namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// WinUSBFailure is the only failure result listed for starting the manager.
    /// </summary>
    public enum DeltaManagerStartResult
    {
        Success,
        WinUSBFailure,
    }

    /// <summary>
    /// NoConflicts is the only value that reports no clash on site name, serial number or phone
    /// number.
    /// </summary>
    public enum DeltaSaveResponse
    {
        /// <summary>
        /// Site name exists.
        /// </summary>
        SiteNameExists,
        /// <summary>
        /// Serial number exists.
        /// </summary>
        SerialNumberExists,
        /// <summary>
        /// Telephone number exists.
        /// </summary>
        PhoneNumberExists,
        /// <summary>
        /// No conflicts found.
        /// </summary>
        NoConflicts
    }

    #region Delegates

    /// <summary>
    /// The signature of a delegate representing a general event
    /// </summary>
    /// <param name="sender"></param>
    public delegate void EventDelegate(object sender);

    /// <summary>
    /// The signature of a delegate representing an general event
    /// carring an error code argument
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void EventReportDelegate(object sender, ErrorEventArgs e);

    /// <summary>
    /// Delegates for programming and querying remote loggers, each with its own event arguments.
    /// </summary>
    public delegate void ProgramRemoteDelegate(object sender, ProgramRemoteEventArgs e);
    public delegate void RemoteCommandQueryDelegate(object sender, RemoteQueryEventArgs e);
    public delegate void SendCommandsDelegate(object sender, SendCommandsRemoteEventArgs e);
    #endregion

}
