/*
 * Turns a UI type value into a brush resource looked up from the main window, and passes brushes
 * through unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Interactivity.Converter
{
    public class UiTypeToImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var d = new DrawingBrush();

            if (value is DrawingBrush)
            {
                return value;
            }

            if (value is UiTypeEnum)
            {
                // The key is "UiType" plus the enum member name, so a member named Foo looks up
                // "UiTypeFoo". TryFindResource returns null when no such resource exists.
                return Application.Current.MainWindow.TryFindResource("UiType" + Enum.GetName(typeof(UiTypeEnum), value));
            }

            if (value is ITypedElementBase)
            {
                return Application.Current.MainWindow.TryFindResource("UiType" + Enum.GetName(typeof(UiTypeEnum), ((ITypedElementBase)value).UiType));
            }

            // Any other value, including null, gets an empty brush.
            return d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
