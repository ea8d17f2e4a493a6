/*
 * A read-only description of a start-up project: service Uri, name, id and navigation requests,
 * plus conversion to XML.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Project.StartUp
{
    public interface IObvobexStartUpProject
    {
        Uri ServiceUrl { get; }

        string ProjectName { get; }

        IIdObject ProjectId { get; }

        IEnumerable<INavigationRequest> NavigationRequests { get; }

        /// <summary>
        /// Returns an XElement, not an XDocument.
        /// </summary>
        XElement ToXdocument();
    }
}
