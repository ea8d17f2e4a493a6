/*
 * Converts a data point URN bound in WPF into localized display text by delegating to the
 * IDefinitionsUrnTransformer taken from the service locator. The transformer is resolved once per
 * converter instance, at construction, and is skipped in the designer. There the field stays null
 * and Convert passes the bound value through unchanged.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Views.CustomControls.NavigationFramework;
using Microsoft.Practices.ServiceLocation;

namespace Selsatia.Sollemex.Core.DataPoints
{
    public class DataPointUrnLocalizedValueConverter : IValueConverter
    {
        private readonly IDefinitionsUrnTransformer definitionsUrnTransformer;

        public DataPointUrnLocalizedValueConverter()
        {
            // A fresh DependencyObject gives the design-mode check something to query; returning
            // early here keeps the service locator out of the designer.
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            definitionsUrnTransformer = ServiceLocator.Current.GetInstance<IDefinitionsUrnTransformer>();
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (definitionsUrnTransformer == null)
            {
                return value;
            }

            // A non-string value reaches the transformer as null because of the as-cast.
            return definitionsUrnTransformer.GetLocalizedValue(value as string);
        }

        /// <summary>
        /// Writing back throws, so only one-way bindings can use this converter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
