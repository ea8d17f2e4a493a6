/*
 * Looks up a per-item add count for a license feature from an XML resource string, returning 0
 * when the feature or item is unknown. The resource must have a LicenseFeatures root; each child
 * is a feature with an id, and its children are items with an id and an addCount.
 */
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.NotTranslatedResources;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Licensing.ExtensionPackages
{
	public class ExtensionPackageMetaInformationProvider : IExtensionPackageMetaInformationProvider
	{
		private const string LicenseFeatures = "LicenseFeatures";

		private const string IdAttribute = "id";

		private const string AddCount = "addCount";

		public int GetFeatureInfo(string featureId, string itemId)
		{
			// ParseFeatures is an iterator, so the Lazy keeps only the sequence. Each call
			// re-parses the resource until the matching feature is found.
			Feature feature = this.Features.Value.FirstOrDefault(f => f.Id == featureId);
			if (feature?.FeatureItems?.Any(featureItem => featureItem.Key == itemId) == true)
			{
				return feature.FeatureItems[itemId];
			}

			return 0;
		}

		private static IEnumerable<Feature> ParseFeatures()
		{
			XDocument metaInformation = XDocument.Parse(NotTranslatedResources.Resources.ExtensionPackageFeatures);
			foreach (XElement feature in metaInformation.Element(LicenseFeatures).Elements())
			{
				Feature licenseFeature = new Feature { Id = feature.Attribute(IdAttribute).Value };
				foreach (XElement featureItem in feature.Elements())
				{
					// A non-numeric addCount throws from int.Parse. A repeated item id within one
					// feature throws from Dictionary.Add.
					licenseFeature.FeatureItems.Add(featureItem.Attribute(IdAttribute).Value, int.Parse(featureItem.Attribute(AddCount).Value));
				}

				yield return licenseFeature;
			}
		}

		private class Feature
		{
			public string Id { get; set; }

			public IDictionary<string, int> FeatureItems { get; } = new Dictionary<string, int>();
		}

		private System.Lazy<IEnumerable<Feature>> Features { get; } = new System.Lazy<IEnumerable<Feature>>(ParseFeatures);
	}
}
