using System;
using System.Runtime.Serialization;

namespace EvroLor.Common.Exceptions
{
    /// <summary>
    /// Its own LoginException subtype, so this case can be caught apart from the others. The key
    /// becomes the message.
    /// </summary>
    [Serializable]
    public class UnknownNtsidException : LoginException
    {

        public UnknownNtsidException(string key)
            : base(key)
        {
        }

        public UnknownNtsidException(string key, Exception inner)
            : base(key, inner)
        {
        }

        // Constructor needed for serialization 
        // when exception propagates from a remoting server to the client.
        protected UnknownNtsidException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
