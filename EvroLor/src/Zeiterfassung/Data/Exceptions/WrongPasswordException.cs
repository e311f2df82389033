/*
 * A LoginException subtype with no extra state, so catching LoginException covers it as well. Its
 * constructors, including the protected deserialization one, simply forward to the base.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data.Exceptions
{
    [Serializable]
    public class WrongPasswordException : LoginException
    {
        public WrongPasswordException() : base() { }
        public WrongPasswordException(string message) : base(message) { }
        public WrongPasswordException(string message, Exception inner) : base(message,inner) { }
        protected WrongPasswordException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
