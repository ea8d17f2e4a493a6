/*
 * Picks an icon brush for a boolean error level by looking up a named DrawingBrush resource from
 * the element passed as the converter parameter. True yields the warning brush and false the error
 * brush. Converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Selsatia.Sollemex.Modules.Commissioning.Converter
{
    /// <summary>
    /// Converts boolean -> WarningIcon (true) or ErrorIcon (false)
    /// </summary>
    public class CommissioningErrorLevelIconConverter : IValueConverter
    {
        #region Methods
        
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Stays null when the parameter is not a FrameworkElement, or when the resource is
            // missing or not a DrawingBrush, so the binding then receives null.
            DrawingBrush result = null;
            // The value must be a boxed bool, otherwise this cast throws.
            bool boolValue = (bool) value;
            var owner = parameter as FrameworkElement;

            if (owner != null)
            {
                if (boolValue)
                {
                    result = owner.TryFindResource("SelsatiaIconGeneralWarning") as DrawingBrush;
                }
                else
                {
                    result = owner.TryFindResource("SelsatiaIconGeneralError") as DrawingBrush;
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
