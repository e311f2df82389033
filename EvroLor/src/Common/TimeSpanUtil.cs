using System;
using System.Globalization;

namespace Evrolor.Common
{
	public static class TimeSpanUtil
	{
		#region Constant definitions

		/// <summary>
		/// Anzahl erlaubter Stellen im TimeSpan (7 totalticks).
		/// </summary>
		private const int TIMESPAN_SIZE = 7;

		#endregion

		/// <summary>
		/// Erstellt aus einem TimeSpan einen String. Format = 00:00:00 (hh:mm:ss).
		/// Zeigt Stunden auf 3 stellen an, wenn Anzahl ueber 99 ist.
		/// </summary>
		public static string getTimespanFormatted(TimeSpan ts, bool industrie = false)
		{
			var formatiert = "";
			if (industrie)
			{
				// Decimal hours rounded to two places in the current culture. With German
				// settings, 1h30m gives "1,50", and values of 1000 or more get group separators.
				double val = Math.Round(ts.TotalHours, 2);
				CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
				var numberFormatInfo = culture.NumberFormat;
				formatiert = val.ToString("N", numberFormatInfo);
			}
			else
			{
				//Prefix
				var prefix = "";
				// The sign comes from the total and every part is printed unsigned, so minus 1h30m
				// gives "-01:30:00".
				if (ts.TotalHours < 0)
				{
					prefix = "-";
				}

				//Hours
				var hours_formatted = "";
				// Hours include whole days, so 1 day 2 hours shows 26. The "000" format pads but
				// never truncates, so 1234 hours prints all four digits.
				var hours = Math.Floor(Math.Abs(ts.TotalHours));
				if (hours > 99)
				{
					hours_formatted = hours.ToString("000");
				}
				else
				{
					hours_formatted = hours.ToString("00");
				}

				var minutes = Math.Abs(ts.Minutes).ToString("00");
				var seconds = Math.Abs(ts.Seconds).ToString("00");
				var separator = DateTimeFormatInfo.CurrentInfo.TimeSeparator;

				formatiert = prefix + hours_formatted + separator + minutes + separator + seconds;
			}

			return formatiert;
		}


		/// <summary>
		/// Rundet einen TimeSpan auf dezimalstellen.
		/// Mindestens 0, maximal 7 Dezimalstellen.
		/// Rundung auf Null wird nicht ausgewertet (Division durch 0).
		/// </summary>
		public static TimeSpan runden(TimeSpan ts, int dezimalstellen)
		{
			// Ticks are 100 ns, so seven places of a second. With two places, div = 10^5 ticks =
			// 10 ms. Math.Round rounds halves to even: 150000 ticks become 200000 and 250000
			// become 200000.
			var div = (int)Math.Pow(10, TIMESPAN_SIZE - dezimalstellen);
			var newTs = new TimeSpan((long)Math.Round(1.0 * ts.Ticks / div) * div);
			return newTs;
		}

		/// <summary>
		/// Liefert die Differenz zwischen zwei TimeSpans.
		/// Bildet die Differenz in Total-Stunden, Minuten, Sekunden und TimeSpan
		/// und gibt diese als StringHashMap mit den Label-Elementen
		/// #differenzwert
		/// #stunden
		/// #minuten
		/// #sekunden
		/// zurück.
		///
		/// Die zurückgelieferten Werte von Minuten und Sekunden sind als absolute Werte (als Betrag ohne Vorzeichen) zu interpretieren.
		/// </summary>
		public static StringHashMap differenzAsUnitValues(TimeSpan v1, TimeSpan v2)
		{
			var values = new StringHashMap();

			// Seconds and Minutes are components (-59..59) carrying the sign of the difference, so
			// both are made positive. TotalHours keeps the sign and the fraction. Example: 1h
			// minus 2h30m15s gives Stunden -1.5041667, Minuten 30, Sekunden 15.
			TimeSpan differenzwert= v1 - v2;

			int sIntVal= differenzwert.Seconds;
			if (sIntVal < 0)
			{
				sIntVal = differenzwert.Seconds * -1;
			}

			int mInt= differenzwert.Minutes;
			if (mInt < 0)
			{
				mInt = differenzwert.Minutes * -1;
			}

			double hDouble = differenzwert.TotalHours;

			// Labels are the enum member names ("Differenzwert", "Stunden", and so on). Lookups
			// are case-sensitive, so the lowercase labels used by differenzAsUnitValuesOld do not
			// find these entries.
			values.Add(TimeSpanUtil.Wert.Differenzwert, differenzwert);
			values.Add(TimeSpanUtil.Wert.Stunden, hDouble);
			values.Add(TimeSpanUtil.Wert.Minuten, mInt);
			values.Add(TimeSpanUtil.Wert.Sekunden, sIntVal);
			return values;
		}

		/// <summary>
		/// Member names serve as StringHashMap labels, so renaming a member changes the key.
		/// </summary>
		public enum Wert
		{
			Differenzwert,
			Stunden,
			Minuten,
			Sekunden
		}

		/// <summary>
		/// Liefert die Differenz zwischen zwei TimeSpans.
		/// Bildet die Differenz in Total-Stunden, Minuten, Sekunden und TimeSpan
		/// und gibt diese als StringHashMap mit den Label-Elementen
		/// #differenzwert
		/// #stunden
		/// #minuten
		/// #sekunden
		/// zurück.
		///
		/// Die zurückgelieferten Werte von Minuten und Sekunden sind als absolute Werte (als Betrag ohne Vorzeichen) zu interpretieren.
		/// </summary>
		public static StringHashMap differenzAsUnitValuesOld(TimeSpan v1, TimeSpan v2)
		{
			var values = new StringHashMap();

			TimeSpan differenzwert= v1 - v2;
			int zaehlerStunden= 0;
			int zaehlerMinuten = 0;

			int sIntVal= differenzwert.Seconds;
			if (sIntVal < 0)
			{
				sIntVal= differenzwert.Seconds * -1;
			}

			int mInt= differenzwert.Minutes;
			if (mInt < 0)
			{
				mInt = differenzwert.Minutes * -1;
				zaehlerStunden = 1;
			}

			double hDouble= differenzwert.TotalHours + zaehlerStunden;

			int mTotalInt = mInt + zaehlerMinuten;

			// Lowercase string labels, unlike the enum-based variant above.
			values.Add("differenzwert", differenzwert);
			values.Add("stunden", hDouble);
			values.Add("minuten", mTotalInt);
			values.Add("sekunden", sIntVal);
			return values;
		}

    public static string ToHourMinuteString(this TimeSpan timeSpan) {
      // Rounding to whole minutes first means 1:29:30 shows as "1:30" and not "1:29". Hours are
      // truncated toward zero and not padded. It is ToSignedHourMinuteString without the plus, so
      // negative values keep their sign: minus 30 minutes gives "-0:30".
      return timeSpan.ToSignedHourMinuteString().TrimStart('+');
    }

    public static string ToSignedHourMinuteString(this TimeSpan timeSpan) {
      // The sign comes from the rounded value, so zero gives "+0:00" and minus 30 minutes gives
      // "-0:30".
      TimeSpan rounded = timeSpan.RoundMinutes();
      return rounded >= TimeSpan.Zero ? ("+" + Math.Abs(Math.Truncate(rounded.TotalHours)).ToString()) + ":" + Math.Abs(rounded.Minutes).ToString("00") : ("-" + Math.Abs(Math.Truncate(rounded.TotalHours)).ToString()) + ":" + Math.Abs(rounded.Minutes).ToString("00");
    }

    public static TimeSpan RoundMinutes(this TimeSpan timeSpan) {
      // AwayFromZero turns 2.5 min into 3 and -2.5 into -3, whereas the default Math.Round would
      // give 2 and -2.
      return TimeSpan.FromMinutes(Math.Round(timeSpan.TotalMinutes, MidpointRounding.AwayFromZero));
    }

    public static TimeSpan FromDoubleHours(double v) {
      // The fraction is rounded to hundredths of an hour, then its minutes are truncated. 7.75
      // gives 7:45, and 1.333 becomes 0.33 × 60 = 19.8, giving 1:19. A negative input yields
      // negative hours and minutes, e.g. -1.5 gives -1:30. Seconds are always 0.
      int hours = (int)v;
      double fraction = v - hours;
      fraction = Math.Round(fraction, 2);
      fraction *= 60;
      int minutes = (int)fraction;
      var ret = new TimeSpan(hours, minutes, 0);
      return ret;
    }
  }
}
