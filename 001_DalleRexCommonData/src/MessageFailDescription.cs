/*
 * Immutable pair of an index and a MessageFailReason, both fixed by the constructor and readable
 * but not settable from outside.
 */
using System;
using DalleRex.CommonData;

namespace DalleRex.CommonData
{
    public class MessageFailDescription
    {
        public MessageFailDescription(int index, MessageFailReason reason)
        {
            Index = index;
            Reason = reason;
        }
        public int Index { get; private set; }
        public MessageFailReason Reason { get; private set; }
    }
}
