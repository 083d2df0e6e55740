/*
 * Contract for an SMS client: it tests and processes incoming messages, reports its connection and
 * SMS type, and raises SendMessage for outgoing ones.
 */
using System;

namespace DalleRex.PlugIn
{
    public interface IATSMSClient
    {
        bool ConnectedToServer { get; }
        bool CanProcessSMSMessage(string message);
        bool IsSendMessage(string message);
        bool IsBinary(byte[] message);
        bool ProcessSMSMessage (string id, string phoneNumber, byte[] bytesMessage, DateTime dt);
        string GetSMSType();
        event EventHandler<SendMessageEventArgs> SendMessage;
    }
}
