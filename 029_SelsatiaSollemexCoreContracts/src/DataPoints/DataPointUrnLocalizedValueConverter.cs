namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    using Microsoft.Practices.ServiceLocation;
    
    /// <summary>
    /// Localizes the data point urn value in the ui by the NameProvider's information. </summary>
    public class DataPointUrnLocalizedValueConverter : IValueConverter
    {
        private readonly IDefinitionsNameProvider definitionsNameProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataPointUrnLocalizedValueConverter"/> class.
        /// </summary>
        public DataPointUrnLocalizedValueConverter()
        {
            // Inside the WPF designer, resolution from the service locator is skipped and the
            // provider stays null. With no Application, such as outside a WPF app, it is still
            // resolved.
            if (Application.Current != null && DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            this.definitionsNameProvider = ServiceLocator.Current.GetInstance<IDefinitionsNameProvider>();
        }

        /// <summary>
        /// Converts a dara point urn to its corresponding value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Without a provider the input passes through unchanged.
            if (this.definitionsNameProvider == null)
            {
                return value;
            }

            return "todo DataPointUrnLocalizedValueConverter";
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// Not implemented.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings using this converter must be one-way, because ConvertBack always throws.
            throw new NotImplementedException();
        }
    }
}
