/*
 * Formats a System.Version for display with ToShortString, or with ToThreeSegmentsVersionString
 * when DisplayBuildVersion is set. Input that is not a Version gives null, and converting back
 * throws NotSupportedException.
 */
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Selsatia.Sollemex.Interactivity.Converter
{
	public class FirmwareVersionConverter : IValueConverter
	{
		public bool DisplayBuildVersion { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var firmwareVersion = value as Version;
			if (firmwareVersion == null)
				return null;

			if (!DisplayBuildVersion)
			{
				return firmwareVersion.ToShortString();
			}
			else
			{				
				return firmwareVersion.ToThreeSegmentsVersionString();
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
