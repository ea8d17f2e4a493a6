/*
 * Turns an element model into its icon by passing its IconId to an IVisualizationIconResolver
 * taken from the service locator. Converting back is not supported.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Icons;
using System;
using System.Globalization;
using System.Windows.Data;
using Microsoft.Practices.ServiceLocation;

namespace Selsatia.Sollemex.Interactivity.Converter
{
	using IVisualizationIconResolver = Selsatia.Sollemex.Core.Contracts.Icons.IVisualizationIconResolver;

	public class HostIconIdToImageConverter : IValueConverter
	{
		private readonly Lazy<IVisualizationIconResolver> iconResolver;

		public HostIconIdToImageConverter()
		{
			// The Lazy wrapper delays the service lookup until the first conversion, so the
			// converter can be constructed before the service locator is configured.
			iconResolver = new Lazy<IVisualizationIconResolver>(() => ServiceLocator.Current.GetInstance<IVisualizationIconResolver>());
		}

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var element = value as ITypedElementModel;
			// The explicit cast requires every ITypedElementModel passed here to also implement
			// IVisualizationElementHostModel.
			return element == null ? null : this.iconResolver.Value.GetIcon(((IVisualizationElementHostModel)element).IconId);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
