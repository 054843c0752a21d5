/*
 * Exception that also records a Source given by the caller. Inside this namespace, the plain name
 * SystemException refers to this class, not System.SystemException.
 */
using System;

namespace WELVOZA.lib.comm
{
    public class SystemException : Exception
    {
        public SystemException(string source, string message, Exception inner)
            : base(message, inner)
        {
            this.Source = source;
        }

        public SystemException(string source, string message)
            : base(message)
        {
            this.Source = source;
        }
    }
}
