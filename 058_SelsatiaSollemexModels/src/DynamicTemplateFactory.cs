/*
 * Builds dynamic templates: for each request it fetches the template container XML for the entity
 * type in its Json representation and wraps it with the given id and type.
 */
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Service;
using Sollemex.LegacyModule.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Models
{
	public class DynamicTemplateFactory : IDynamicTemplateFactory
	{
		private readonly ITemplateFetcher templateFetcher;

		public DynamicTemplateFactory(ITemplateFetcher templateFetcher)
		{
			this.templateFetcher = templateFetcher;
		}

		public IDynamicTemplate Create(EntityType entityType, IIdObject id)
		{
			// Nothing is cached here, so every Create call goes back to the template fetcher.
			XElement container = this.templateFetcher.GetTemplate(entityType, TemplateRepresentation.Json);
			return new DynamicTemplate(container, id, entityType);
		}
	}
}
