/*
 * Exception type that is thrown bare or wraps a cause; when it wraps one, its own message is left
 * empty.
 */
using System;

namespace COMEventHandler
{
    public class NotTransactionTypeException : Exception
    {

        public NotTransactionTypeException()
        {
        }

        public NotTransactionTypeException(Exception e)
            : base("", e)
        {
        }
    }
}
