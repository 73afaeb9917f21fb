/*
 * Plain exception type that can be thrown bare or with a message text.
 */
using System;

namespace COMEventHandler
{
    public class IllegalIndexException : Exception
    {

        public IllegalIndexException()
        {
        }

        public IllegalIndexException(string msg)
            : base(msg)
        {
        }
    }
}
