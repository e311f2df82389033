using System;

namespace Evrolor.Common
{
    public static class SqlUtil
    {
        /// <summary>
        /// Generisches Überprüfen eines Ausdrucks für Null-Wert.
        /// </summary>
        public static object ConvertToDbNull<T>(T value)
        {
            // A null reference or an empty Nullable<T> both become DBNull.Value.
            return (object)value ?? DBNull.Value;
        }
    }
}
