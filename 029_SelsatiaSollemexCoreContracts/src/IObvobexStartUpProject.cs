/*
 * Describes a startup project by service URL, name and id, together with its navigation requests,
 * and can write itself out as an XElement.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IObvobexStartUpProject
    {
        string ServiceUrl { get; }
        string ProjectName { get; }
        IIdObject ProjectId { get; }

        IEnumerable<INavigationRequest> NavigationRequests { get; }

        XElement ToXdocument();
    }
}
