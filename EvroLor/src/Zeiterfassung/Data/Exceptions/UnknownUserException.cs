/*
 * Derives from LoginException, so a LoginException handler catches it too. It has no members of
 * its own, and all four constructors pass their arguments to the base unchanged.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data.Exceptions
{
    [Serializable]
    public class UnknownUserException : LoginException
    {
        public UnknownUserException() : base() { }
        public UnknownUserException(string message) : base(message) { }
        public UnknownUserException(string message, Exception inner) : base(message,inner) { }
        protected UnknownUserException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
