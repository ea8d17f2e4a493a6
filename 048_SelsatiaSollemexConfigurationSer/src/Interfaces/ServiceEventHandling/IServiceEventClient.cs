using System;
namespace Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling
{
    using System.Xml.Linq;

    /// <summary>
    /// Connection to the Service. Almost abstract.
    /// </summary>
    public interface IServiceEventClient : IDisposable
    {
        /// <summary>
        /// Handle for incoming asynchronous Messages.
        /// </summary>
        Action<XElement> ResponseHandle { get; set; }

        /// <summary>
        /// Subscribe to Events.
        /// </summary>
        /// <param name="subscribeXml">SubscribeRequest.</param>
        void Subscribe(XElement subscribeXml);
    }
}
