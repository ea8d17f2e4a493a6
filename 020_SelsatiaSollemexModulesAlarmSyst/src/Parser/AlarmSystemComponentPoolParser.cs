/*
 * Loads an XML restriction pool and exposes it as per-category limits and per-type limit sets. A
 * feature toggle picks one of two embedded resources when the object is built. The constructor
 * parses the document once. Each property parses its own section on first read and caches the
 * resulting list in a field, so later reads return the same instance. Both parse methods turn
 * element names into AlarmComponentCategory values and element text into integers through the two
 * static helpers.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Xml.Linq;

	using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
	using Selsatia.Sollemex.Modules.AlarmSystem.Model.Components;
	using Selsatia.Sollemex.NotTranslatedResources;
	using Selsatia.Sollemex.Universal.FeatureToggles;

	using Resources = Selsatia.Sollemex.NotTranslatedResources.Resources;

	public class AlarmSystemComponentPoolParser : IAlarmSystemComponentPoolParser
	{
		private readonly XElement componentPoolXmlFile;

		private IEnumerable<AlarmComponentPoolCategoryItem> componentRestrictionCategories;

		private IEnumerable<AlarmComponentPoolTypeItem> componentRestrictionTypeItems;

		public AlarmSystemComponentPoolParser()
		{
			// The toggle is read only here, so changing it later has no effect on an instance that
			// already exists.
			var fileContent = FeatureToggle.Instance["UseAlternativeAlarmComponentsRestriction"] ? Resources.AlarmSystemComponentsPoolAlternative : Resources.AlarmSystemComponentsPool;
			this.componentPoolXmlFile = XDocument.Parse(fileContent).Root;
		}

		public IEnumerable<IAlarmComponentPoolCategoryItem> ComponentCategoryItems => this.componentRestrictionCategories ?? (this.componentRestrictionCategories = this.InternalParseCategories());

		public IEnumerable<IAlarmComponentPoolTypeItem> ComponentTypeItems => this.componentRestrictionTypeItems ?? (this.componentRestrictionTypeItems = this.InternalParseTypes());

		/// <summary>
		/// TryParse leaves the out value at zero when it fails, so "3" gives 3 while "x" or empty
		/// text gives 0.
		/// </summary>
		private static int GetRestrictionValue(string value)
		{
			int result;
			int.TryParse(value, out result);
			return result;
		}

		/// <summary>
		/// Uses the enum's type converter to map an element name to the member with that name. A
		/// name that matches no member makes the conversion throw, which stops the whole parse.
		/// </summary>
		private static AlarmComponentCategory GetComponentCategory(string categoryName)
		{
			return (AlarmComponentCategory)TypeDescriptor.GetConverter(typeof(AlarmComponentCategory)).ConvertFromInvariantString(categoryName);
		}

		private IEnumerable<AlarmComponentPoolCategoryItem> InternalParseCategories()
		{
			// A missing section yields an empty sequence, so the property caches an empty list
			// instead of null and does not parse again.
			var categories = this.componentPoolXmlFile.Element("ComponentCategoryRestictions")?.Elements() ?? new XElement[0];

			var result = new List<AlarmComponentPoolCategoryItem>();
			foreach (var category in categories)
			{
				var componentCategory = GetComponentCategory(category.Name.ToString());
				var restrictionValue = GetRestrictionValue(category.Value);

				result.Add(new AlarmComponentPoolCategoryItem(componentCategory, restrictionValue));
			}

			return result;
		}

		private IEnumerable<AlarmComponentPoolTypeItem> InternalParseTypes()
		{
			var xmlTypes = this.componentPoolXmlFile.Element("ComponentTypeRestrictions")?.Elements() ?? new XElement[0];

			var result = new List<AlarmComponentPoolTypeItem>();

			var urnKeys = new List<string>();
			var restrictions = new Dictionary<AlarmComponentCategory, int>();

			foreach (var xmlType in xmlTypes)
			{
				var xmlRestrictions = xmlType.Elements();

				urnKeys.Clear();
				restrictions.Clear();

				foreach (var restriction in xmlRestrictions)
				{
					// Each child of a type element is either a URN key, collected in document
					// order, or a category limit. The name comparison is exact and case-sensitive.
					if (restriction.Name.ToString().Equals("AlarmSystemTypeUrnKey"))
					{
						urnKeys.Add(restriction.Value);
					}
					else
					{
						var componentCategory = GetComponentCategory(restriction.Name.ToString());
						var restrictionValue = GetRestrictionValue(restriction.Value);
						// Dictionary.Add throws if the same category element appears twice under
						// one type element.
						restrictions.Add(componentCategory, restrictionValue);
					}
				}

				result.Add(new AlarmComponentPoolTypeItem(urnKeys, restrictions));
			}

			return result;
		}
	}
}
