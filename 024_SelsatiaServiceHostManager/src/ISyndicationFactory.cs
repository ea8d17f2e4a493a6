using System.Collections.Generic;
using System.ServiceModel.Syndication;
using System.Xml.Linq;

namespace Selsatia.Service.HostManager
{
    /// <summary>
    /// Wraps the given XML elements into an Atom feed, one entry per element.
    /// </summary>
    public interface ISyndicationFactory
    {
        /// <summary>
        ///     Creates the feed.
        /// </summary>
        /// <param name="projects">The projects.</param>
        /// <returns></returns>
        SyndicationFeed CreateFeed(IEnumerable<XElement> projects);
    }
}
