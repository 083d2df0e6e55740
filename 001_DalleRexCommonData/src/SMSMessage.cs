/*
 * Abstract SMS messages store the recipient PhoneNumber as the base Destination, and the generic
 * subclass adds a Content property typed as T_Data over the untyped base Content.
 */
using DalleRex.CommonLib;

namespace DalleRex.CommonData
{
    public abstract class SMSMessage : MessageBase
    {
        public PhoneNumber PhoneNumber
        {
            get
            {
                return (PhoneNumber)base.Destination;
            }
        }
        public SMSMessage(PhoneNumber phonenumber)
        {
            base.Destination = phonenumber;
        }
    }

    public abstract class SMSMessage<T_Data> : SMSMessage
    {
        public SMSMessage(PhoneNumber phoneNumber) : base(phoneNumber)
        {
        }

        public new T_Data Content
        {
            // The cast throws if the base Content holds another type.
            get { return (T_Data)base.Content; }
            set { base.Content = value; }
        }
    }
}
