/*
 * Loads every XML template from the XmlTemplates resources once, at construction, and indexes each
 * one by the EntityType that a type converter derives from its root element's local name.
 * GetTemplate hands out deep copies, so callers may change them without touching the cache.
 * GetAssociationTemplate builds a new empty Associations element in the configuration namespace on
 * each call.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Service
{
    /// <inheritdoc />
    public class TemplateFileFetcher : ITemplateFetcher
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(TemplateFileFetcher));

        private readonly IDictionary<EntityType, XElement> templates = new Dictionary<EntityType, XElement>();
        private readonly TypeConverter typeConverter = TypeDescriptor.GetConverter(typeof(EntityType));

        public TemplateFileFetcher()
        {
            foreach (DictionaryEntry item in XmlTemplates.ResourceManager.GetResourceSet(CultureInfo.InvariantCulture, true, true))
            {
                // A resource that is not a string is parsed as an empty string, which is not valid
                // XML, so the constructor throws.
                var template = XElement.Parse(item.Value as string ?? string.Empty);
                var category = this.GetCategory(template);
                // Roots that convert to Undefined or to NotSet (retired names) are skipped; two
                // templates of the same type throw from Add.
                if (category != EntityType.Undefined && category != EntityType.NotSet)
                {
                    this.templates.Add(category, template);
                }
            }
        }

        /// <inheritdoc />
        public XElement GetAssociationTemplate()
        {
            return new XElement(XmlNamespace.Configuration + "Associations");
        }

        /// <inheritdoc />
        public XElement GetTemplate(EntityType entityType)
        {
            if (this.templates.ContainsKey(entityType))
            {
                // Returns a deep copy; a type with no template gets null.
                return new XElement(this.templates[entityType]);
            }

            return null;
        }

        private EntityType GetCategory(XElement xml)
        {
            // A root named after an EntityType member converts to that member; a null conversion
            // result falls back to Undefined.
            var value = this.typeConverter.ConvertFrom(xml.Name.LocalName);
            if (value != null)
            {
                return (EntityType)value;
            }

            return EntityType.Undefined;
        }
    }
}
