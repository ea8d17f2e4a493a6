/*
 * One-way WPF converter that maps a validation error level to an icon brush. It looks the brush up
 * by resource key on a given element or on the main window.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Selsatia.Sollemex.Core.Ui
{
    public class ValidationMessageToIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not an ErrorLevel, null included, is treated as Unspecified.
            var errorLevel = value is Contracts.Validation.ErrorLevel
                ? (Contracts.Validation.ErrorLevel)value
                : Contracts.Validation.ErrorLevel.Unspecified;

            // Requires either a FrameworkElement as the parameter or an existing main window.
            // Resource lookup then walks up from that element.
            var frameworkElement = parameter as FrameworkElement ?? Application.Current.MainWindow;
            switch (errorLevel)
            {
                case Contracts.Validation.ErrorLevel.Error:
                    // TryFindResource gives null for a missing key, and "as" gives null for a
                    // resource that is not a DrawingBrush. Either way the binding receives null.
                    return frameworkElement.TryFindResource("SelsatiaIconGeneralError") as DrawingBrush;
                case Contracts.Validation.ErrorLevel.Warning:
                    return frameworkElement.TryFindResource("SelsatiaIconGeneralWarning") as DrawingBrush;
                case Contracts.Validation.ErrorLevel.Unspecified:
                    return frameworkElement.TryFindResource("SelsatiaIconTodo") as DrawingBrush;
                default:
                    // Unknown levels share the Unspecified icon.
                    return frameworkElement.TryFindResource("SelsatiaIconTodo") as DrawingBrush;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings are supported.
            throw new NotSupportedException();
        }
    }
}
