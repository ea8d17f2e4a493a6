/*
 * Creates a new association on the service: it builds association XML whose first end is the
 * target's Uri, posts it to the given collection Uri through the currently selected service
 * provider, then hands the response to the object cache so the cache reflects the new link.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.Universal.Interfaces;
using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class AssociationOperations : IAssociationOperations
    {
        private readonly IObjectCache objectCache;

        private readonly ICurrentSelectedServiceProvider serviceProvider;

        private readonly ITemplateFetcher templateFetcher;

        public AssociationOperations(IObjectCache objectCache, ICurrentSelectedServiceProvider currentServiceProvider, ITemplateFetcher templateFetcher)
        {
            serviceProvider = currentServiceProvider;
            this.templateFetcher = templateFetcher;
            this.objectCache = objectCache;
        }

        public void Create(IServiceObject target, Uri collectionUri)
        {
            var content = new AssociationTemplateXmlBuilder(templateFetcher).WithFirstEnd(target.Id.Uri).Build();
            var response = serviceProvider.Create(collectionUri, content);
            // Runs after the create call, as it consumes that call's response.
            objectCache.ExecuteServiceRequest(response);
        }
    }
}
