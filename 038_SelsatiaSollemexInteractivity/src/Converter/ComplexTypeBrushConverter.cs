/*
 * Converts a dynamic model carrying alpha, red, green and blue channel strings into a WPF
 * SolidColorBrush for binding; any other value yields null.
 */
using System;
using System.Dynamic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;

namespace Selsatia.Sollemex.Interactivity.Converter {
    public class ComplexTypeBrushConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IDynamicModel)
            {
                // Members are resolved at runtime, so a model lacking any channel throws when it
                // is read.
                var brush = (dynamic)value;

                // Each channel must parse as a byte: "255" gives 255, while "256" or "-1" throws.
                Color myColor = new Color
                {
                    A = byte.Parse(brush.Alpha),
                    R = byte.Parse(brush.Red),
                    G = byte.Parse(brush.Green),
                    B = byte.Parse(brush.Blue)
                };

                var solidColorBrush = new SolidColorBrush(myColor);
                return solidColorBrush;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
