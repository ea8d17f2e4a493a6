/*
 * Exposes one member of an IGroupingNameWithCommand chosen by PropertyName, so several bindings to
 * the same object can each use a differently configured converter instance.
 */
using Selsatia.Sollemex.Core.Contracts.Licensing;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Selsatia.Sollemex.Interactivity.Converter
{
	public class GroupingNameWithCommandConverter : IValueConverter
	{
		public string PropertyName { get; set; } = "Name";

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is IGroupingNameWithCommand groupingValue)
			{
				// Names are compared case-sensitively. Any other name, including the default
				// "Name", falls through to Name, and ShowCommand becomes Visible or Collapsed.
				if ("Command".Equals(PropertyName))
				{
					return groupingValue.Command;
				}

				if ("ShowCommand".Equals(PropertyName))
				{
					return groupingValue.ShowCommand ? Visibility.Visible : Visibility.Collapsed;
				}

				if ("ToolTip".Equals(PropertyName))
				{
					return groupingValue.ToolTip;
				}
				return groupingValue.Name;
			}

			return null;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
