/*
 * Maps a number to factor * value + Offset, and ConvertBack inverts it. The binding parameter,
 * parsed with the invariant culture, overrides Factor. For example, with Factor 2 and Offset 10, 5
 * becomes 20, and ConvertBack turns 20 into (20 - 10) / 2 = 5.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Selsatia.Sollemex.Interactivity.Converter
{
	/// <summary>
	///     Transforms numeric values linearly.
	///     factor * value + offset
	/// </summary>
	public class LinearTransformConverter : IValueConverter
	{
		public LinearTransformConverter()
		{
			Factor = 1.0;
			Offset = 0.0;
		}

		public double Factor { get; set; }

		public double Offset { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var factor = GetDoubleValue(parameter, Factor, CultureInfo.InvariantCulture);
			// The value is parsed with the current culture, and null or unparsable input counts as
			// 0.
			var dblVal = GetDoubleValue(value, 0.0);
			return factor * dblVal + Offset;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var factor = GetDoubleValue(parameter, Factor, CultureInfo.InvariantCulture);
			var dblVal = GetDoubleValue(value, 0.0);
			// This is double division, so a factor of 0 gives Infinity or NaN rather than an
			// exception.
			return (dblVal - Offset) / factor;
		}

		private double GetDoubleValue(object parameter, double defaultValue, IFormatProvider provider = null)
		{
			double parameterFactor;

			if (parameter != null)
			{
				try
				{
					// Any conversion exception falls back to defaultValue.
					parameterFactor = System.Convert.ToDouble(parameter, provider ?? CultureInfo.CurrentCulture);
				}
				catch
				{
					parameterFactor = defaultValue;
				}
			}
			else
			{
				parameterFactor = defaultValue;
			}

			return parameterFactor;
		}
	}
}
