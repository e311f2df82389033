/*
 * Defines a serializable exception that adds no members. All four constructors hand their
 * arguments straight to Exception, and the protected one rebuilds the exception from
 * SerializationInfo during deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data.Exceptions
{
    [Serializable]
    public class DatabaseEntryNotFoundException : Exception
    {
        public DatabaseEntryNotFoundException() : base() { }
        public DatabaseEntryNotFoundException(string message) : base(message) { }
        public DatabaseEntryNotFoundException(string message, Exception inner) : base(message,inner) { }
        protected DatabaseEntryNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
