/*
 * Contract for linking channel ref models to channel models: creating and removing references,
 * toggling activation, and querying refs by component, type URN, activity, visibility or use. Most
 * mutators come in pairs, with and without an explicit IRepository. Query methods often take an
 * optional repository that defaults to null.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IChannelRefService
    {
        #region pubic methods
        IObservableCollection<IChannelRefModel> GetChannelRefs(IComponentModelBase componentModel, IRepository repo = null);
        /// <summary>
        /// Each CreateReference overload returns a bool; a reference can be made from a channel ref
        /// or directly from a component model.
        /// </summary>
        bool CreateReference(IChannelRefModel channelRefModel, IChannelModel channelModel);
        bool CreateReference(IChannelRefModel channelRefModel, IChannelModel channelModel, IRepository repository);
        bool CreateReference(IComponentModelBase componentSubModel, IChannelModel channelModel);
        bool CreateReference(IComponentModelBase componentSubModel, IChannelModel channelModel, IRepository repository);
        /// <summary>
        /// The channel-ref overload returns nothing and takes disconnecting, which defaults to
        /// true; the component overloads return a bool.
        /// </summary>
        void RemoveReference(IChannelRefModel channelRefModel, IRepository repository, bool disconnecting = true);
        bool RemoveReference(IComponentModelBase componentSubModel, IChannelModel channelModel);
        bool RemoveReference(IComponentModelBase componentSubModel, IChannelModel channelModel, IRepository respository);
        IEnumerable<IChannelRefModel> GetActiveReferences(IComponentModelBase componentModel);
        IEnumerable<IChannelRefModel> GetVisibleReferences(IComponentModelBase componentModel);
        IEnumerable<IChannelRefModel> GetUnusedReferences(IComponentModelBase componentModel);
        IChannelModel GetAssociatedChannel(IChannelRefModel channelRefModel, IRepository repository = null);
        /// <summary>
        /// Takes the repository as its first parameter, unlike the other repository-taking members
        /// here.
        /// </summary>
        IEnumerable<IChannelModel> GetAssociatedChannels(IRepository repo, IChannelRefModel channelRef);
        IObservableCollection<IChannelRefModel> GetAssociatedChannelRefs(IChannelModel channelModel);
        IObservableCollection<IChannelModel> GetPossibleChannels(string referenceUrn);
        IObservableCollection<string> GetChannelRefTypes(IComponentModelBase componentSubModel);
        IObservableCollection<IChannelRefModel> GetChannelRefsOfType(IComponentModelBase componentSubModel, string referenceUrn, IRepository repository = null);
        /// <summary>
        /// A check that pairs with AddChannelRefOfType, which returns nothing.
        /// </summary>
        bool CanAddChannelRefOfType(IComponentModelBase componentSubModel, string referenceUrn);
        void AddChannelRefOfType(IComponentModelBase componentSubModel, string referenceUrn);
        bool IsReferenced(IComponentModelBase componentSubModel, IChannelModel channelModel);
        IChannelRefModel GetReference(IComponentModelBase componentSubModel, IChannelModel channelModel);
        IChannelRefModel GetPossibleChannelRef(IComponentModelBase componentSubModel, string channelTypeUrn);
        /// <summary>
        /// activation comes first; the one method covers both enabling and disabling a channel ref.
        /// </summary>
        void DeActivateChannelRef(bool activation, IChannelRefModel channelRef, IRepository repository);
        #endregion
    }
}
