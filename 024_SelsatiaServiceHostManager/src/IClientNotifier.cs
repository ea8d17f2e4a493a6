using System.Xml.Linq;
using Autofac;

namespace Selsatia.Service.HostManager
{
    /// <inheritdoc/>
    /// <summary>
    ///     Handles client notification over notification port
    /// </summary>
    public interface IClientNotifier:IStartable
    {
        /// <summary>
        ///     Notifies all connected clients.
        /// </summary>
        /// <param name="changeEvents">The change events.</param>
        void NotifyClients(XElement changeEvents);
    }
}
