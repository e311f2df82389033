/*
 * Serializable exception that adds no state. Its message and inner exception are handled entirely
 * by Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Evrolor.Zeiterfassung.Data.Exceptions
{
    [Serializable]
    public class TimeTrackingStateException : Exception
    {
        public TimeTrackingStateException()
            : base()
        {
        }

        public TimeTrackingStateException(string message)
			: base(message)
        {
        }

        public TimeTrackingStateException(string message, Exception inner)
			: base(message, inner)
        {
        }

        /// <summary>
        /// The formatter calls this during deserialization, and it must stay protected so derived
        /// types can chain to it.
        /// </summary>
        protected TimeTrackingStateException(SerializationInfo info, StreamingContext context)
			: base(info, context)
        {
        }
    }
}
