/*
 * Converts a duration given as a double count of hours into an "h:mm" string for WPF bindings; the
 * fraction of the hour becomes rounded minutes, and converting back is not supported.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace EvroLor.Common.Converters
{
    public class FormatingTime : IValueConverter
    {


        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            // The value must be a boxed double; null or any other boxed type throws on this
            // unboxing cast.
            double d_hours = (double)value;

            double i_fraction = Math.Abs(d_hours - Math.Truncate(d_hours));

            // Example: 1.25 h has a fraction of 0.25, which gives 15 minutes and the text "1:15".
            int i_frac_minutes = (int)Math.Round(60 * i_fraction);

            // Rounding can give 60 minutes: 1.999 h gives 2:00 instead of 1:60, -1.999 h gives -2:00.
            if (i_frac_minutes == 60)
            {
                d_hours = Math.Truncate(d_hours) + Math.Sign(d_hours);
                i_frac_minutes = 0;
            }
            
            // The sign goes before the hours only, so -1.5 h gives -1:30 and -0.5 h gives -0:30.
            string s_hours_minutes = (d_hours < 0 ? "-" : "") + Math.Abs(Math.Truncate(d_hours)).ToString() + ":" + i_frac_minutes.ToString("00");

            return s_hours_minutes;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter is one-way, so a two-way binding throws when it writes back.
            throw new NotImplementedException();
        }

        #endregion
    }
}
