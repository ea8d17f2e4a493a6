/*
 * WPF value converter that turns a Version into display text for bindings. It uses a three-segment
 * string when DisplayBuildVersion is set and a short string otherwise. Any value that is not a
 * Version becomes null, and converting back is unsupported.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Windows.Data;

using Selsatia.Sollemex.Universal.Extensions;

#endregion

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models
{
    public class FirmwareVersionConverter : IValueConverter
    {
        #region Public Properties

        /// <summary>
        /// Set this in XAML or code before binding, because Convert reads it on every call to
        /// choose the format.
        /// </summary>
        public bool DisplayBuildVersion { get; set; }

        #endregion

        #region Public methods

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            if (value is Version version)
            {
                if (DisplayBuildVersion)
                {
                    return version.ToThreeSegmentsVersionString();
                }

                return version.ToShortString();
            }

            // Null is returned for any non-Version input, including a null value.
            return null;
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
