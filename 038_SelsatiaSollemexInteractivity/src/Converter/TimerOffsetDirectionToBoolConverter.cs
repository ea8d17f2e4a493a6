/*
 * Maps a TimerOffsetDirectionEnum to a checked state by comparing it with the enum name given as
 * the parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Interactivity.Converter
{
	public class TimerOffsetDirectionToBoolConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == null)
			{
				return false;
			}

			var val = (TimerOffsetDirectionEnum)value;

			// The comparison is case-sensitive against the enum name, and a null parameter throws.
			return parameter.ToString().Equals(val.ToString());
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			Enum.TryParse(parameter.ToString(), true, out TimerOffsetDirectionEnum targetOffsetDirection);

			// An unchecked state returns the opposite direction. For example, "Before" with false
			// gives After, and any other parameter with false gives Before.
			if (!(bool)value)
			{
				return targetOffsetDirection.Equals(TimerOffsetDirectionEnum.Before)
					       ? TimerOffsetDirectionEnum.After
					       : TimerOffsetDirectionEnum.Before;
			}

			return targetOffsetDirection;
		}
	}
}
