using System;
using System.Runtime.Serialization;

namespace EvroLor.Common.Exceptions
{
    /// <summary>
    /// Its own LoginException subtype, so this case can be caught apart from the others. The key
    /// becomes the message.
    /// </summary>
    [Serializable]
    public class UnknownUserException : LoginException
    {

        public UnknownUserException(string key)
            : base(key)
        {
        }

        public UnknownUserException(string key, Exception inner)
            : base(key, inner)
        {
        }

        // Constructor needed for serialization 
        // when exception propagates from a remoting server to the client.
        protected UnknownUserException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
