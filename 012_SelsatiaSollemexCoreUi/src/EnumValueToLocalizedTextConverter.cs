/*
 * Turns an enum value or a string into text from the shared resource table, as a one-way XAML
 * converter that can be written inline. An enum value is reduced to its member name, which becomes
 * the resource key. When a key has no non-blank resource, the key itself is shown. Anything else
 * converts to null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Selsatia.Sollemex.Resources;
using log4net;
using ILog = log4net.ILog;

namespace Selsatia.Sollemex.Core.Ui
{
    public class EnumValueToLocalizedTextConverter : MarkupExtension, IValueConverter
    {
        private static readonly ILog Log =
            Universal.Logging.EnUsLogManager.GetLogger(typeof (EnumValueToLocalizedTextConverter));

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning the instance itself lets the converter be used inline in a binding without
            // declaring a static resource.
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var enumValue = value as Enum;

            if (enumValue != null)
            {
                // GetName returns null for a number matching no declared member, e.g.
                // (SomeEnum)99, so such a value ends up as null.
                string resourceName = Enum.GetName(enumValue.GetType(), enumValue);
                if (resourceName != null)
                {
                    return GetResourceOrDefault(resourceName);
                }
            }

            var stringValue = value as string;
            if (stringValue != null)
            {
                return GetResourceOrDefault(stringValue);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new ArgumentException("this is not possible");
        }

        private static string GetResourceOrDefault(string resourceName)
        {
            var value = Resources.Resources.ResourceManager.GetString(resourceName);

            if (string.IsNullOrWhiteSpace(value))
            {
                Log.Debug("Could not find resource for enum value '" + resourceName + "'. Returning enum name.");
                return resourceName;
            }

            return value;
        }
    }
}
