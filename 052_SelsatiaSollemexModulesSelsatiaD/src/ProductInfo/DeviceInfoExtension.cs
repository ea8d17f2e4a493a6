/*
 * Extension methods that look up a device's Type in the embedded product info XML, parsing the
 * whole resource again on every call. The name comes from the localized entry whose code exactly
 * equals the current UI culture name, or else from fallbackName; the number comes from the number
 * attribute.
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
	using Resources = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources;

	#pragma warning disable 1591

	internal static class DeviceInfoExtension
	{
		public static string GetProductName( this IDeviceInfo instance )
		{
			string cultureCode = Thread.CurrentThread.CurrentUICulture.ToString();
			// The device Type is returned as the name when no product element matches it.
			string productName = instance.Type;

			XDocument productInfoXml = XDocument.Parse( Resources.ProductInfoXml );
			XElement product = FindProductElementByType( instance, productInfoXml.Root );

			if ( product != null )
			{
				productName = ParseProductName( product, cultureCode );
			}

			return productName;
		}

		public static string GetProductNumber( this IDeviceInfo instance )
		{
			// An unmatched Type gives an empty product number.
			var productNumber = string.Empty;

			XDocument productInfoXml = XDocument.Parse( Resources.ProductInfoXml );
			XElement product = FindProductElementByType( instance, productInfoXml.Root );

			if ( product != null )
			{
				productNumber = ParseProductNumber( product );
			}

			return productNumber;
		}

		private static string ParseProductNumber( XElement product )
		{
			return product.Attribute( "number" ).Value;
		}

		private static string ParseProductName( XElement product, string cultureCode )
		{
			// Uses the same lookup rules as ObvobexBuiltInProductInformationService: an exact culture
			// match, otherwise fallbackName.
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
			// SingleOrDefault returns null for no match but throws InvalidOperationException if
			// two product elements share the type. Every product element needs a type attribute,
			// because a missing one makes Attribute return null.
			return products.Elements( "product" ).SingleOrDefault( p => p.Attribute( "type" ).Value == instance.Type );
		}
	}

	#pragma warning restore 1591
}
