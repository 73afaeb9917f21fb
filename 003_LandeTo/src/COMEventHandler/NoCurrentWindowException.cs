/*
 * Exception type that is thrown bare or wraps a cause; when it wraps one, its own message is
 * empty.
 */
using System;

namespace COMEventHandler
{
    public class NoCurrentWindowException : Exception
    {

        public NoCurrentWindowException()
        {
        }

        public NoCurrentWindowException(Exception e)
            : base("", e)
        {
        }
    }
}
