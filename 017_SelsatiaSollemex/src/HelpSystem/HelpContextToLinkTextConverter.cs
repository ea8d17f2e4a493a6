/*
 * Looks up a localized display text for a help context. Enum values use their member name as the
 * resource key and strings are used as the key directly; any other value, or a key without a
 * resource, yields null. The conversion is one-way.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.HelpSystem {
    public class HelpContextToLinkTextConverter : MarkupExtension, IValueConverter {
        public override object ProvideValue(IServiceProvider serviceProvider) {
            // Returning itself lets the converter be used inline in XAML without a separate
            // resource declaration.
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value is Enum) {
                var name = Enum.GetName(value.GetType(), value);
                return Resources.Resources.ResourceManager.GetString(name);
            } else if (value is string) { 
                return Resources.Resources.ResourceManager.GetString((string)value);
            }
			return null;
        }

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			// Any attempt at a reverse conversion throws.
			throw new ArgumentException("this is not possible");
		}
	}
}
