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

            // The value must be a boxed double of decimal hours. Anything else throws
            // InvalidCastException.
            double d_hours = (double)value;

            double i_fraction = d_hours - Math.Truncate(d_hours);

            int i_frac_minutes = (int)Math.Round(60 * i_fraction);

            // Rounding can give 60 minutes: 1.999 h gives 2:00 instead of 1:60.
            if (i_frac_minutes == 60)
            {
                d_hours = Math.Truncate(d_hours) + 1;
                i_frac_minutes = 0;
            }
            
            string s_hours_minutes = Math.Truncate(d_hours).ToString() + ":" + i_frac_minutes.ToString("00");

            return s_hours_minutes;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
