using System;
using Evrolor.Common;

namespace Evrolor.Zeiterfassung.Data.Exceptions
{
	/// <summary>
	/// Defines a special EvrolorException for critical errors
	/// </summary>
	public class FatalException : EvrolorException
	{
		/// <summary>
		/// The key and optional params are passed unchanged to EvrolorException. These overloads
		/// take up to three params, with or without an inner exception. Unlike the other exception
		/// types here it is not marked Serializable.
		/// </summary>
		public FatalException(string key, Exception exception) :
			base(key, exception)
		{
		}

		public FatalException(string key, Exception exception, string param1)
			: base(key, exception, param1)
		{
		}

		public FatalException(string key, Exception exception, string param1, string param2)
			: base(key, exception, param1, param2)
		{
		}

		public FatalException(string key, Exception exception, string param1, string param2, string param3)
			: base(key, exception, param1, param2, param3)
		{
		}

		public FatalException(string key)
			: base(key)
		{
		}

		public FatalException(string key, string param1)
			: base(key, param1)
		{
		}

		public FatalException(string key, string param1, string param2)
			: base(key, param1, param2)
		{
		}

		public FatalException(string key, string param1, string param2, string param3)
			: base(key, param1, param2, param3)
		{
		}
	}
}
