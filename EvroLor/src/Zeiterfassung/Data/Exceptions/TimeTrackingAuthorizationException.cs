/*
 * Serializable exception with no members of its own. Every constructor passes its arguments to
 * Exception unchanged, and the protected one is the hook used when the exception is deserialized.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data.Exceptions
{
    [Serializable]
    public class TimeTrackingAuthorizationException : Exception
    {
        public TimeTrackingAuthorizationException() : base() { }
        public TimeTrackingAuthorizationException(string message) : base(message) { }
        public TimeTrackingAuthorizationException(string message, Exception inner) : base(message,inner) { }
        protected TimeTrackingAuthorizationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
