namespace Sollemex.VisuModule.Editor.Utility
{
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Universal.Interfaces;
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    /// <summary>
    /// Represent an entity that provides means to navigate in visualization module.
    /// </summary>
    public interface IVisuNavigator
    {
        /// <summary>
        /// Create a collection of navigation requests to navigate to a structure element in the project control center.
        /// </summary>
        /// <param name="projectId">
        /// The project identifier.
        /// </param>
        /// <param name="channelViewId">
        /// The channel view identifier.
        /// </param>
        /// <param name="roomId">
        /// The room identifier.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{INavigationRequest}"/>.
        /// </returns>
        IEnumerable<INavigationRequest> CreateRequestToNavigateToChannelView(IIdObject projectId, IIdObject channelViewId, IIdObject roomId);

        /// <summary>
        /// Create a collection of navigation requests to navigate to the devices preview in the project control center.
        /// </summary>
        /// <param name="projectId">
        /// The project identifier.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{INavigationRequest}"/>.
        /// </returns>
        IEnumerable<INavigationRequest> CreateRequestToNavigateToDevicePreview(IIdObject projectId);
    }
}
