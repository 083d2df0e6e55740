namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The SMS data message a channel sends, by the first byte of the message (DeltaSMS.MessageCodes).
    /// 0xFC is the compressed message that carries the first digital and the first analogue
    /// channel together, so it is both the extended event of the digital channel and the status
    /// of the analogue channel.
    /// </summary>
    public enum MessageTypeCode : byte
    {
        OffOnDemand = 0,
        LoggerFunctionReading = 0xF2,
        PrimaryEvent = 0xF3,
        PrimaryEventExtended = 0xFC,
        LoggerFunctionStatus = 0xFC
    }
}
