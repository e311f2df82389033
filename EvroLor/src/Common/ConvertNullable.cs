/*
 * Converts strings to nullable numbers, returning null instead of throwing when the input is null,
 * empty or cannot be parsed.
 */
using System;

namespace Evrolor.Common
{
    public class ConvertNullable
    {
        public static double? ToNullableDouble(string v)
        {
            double? result = null;
            if (v != null && !v.Equals(""))
            { 
                try
                {
                    // double.Parse reads the current culture, so decimal and group separators
                    // depend on the locale.
                    result = double.Parse(v);
                }
                catch (Exception ) { }
            }
            return result;
        }

        public static int? ToNullableInt(string v)
        {
            int? result = null;
            if (v != null && !v.Equals(""))
            {
                try
                {
                    // Text outside the int range throws OverflowException, which the catch turns
                    // into a null result.
                    result = int.Parse(v);
                }
                catch (Exception) { }
            }
            return result;
        }

    }
}
