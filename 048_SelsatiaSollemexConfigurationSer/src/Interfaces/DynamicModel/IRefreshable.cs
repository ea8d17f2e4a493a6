using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel
{
    /// <summary>
    /// Object whose state can be replaced with a newer server document, tracked by its Etag.
    /// </summary>
    public interface IRefreshable
    {
        /// <summary>
        /// Etag of the last received document, used to detect whether the server copy has changed.
        /// </summary>
        string Etag { get; }

        /// <summary>
        /// Called by CreationquerySyndicationItemHandler or ObjectDocumentHandler when model is created or refreshed
        /// </summary>
        /// <param name="syndicationXml"></param>
        void Refresh(XElement syndicationXml);
    }
}
