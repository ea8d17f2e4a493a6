using System.Xml.Linq;

namespace Selsatia.Service.HostManager
{
    /// <summary>
    ///     Creates change events for created/updated/removed projects
    /// </summary>
    /// <seealso cref="Selsatia.Service.HostManager.IEventFactory" />
    public interface IEventFactory
    {
        /// <summary>
        ///     Creates the create response xml.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <returns>The change event xml</returns>
        XElement CreateCreateResponseXml(string projectId);

        /// <summary>
        ///     Creates the update response xml.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <returns> The change event xml </returns>
        XElement CreateUpdateResponseXml(string projectId);

        /// <summary>
        ///     Creates the delete response xml.
        /// </summary>
        /// <param name="projectId">The project identifier.</param>
        /// <returns> The Change event xml </returns>
        XElement CreateDeleteResponseXml(string projectId);
    }
}
