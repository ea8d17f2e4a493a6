/*
 * Fills a device's ProductInformation from the embedded product info XML, keyed by the device
 * Type. A match gives the localized or fallback name and the product number for the current UI
 * culture. No match still sets a ProductInfo holding the culture, the raw Type as name and an
 * empty number.
 */
using System;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ProductInfo
{
	using ProductInfo = Selsatia.Sollemex.Core.Contracts.Device.ProductInfo;
	using Resources = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources;

	public class ObvobexBuiltInProductInformationService : IProductInformationService
	{
		/// <summary>
		/// The interface method returns nothing, so callers through the interface lose the found or
		/// not-found result that the public overload returns.
		/// </summary>
		void IProductInformationService.FetchProductInformation( IDeviceInfo instance ) => this.FetchProductInformation( instance );

		public bool FetchProductInformation( IDeviceInfo instance )
		{
			// A culture name such as "de-DE" must equal a localized code exactly; an entry coded
			// "de" would not match it, and the fallbackName is used.
			string cultureCode = Thread.CurrentThread.CurrentUICulture.ToString();

			ProductInfo productInfo = GetProductInfoFromInternalXml( instance, cultureCode );

			if ( productInfo != null )
			{
				instance.ProductInformation = productInfo;
				return true;
			}

			instance.ProductInformation = new ProductInfo( cultureCode, instance.Type, string.Empty );
			return false;
		}

		private static ProductInfo GetProductInfoFromInternalXml( IDeviceInfo instance, string cultureCode )
		{
			XDocument productInfoXml = XDocument.Parse( Resources.ProductInfoXml );
			XElement product = FindProductElementByType( instance, productInfoXml.Root );

			if ( product != null )
			{
				return new ProductInfo( cultureCode, ParseProductName( product, cultureCode ), ParseProductNumber( product ) );
			}

			return null;
		}

		private static string ParseProductNumber( XElement product )
		{
			return product.Attribute( "number" ).Value;
		}

		private static string ParseProductName( XElement product, string cultureCode )
		{
			// More than one localized element with the same code makes SingleOrDefault throw.
			var localizedName = product.Elements( "localized" ).SingleOrDefault( l => l.Attribute( "code" ).Value == cultureCode );

			if ( localizedName != null )
			{
				return localizedName.Attribute( "value" ).Value;
			}

			return GetFallbackProductName( product );
		}

		private static string GetFallbackProductName( XElement product )
		{
			return product.Attribute( "fallbackName" ).Value;
		}

		private static XElement FindProductElementByType( IDeviceInfo instance, XElement products )
		{
			return products.Elements( "product" ).SingleOrDefault( p => p.Attribute( "type" ).Value == instance.Type );
		}
	}
}
