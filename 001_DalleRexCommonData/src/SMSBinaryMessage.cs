/*
 * SMS message carrying raw bytes; the string constructor wraps the number in a PhoneNumber first,
 * then sets Content through the typed base.
 */
using System;
using DalleRex.CommonLib;

namespace DalleRex.CommonData
{
    public class SMSBinaryMessage : SMSMessage<byte[]>
    {
        public SMSBinaryMessage(PhoneNumber phoneNumber, byte[] message)
            : base(phoneNumber)
        {
            Content = message;
        }
        public SMSBinaryMessage(String phoneNumber, byte[] message)
            : this(new PhoneNumber(phoneNumber), message)
        {

        }
    }
}
