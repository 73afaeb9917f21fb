/*
 * Defines an application exception type whose constructors hand the message and any inner
 * exception unchanged to ApplicationException.
 */
using System;
using System.Windows.Forms;

namespace Session_Framework
{
    public class VistaException : System.ApplicationException
    {

        public VistaException()
        {
        }

        public VistaException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException.
        /// </summary>
        public VistaException(string message, System.Exception inner) : base(message, inner)
        {
        }

    }
}
