/*
 * Turns a service response into association links: when the response is valid, each Association
 * element in the configuration namespace is handed to the injected parser, and the parsed links
 * are yielded one at a time. An invalid response gives an empty sequence.
 */
using System.Collections.Generic;
using System.Xml.Linq;

using Selsatia.Sollemex.Universal.Infrastructure;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
    public class AssociationLinkCollectionFactory : IAssociationLinkCollectionFactory
    {
        private readonly IAssociationLinkParser associationLinkParser;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssociationLinkCollectionFactory" /> class.
        /// </summary>
        /// <param name="associationLinkParser">The association link parser.</param>
        public AssociationLinkCollectionFactory(IAssociationLinkParser associationLinkParser)
        {
            this.associationLinkParser = associationLinkParser;
        }

        /// <summary>
        /// Creates the specified service response.
        /// </summary>
        /// <param name="serviceResponse">The service response.</param>
        /// <returns></returns>
        public IEnumerable<IAssociationLink> Create(IServiceResponse serviceResponse)
        {
            // As an iterator method, this check and all parsing run only when the caller
            // enumerates the result, and again on every new enumeration.
            if(serviceResponse.IsValid)
            {
                // Elements() matches only direct children of the data response, not deeper
                // descendants.
                foreach(XElement element in serviceResponse.DataResponse.Elements(XmlNamespace.Configuration + "Association"))
                {
                    yield return this.associationLinkParser.Parse(element);
                }
            }
        }
    }
}
