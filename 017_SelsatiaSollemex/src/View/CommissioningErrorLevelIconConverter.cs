/*
 * Turns a boolean warnings flag into a DrawingBrush icon found in the resources of the
 * FrameworkElement passed as the converter parameter. True picks the warning icon and false the
 * error icon.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Selsatia.Sollemex.View
{
    public class CommissioningErrorLevelIconConverter : IValueConverter
    {
        #region IValueConverter implementation

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DrawingBrush brush = null;

            //search for resource with a key match "SelsatiaIconGeneralWarning" or "SelsatiaIconGeneralError" based on bool value = hasWarnings
            bool hasWarnings = (bool)value;
            // Returns null if the parameter is not a FrameworkElement, or if the key is missing or
            // not a DrawingBrush. The unboxing cast above throws if the bound value is not a bool.
            FrameworkElement resourceOwner = parameter as FrameworkElement;
            if (resourceOwner != null)
            {
                if (hasWarnings)
                {
                    brush = resourceOwner.TryFindResource("SelsatiaIconGeneralWarning") as DrawingBrush;
                }
                else
                {
                    brush = resourceOwner.TryFindResource("SelsatiaIconGeneralError") as DrawingBrush;
                }
            }
            return brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter, because converting back throws.
            throw new NotImplementedException();
        }

        #endregion IValueConverter implementation
    }
}
