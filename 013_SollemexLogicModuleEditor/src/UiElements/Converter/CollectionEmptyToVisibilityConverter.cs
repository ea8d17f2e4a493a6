/*
 * Shows an element only when the bound value is an enumerable with at least one item; null,
 * non-enumerable and empty values all give Collapsed. As its own MarkupExtension, the converter
 * can be used inline in XAML, since ProvideValue returns the instance itself.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Sollemex.LogicModule.Editor.UiElements.Converter
{
    public class CollectionEmptyToVisibilityConverter : MarkupExtension, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var ie = value as IEnumerable;
            if (ie == null)
                return Visibility.Collapsed;

            // OfType<object> skips null items, so a collection holding only nulls also counts as
            // empty.
            if (ie.OfType<object>().Any() == false)
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
