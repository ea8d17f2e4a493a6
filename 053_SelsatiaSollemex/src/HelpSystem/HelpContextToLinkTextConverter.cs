/*
 * Converts a help context, given as an enum value or a string, into text looked up by that name in
 * a resource table, for one-way use in XAML bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using IServiceProvider = System.IServiceProvider;

namespace Selsatia.Sollemex.HelpSystem
{
    public class HelpContextToLinkTextConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Returning itself lets the converter be written inline as a markup extension in a
        /// binding, with no separate resource declaration.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Enum)
            {
                var resourceKey = Enum.GetName(value.GetType(), value);
                return global::Sollemex.LegacyModule.Contracts.Properties.Resources.ResourceManager.GetString(resourceKey);
            }
            if (value is string)
            {
                return global::Sollemex.LegacyModule.Contracts.Properties.Resources.ResourceManager.GetString((string)value); 
            }
            // Any other value, including null, gives null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new ArgumentException("this is not possible");
        }
    }
}
