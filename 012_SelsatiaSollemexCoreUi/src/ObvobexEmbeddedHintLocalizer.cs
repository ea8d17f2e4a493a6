using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Selsatia.Sollemex.Universal.Interfaces.HelpSystem;
using Microsoft.Practices.ServiceLocation;

namespace Selsatia.Sollemex.Core.Ui
{
    public class ObvobexEmbeddedHintLocalizer :IValueConverter
    {
        private readonly Lazy<IHelpUrlProvider> helpPathProvider;

        public ObvobexEmbeddedHintLocalizer()
        {
            // The help provider is resolved lazily on the first conversion, because XAML creates
            // the converter before the service locator can be relied on.
            this.helpPathProvider = new Lazy<IHelpUrlProvider>(() => ServiceLocator.Current.GetInstance<IHelpUrlProvider>());
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only string help ids are converted; any other value, or a provider with no path for
            // the id, gives null.
            if (value is string id)
            {
                return this.helpPathProvider.Value?.GetHelpPath(id)?.AbsolutePath;
            }

            return null;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: values are never written back.
            return null;
        }
    }
}
