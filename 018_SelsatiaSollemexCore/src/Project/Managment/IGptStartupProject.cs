/*
 * Describes a startup project: its service URL, project name, project id and a set of navigation
 * requests. ToXdocument returns its XML as an XElement.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
namespace Selsatia.Sollemex.Core.Project.Managment
{
    public interface IGptStartUpProject
    {
        Uri ServiceUrl { get; }

        string ProjectName { get; }

        IIdObject ProjectId { get; }

        IEnumerable<INavigationRequest> NavigationRequests { get; }

        XElement ToXdocument();
    }
}
