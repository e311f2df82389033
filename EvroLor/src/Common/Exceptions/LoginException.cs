using System;
using System.Runtime.Serialization;

namespace EvroLor.Common.Exceptions
{
    /// <summary>
    /// Common base of the login failures, so callers can catch all of them at once. The key becomes
    /// the exception message.
    /// </summary>
    [Serializable]
    public class LoginException : ApplicationException
    {

        public LoginException(string key)
            : base(key)
        {
        }

        public LoginException(string key, Exception inner)
            : base(key, inner)
        {
        }

        // Constructor needed for serialization 
        // when exception propagates from a remoting server to the client.
        protected LoginException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
