/*
 * Rebuilds an entity entry on the current XML template of the first parser that accepts it.
 * Template children that have a counterpart in the entry are swapped for the entry's element,
 * which first gets any attributes it lacks from the template. Entries with no matching entity type
 * or template come back unchanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.ConfigurationServiceClient
{
    public class TemplateAdjustmentService : ITemplateAdjustmentService
    {
        private IParserRegistration parserRegistration;

        public TemplateAdjustmentService(IParserRegistration parserRegistration)
        {
            this.parserRegistration = parserRegistration;
        }

        public XElement AdjustContentToCurrentTemplate(XElement entry)
        {
            var qualifiedName = entry.Name.LocalName;
            // The element's local name is converted to an EntityType. Names the converter doesn't
            // turn into an EntityType return the entry as is.
            var converted = TypeDescriptor.GetConverter(typeof (EntityType)).ConvertFrom(qualifiedName);

            if (!(converted is EntityType entityType)) return entry;

            var template = this.parserRegistration.GetParsersByCategory(entityType)
                .FirstOrDefault(e => e.CanExecute(entry))?
                .GetXmlTemplate();

            if (template == null) return entry;

            // ToList takes a snapshot first, because ReplaceWith changes the template's child list
            // while the loop runs. Template children with no match keep their defaults, and entry
            // children not in the template are dropped from the result.
            foreach (var childNode in template.Elements().ToList())
            {
                var sourceElement = entry.Element(childNode.Name);
                if (sourceElement == null) continue;

                // Only attributes missing from the entry's element are added, so its own values
                // win. The entry passed in is changed too.
                childNode.Attributes()
                    .Where(attribute => sourceElement.Attribute(attribute.Name) == null)
                    .Foreach(sourceElement.Add);

                childNode.ReplaceWith(sourceElement);
            }

            return template;
        }
    }
}
