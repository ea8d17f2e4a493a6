/*
 * Describes a channel as an observable service object with a settable urn and name and a read-only
 * entity type. The alias fixes IObservableServiceObject to the configuration service client
 * contracts type, so it wins over any same-named type in the imported namespaces.
 */
namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    using Selsatia.Sollemex.Universal.Interfaces;
    using IObservableServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IObservableServiceObject;
    using Selsatia.Sollemex.Universal.Types;
    using System.Linq;

    public interface IChannelView : IObservableServiceObject
    {
        /// <summary>
        /// urn
        /// </summary>
        string Urn { get; set; }

        /// <summary>
        /// name from template
        /// </summary>
        string ChannelName { get; set; }

        /// <summary>
        /// entity type
        /// </summary>
        EntityType EntityType { get; }
    }
}
