/*
 * SMS message carrying text; the string constructor wraps the number in a PhoneNumber first, then
 * stores the text as typed Content.
 */
using System;
using DalleRex.CommonLib;

namespace DalleRex.CommonData
{
    public class SMSTextMessage : SMSMessage<String>
    {
        public SMSTextMessage(PhoneNumber phoneNumber, String message)
            : base(phoneNumber)
        {
            Content = message;
        }
        public SMSTextMessage(String phoneNumber, String message)
            : this(new PhoneNumber(phoneNumber), message)
        {

        }
    }
}
