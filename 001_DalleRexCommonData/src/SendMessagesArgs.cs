/*
 * Holds a batch of messages, copied into an array at construction so later changes to the source
 * sequence don't show.
 */
using System.Collections.Generic;
using System.Linq;
using DalleRex.CommonData;

namespace DalleRex.CommonData
{
    public class SendMessagesArgs<TMessageType> where TMessageType : MessageBase
    {
        public SendMessagesArgs(IEnumerable<TMessageType> messages)
        {
            Messages = new List<TMessageType>(messages).ToArray();
        }

        public TMessageType[] Messages { get; private set; }

    }
}
