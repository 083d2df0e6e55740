/*
 * Raised by NativeList.IssueBuild; its two constructors pass a message, or a message plus inner
 * exception, to ApplicationException.
 */
using System;

namespace DalleRex.PlugIn
{
    public class NativeListException : System.ApplicationException
    {
        public NativeListException(string astrMessage)
            :
            base(astrMessage)
        {
        }

        public NativeListException(string astrMessage, Exception ainnerException)
            :
            base(astrMessage, ainnerException)
        {
        }
    }
}
