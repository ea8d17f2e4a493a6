using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    /// <summary>
    /// Service to handle free channels (which support all DataAssignments)
    /// </summary>
    public interface IFreeChannelService
    {
        /// <summary>
        /// Gets the free channels of an IPhysicalDeviceModel (optionally filtered by an UserTypeIdentifier)
        /// </summary>
        /// <param name="deviceId">The physical-Device-id of the IPhysicalDeviceModel.</param>
        /// <param name="enabled">if set to <c>false</c> [enabled].</param>
        /// <param name="channelTypeUrn">optional uri of channel type</param>
        IEnumerable<IChannelModel> GetChannels(IIdObject deviceId, IRepository repository, string channelTypeUrn, bool enabled = false);

        /// <summary>
        /// Gets the first free channel of a device (optionally filtered by an UserTypeIdentifier).
        /// </summary>
        /// <param name="deviceId">The device-id.</param>
        /// <param name="channelTypeUrn">optional uri of channel type</param>
        IChannelModel GetFirstFreeChannel(IIdObject deviceId, IRepository repository, string channelTypeUrn);

        /// <summary>
        /// Associates the given association entity with a free channel of the device with the specified Id.
        /// </summary>
        /// <typeparam name="TEntity">The type of the entity which should be associated with a channel.</typeparam>
        /// <param name="entity">The entity which should be associated with a channel.</param>
        /// <param name="deviceId">The physical-device-id.</param>
        /// <param name="associationName">The qualified name of the association between the given identifier and a channel (context).</param>
        /// <param name="channelTypeUrn">The name of the user type of a channel which should be used (optional).</param>
        IChannelModel AssociateWithChannel<TEntity>(TEntity entity, IIdObject deviceId, IRepository repository, QualifiedName associationName, string channelTypeUrn)
            where TEntity : class, IServiceObject;

        /// <summary>
        /// Enables a free channel so it can be used. The change is written through the given
        /// repository, so callers must pass the repository that holds the channel. DisableChannel
        /// is its counterpart.
        /// </summary>
        void EnableChannel(IChannelModel freeChannel, IRepository repository);

        /// <summary>
        /// Disables an enabled channel through the given repository. Together with EnableChannel
        /// this switches the enabled flag that GetChannels can filter on through its enabled
        /// argument.
        /// </summary>
        void DisableChannel(IChannelModel enabledChannel, IRepository repository);
    }
}
