/*
 * Exception that must be built with a message and an inner cause, because the parameterless
 * constructor is private.
 */
using System;

namespace COMEventHandler
{
    public class EventArgumentException : Exception
    {
        private EventArgumentException(){}

        public EventArgumentException(String error, Exception e)
            :base(error, e){}
        
    }
}
