/*
 * Serializable base exception for UnknownNtsidException, UnknownUserException and
 * WrongPasswordException, so a handler catching it also receives all three; its constructors only
 * forward to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data.Exceptions
{
    [Serializable]
    public class LoginException : Exception
    {
        public LoginException() : base() { }
        public LoginException(string message) : base(message) { }
        public LoginException(string message, Exception inner) : base(message,inner) { }
        protected LoginException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
