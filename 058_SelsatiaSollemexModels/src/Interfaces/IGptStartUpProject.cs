namespace Selsatia.Sollemex.Models.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// Interface for a gpt start up project
    /// </summary>
    public interface IGptStartUpProject
    {
        /// <summary>
        /// Gets the service URL.
        /// </summary>
        /// <value>
        /// The service URL.
        /// </value>
        Uri ServiceUrl { get; }

        /// <summary>
        /// Gets the name of the project.
        /// </summary>
        /// <value>
        /// The name of the project.
        /// </value>
        string ProjectName { get; }

        /// <summary>
        /// Gets the id of the project.
        /// </summary>
        /// <value>
        /// The id of the project.
        /// </value>
        IIdObject ProjectId { get; }

        /// <summary>
        /// Gets the navigation requests.
        /// </summary>
        /// <value>
        /// The navigation requests.
        /// </value>
        IEnumerable<INavigationRequest> NavigationRequests { get; }

        /// <summary>
        /// Return the object as xdocument.
        /// </summary>
        /// <returns>The gpt invitation as xdocument</returns>
        XElement ToXdocument();
    }
}
