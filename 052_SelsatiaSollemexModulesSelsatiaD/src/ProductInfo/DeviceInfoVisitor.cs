/*
 * Fills a device's product information from an embedded XML resource. It matches the device Type
 * against product elements, and picks a localized name for the current UI culture or falls back to
 * fallbackName. When no product matches, it stores a placeholder that uses the Type as the name
 * and an empty number, and returns false so a wrapping visitor can supply a better value.
 */
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;


namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ProductInfo
{
	using ProductInfo = Selsatia.Sollemex.Core.Contracts.Device.ProductInfo;
	using Resources = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources;

	public class DeviceInfoVisitor : IDeviceInfoVisitor
	{
		public bool FetchProductInformation(IDeviceInfo instance)
		{
            // The culture name, for example "de-DE", must equal a localized element's code
            // attribute exactly for that translation to be used.
            var cultureCode = Thread.CurrentThread.CurrentUICulture.ToString();
            ProductInfo productInfo = GetProductInfoFromInternalXml(instance, cultureCode);

		    if (productInfo != null)
		    {
                instance.ProductInformation = productInfo;
                return true;
		    }

		    // The placeholder is written even on failure, so ProductInformation is never left
		    // unset by this call.
		    instance.ProductInformation = new ProductInfo(cultureCode, instance.Type, string.Empty);

            return false;
		}

        private static ProductInfo GetProductInfoFromInternalXml(IDeviceInfo instance, string cultureCode)
        {
            // The resource is parsed again on every call.
            var doc = XDocument.Parse(Resources.ProductInfoXml);
            var product = FindProductElementByType(instance, doc.Root);

            if (product != null)
            {
                return new ProductInfo(
                    cultureCode,
                    ParseProductName(product, cultureCode),
                    ParseProductNumber(product));
            }
            
            return null;
        }

        private static string ParseProductNumber(XElement product)
        {
            return product.Attribute("number").Value;
        }

        private static string ParseProductName(XElement product, string cultureCode)
        {
            // SingleOrDefault throws if two localized entries share the same code.
            var localized = product.Elements("localized").SingleOrDefault(l => (string)l.Attribute("code").Value == cultureCode);
            if (localized != null)
                return localized.Attribute("value").Value;

            return GetFallbackProductName(product);
        }

        private static string GetFallbackProductName(XElement product)
        {
            return (string)product.Attribute("fallbackName").Value;
        }

        private static XElement FindProductElementByType(IDeviceInfo instance, XElement products)
        {
            // Two product elements with the same type attribute make SingleOrDefault throw instead
            // of returning a match.
            return products.Elements("product").SingleOrDefault(p => (string)p.Attribute("type").Value == (string)instance.Type);
        }
    }
}
