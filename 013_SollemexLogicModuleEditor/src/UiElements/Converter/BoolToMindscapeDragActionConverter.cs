/*
 * Picks the diagram drag action name. A true value always gives "Pan"; false or null gives
 * "Select" only while Ctrl alone is held, and "Pan" otherwise. ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;

namespace Sollemex.LogicModule.Editor.UiElements.Converter
{
    public class BoolToMindscapeDragActionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as bool?) == true ? "Pan" : (Keyboard.Modifiers == ModifierKeys.Control ? "Select" : "Pan");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
