/*
 * Builds the XML for a new project-setting entity: it takes the ProjectSetting template from the
 * template fetcher and appends an empty Enabled element, in the configuration namespace, to the
 * first Value descendant.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Selsatia.Sollemex.Universal.Infrastructure;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Model
{
    public class SimpleProjectSettingsXmGenerator : IEntityXmlGenerator
    {
        private readonly ITemplateFetcher templateFetcher;

        public SimpleProjectSettingsXmGenerator(ITemplateFetcher templateFetcher)
        {
            this.templateFetcher = templateFetcher;
        }

        public System.Xml.Linq.XElement Create()
        {
            var simpleProjectSettings = this.templateFetcher.GetTemplate(EntityType.ProjectSetting);

            var enabled = new XElement(XmlNamespace.Configuration + "Enabled");
            // First throws InvalidOperationException when the template has no Value element; the
            // template element itself is returned after the change.
            simpleProjectSettings.Descendants(XmlNamespace.Configuration + "Value").First().Add(enabled);
            return simpleProjectSettings;
        }
    }
}
