using System;
using EvroLor.Common.Core;

namespace Evrolor.Common
{
    /// <summary>
    /// An exception carrying a text key and up to three parameters for its message. The key is
    /// the message; key and parameters are also stored in Data under the GlobalConstants error
    /// keys.
    /// </summary>
    public class EvrolorException : ApplicationException
    {
        public EvrolorException(string key, params string[] parameters)
            : this(key, null, parameters)
        {
        }

        public EvrolorException(string key, Exception exception, params string[] parameters)
            : base(key, exception)
        {
            Data[GlobalConstants.ERROR_KEY] = key;
            string[] paramKeys = { GlobalConstants.ERROR_PARAM_1, GlobalConstants.ERROR_PARAM_2, GlobalConstants.ERROR_PARAM_3 };
            for (int i = 0; i < parameters.Length && i < paramKeys.Length; i++)
            {
                Data[paramKeys[i]] = parameters[i];
            }
        }
    }
}
