/*
 * Derives from LoginException, so handlers that catch LoginException also receive it. It adds no
 * members, and each constructor, including the deserialization one, forwards to the base.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data.Exceptions
{
    [Serializable]
    public class UnknownNtsidException : LoginException
    {
        public UnknownNtsidException() : base() { }
        public UnknownNtsidException(string message) : base(message) { }
        public UnknownNtsidException(string message, Exception inner) : base(message,inner) { }
        protected UnknownNtsidException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
