/*
 * Exception type that is thrown bare or wraps a cause; when it wraps one, its own message is
 * empty.
 */
using System;

namespace COMEventHandler
{
    public class NotListTypeException : Exception
    {

        public NotListTypeException()
        {
        }

        public NotListTypeException(Exception e)
            : base("", e)
        {
        }
    }
}
