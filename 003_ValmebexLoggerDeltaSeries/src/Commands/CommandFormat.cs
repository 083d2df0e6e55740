namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The text forms of a command (see DeltaCommand.ToString(CommandFormat)).
    /// </summary>
    public enum CommandFormat
    {
        /// <summary>A write: send prefix, command prefix and the fields, "#RMDIR,PC03,1".</summary>
        StandardOutput,
        /// <summary>As StandardOutput; the reply is checked with VerifyResponse.</summary>
        Verifiable,
        /// <summary>A read request: send prefix and command prefix, "#LI".</summary>
        GetFormat,
        /// <summary>The logger's reply: receive prefix, command prefix, "=" and the fields, "dRMDIR=PC03,1".</summary>
        Receive,
        /// <summary>A request for a file's content: "#FREAD,\CONFIG\CONTROL.TXT".</summary>
        FileContent
    }
}
