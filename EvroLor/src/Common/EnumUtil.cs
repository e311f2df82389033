/*
 * Produces display text for enum values. Description returns a DescriptionAttribute's text when
 * the field has one, and otherwise a title-cased form of the name. GetAllValuesAndDescriptions
 * pairs every value of an enum type with that text.
 */
using Evrolor.Common.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Evrolor.Common
{
    public static class EnumUtil
    {
        public static string Description(this Enum eValue)
        {
            var nAttributes = eValue.GetType()
                .GetField(eValue.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (nAttributes.Any())
                return (nAttributes.First() as DescriptionAttribute).Description;

            // Replace _ with Space, as enums can't contain spaces, so usually have _ instead:
            var ti = CultureInfo.CurrentCulture.TextInfo;
            // Example: MONTH_END becomes "month end" after the replace and lowercase, then "Month
            // End". Lowercasing first matters because ToTitleCase leaves all-uppercase words
            // unchanged.
            return ti.ToTitleCase(ti.ToLower(eValue.ToString().Replace("_", " ")));
        }

        public static IEnumerable<ValueDescription> GetAllValuesAndDescriptions(Type t)
        {
            if (!t.IsEnum)
                throw new ArgumentException($"{nameof(t)} must be an enum type");

            // ToList runs the reflection for every value once, here, rather than on each
            // enumeration of the result.
            return Enum.GetValues(t).Cast<Enum>().Select((e) => new ValueDescription() { Value = e, Description = e.Description() }).ToList();
        }
    }
}
