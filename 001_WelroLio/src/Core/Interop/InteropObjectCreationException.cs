/*
 * ApplicationException subclass taking a message, optionally with the inner exception that caused
 * it.
 */
using System;

namespace WelroLio.Core.Interop
{
    public class InteropObjectCreationException : ApplicationException
    {
        public InteropObjectCreationException(string message) : base(message) { }
        public InteropObjectCreationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
