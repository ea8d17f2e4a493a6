/*
 * Holds per-entity-type lists of property names treated as system data. For users these are the
 * credential fields; for the system entity, every element of its template except Longitude and
 * Latitude. Lookups by entity type, or by an XML document's root name, return these names. An
 * absent type gives null from the first lookup and an empty list from the second.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.EntityHashing
{
    internal class ObvobexSystemData : PropertyBlackLists.ISystemDataService
    {
        private static readonly TypeConverter EntityTypeConverter = TypeDescriptor.GetConverter(typeof(EntityType));

        private readonly IDictionary<EntityType, PropertyBlackLists.ISystemData> systemData;

        private readonly ITemplateFetcher templateFetcher;

        public ObvobexSystemData(ITemplateFetcher templateFetcher)
        {
            this.templateFetcher = templateFetcher;

            // ToDictionary below throws on a repeated Category, so each entity type may appear
            // only once in this array.
            var temp = new PropertyBlackLists.ISystemData[]
            {
                new EntitySystemData
                {
                    Category = EntityType.User,
                    Properties = new[] { "ResetPassword", "Password", "AlarmPinCode", "ResetPinCode", "PinCode" },
                },
                new EntitySystemData
                {
                    Category = EntityType.System,
                    Properties = AllFromExcept(EntityType.System, "Longitude", "Latitude")
                }
            };

            this.systemData = temp.ToDictionary(systemData => systemData.Category);
        }

        public PropertyBlackLists.ISystemData GetSystemData(EntityType category)
        {
            if (!this.systemData.ContainsKey(category))
            {
                return null;
            }

            return this.systemData[category];
        }

        public IEnumerable<string> GetSystemData(XElement xml)
        {
            // The root element's local name, for example User, is converted to an EntityType
            // before the lookup.
            return this.GetSystemData((EntityType)ObvobexSystemData.EntityTypeConverter
                .ConvertFromString(xml?.Name?.LocalName))
                ?.Properties ?? new string[0];
        }

        private IEnumerable<string> AllFromExcept(EntityType entityType, params string[] except)
        {
            // The template is fetched once, at construction, but the element names are filtered
            // lazily each time Properties is enumerated. Any null along the chain leaves
            // Properties null, which the XElement overload turns into an empty list.
            return this.templateFetcher
                ?.GetTemplate(entityType)
                ?.Elements()
                ?.Select(element => element.Name.LocalName)
                ?.Except(except);
        }

        private class EntitySystemData : PropertyBlackLists.ISystemData
        {
            public EntityType Category { get; set; }

            public IEnumerable<string> Properties { get; set; }
        }
    }
}
