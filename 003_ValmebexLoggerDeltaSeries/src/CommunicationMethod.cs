namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// How commands reach a logger. Auto lets the logger's own settings decide; remote commands
    /// need one of the others.
    /// </summary>
    public enum CommunicationMethod
    {
        Auto = 0,
        GSM,
        TCP_IP,
        FTP
    }
}
