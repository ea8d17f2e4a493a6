using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.ComponentConnection
{
    /// <summary>
    /// A class with constistency checks between connections of <see cref="IComponentModel"/>.
    /// </summary>
    public interface IComponentConnectionService
    {
        /// <summary>
        /// Retrieves all components that are on a device located in a building.
        /// </summary>
        IObservableCollection<IComponentModel> GetAllComponents();

        /// <summary>
        /// Queries all possible <see cref="IChannelModel"/> references for the given <paramref name="model"/>.
        /// </summary>
        System.Collections.Generic.IEnumerable<IChannelModel> GetConnectedChannelModels(IComponentModelBase model);

        /// <summary>
        /// Checks whether <paramref name="sourceModel"/> is connectable with <paramref name="destinationModel"/>. 
        /// </summary>
        bool IsConnectable(IServiceObject sourceModel, IServiceObject destinationModel);
        
        /// <summary>
        /// Checks whether <paramref name="sourceModel"/> is connected with <paramref name="destinationModel"/>. 
        /// </summary>
        bool IsConnected(IServiceObject sourceModel, IServiceObject destinationModel);

        /// <summary>
        /// Changes a reference from the <paramref name="sourceModel"/> to the <paramref name="destinationModel"/> to point to the <paramref name="activateReference"/>.
        /// </summary>
        bool ChangeReference(IServiceObject sourceModel, IServiceObject destinationModel, bool activateReference, IRepository repo);

        /// <summary>
        /// Retrieves the list of other <see cref="IServiceObject"/> referenced by <paramref name="channelModel"/>
        /// </summary>
        System.Collections.Generic.IEnumerable<IServiceObject> GetConnectedModels(IChannelModel channelModel);

        /// <summary>
        /// Checks whether the <paramref name="channelModel"/> belongs to one of the <see cref="IChannelRefModel"/> from the <paramref name="refModel"/>.
        /// </summary>
        bool CheckChannelRefMatching(IComponentModelBase refModel, IChannelRefModel channelRefModel, IChannelModel channelModel);

        /// <summary>
        /// Returns bus address information for the model as display text.
        /// </summary>
        string GetBusAddressInfo(IServiceObject model);
    }
}
