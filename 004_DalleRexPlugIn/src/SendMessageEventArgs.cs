/*
 * Event data for IATSMSClient.SendMessage: a logger type and a fixed array of messages, each
 * holding a phone number and text, plus a Success flag that handlers can set.
 */
using System;
using System.Collections.Generic;

namespace DalleRex.PlugIn
{
    public class SendMessageEventArgs : EventArgs
    {
        private string m_PlugInName;
        private MessageDetail[] m_Messages;
        private bool m_Success;

        public string LoggerType
        {
            get { return m_PlugInName; }
            private set { m_PlugInName = value; }
        }

        public bool Success
        {
            get { return m_Success; }
            set { m_Success = value; }
        }

        public MessageDetail[] Messages
        {
            get { return m_Messages; }
            private set { m_Messages = value; }
        }

        public SendMessageEventArgs(IEnumerable<MessageDetail> messages, string loggerType)
        {
            this.LoggerType = loggerType;
            // Copies the sequence into a new array, so later changes to the source collection are
            // not seen; a null sequence throws ArgumentNullException.
            this.Messages = new List<MessageDetail>(messages).ToArray();
        }

        public class MessageDetail
        {
            public string PhoneNumber { get; set; }
            public string Message { get; set; }
        }
    }
}
