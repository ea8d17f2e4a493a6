/*
 * Contracts for the popup that connects a slot to channel views or hardware channel mappings. A
 * context carries the slot host, slot model, selected slot channel and connectable channel views.
 * A context provider publishes the current context, and the control factory builds the control for
 * a slot host and slot model. Providers fill tree item collections between Setup and Dissolve.
 * Item view models carry their tree level and visibility, and selectable items add connection
 * state and a command to change it.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Items;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
    public interface IChannelviewSelectionChannelMappingProvider
    {
        IObservableCollection<IChannelviewSelectionItemViewModel> Items { get; }

        /// <summary>
        /// Dissolve pairs with Setup, which here takes no location, unlike the other two providers.
        /// </summary>
        void Dissolve();

        void Setup();
    }

    public interface IChannelviewSelectionChannelviewProvider
    {
        IObservableCollection<IChannelviewSelectionItemViewModel> Items { get; }

        void Dissolve();

        void Setup(ILocationModel model, int treeLevel);
    }

    public interface IChannelviewSelectionContent
    {
        object DataContext { get; }
    }

    /// <summary>
    /// Extends the location base with filter text, an availability flag and a message for when no
    /// channel views exist.
    /// </summary>
    public interface IChannelviewSelectionContentViewModel : IChannelviewSelectionLocationViewModelBase, INotifyPropertyChanged
    {
        bool ChannelviewsAvailable { get; }

        string NoChannelviewsMessage { get; }

        string FilterText { get; set; }

        void UpdateScrollIntoView();
    }

    public interface IChannelviewSelectionContext : INotifyPropertyChanged, IDisposable
    {
        ISlotHostModel SlotHost { get; }

        ISlotModelBase SlotModel { get; }

        /// <summary>
        /// Settable here, while SlotHost and SlotModel are read-only on this interface and take new
        /// values only through SetContext.
        /// </summary>
        ISlotChannelModel SlotChannelModel { get; set; }

        IObservableCollection<ISlotConnectableChannel> ConnectableChannelviews { get; }

        bool AutoClosePopup { get; set; }

        string FilterText { get; set; }

        /// <summary>
        /// The constraint requires one object that is a slot host, a parameter sets host and a
        /// service object at once.
        /// </summary>
        void SetContext<TSlotHost>(TSlotHost slotHost, ISlotModelBase slotModel)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
    }

    public interface IChannelviewSelectionContextProvider : INotifyPropertyChanged
    {
        IChannelviewSelectionContext CurrentContext { get; }

        /// <summary>
        /// filterText is optional, and callers that omit it pass an empty string.
        /// </summary>
        void SetContext(IChannelviewSelectionContext context, string filterText = "");
    }

    public interface IChannelviewSelectionControlFactory
    {
        /// <summary>
        /// Same three-way constraint as the context's SetContext, so the host given here can be
        /// passed on to it.
        /// </summary>
        IChannelviewSelectionControl CreateChannelviewSelectionControl<TSlotHost>(TSlotHost slotHost, ISlotModelBase slotModel)
            where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;

        IChannelviewSelectionContent CreateChannelviewSelectionContent();
    }

    public interface IChannelviewSelectionControlViewModel : IDisposable
    {
        bool IsChannelviewSelectionPopupOpen { get; set; }

        ICommand OpenConsumerSelectionCommand { get; }

        IChannelviewSelectionContent ChannelviewSelectionContentControl { get; }
    }

    /// <summary>
    /// Common base of locations, channel views and channel mappings in the tree, each a tree view
    /// item with a level.
    /// </summary>
    public interface IChannelviewSelectionItemViewModel : INotifyPropertyChanged, ITreeViewItem
    {
        string DisplayName { get; }

        string IconId { get; }

        ISmartIndex SmartIndex { get; }

        int TreeLevel { get; }

        bool IsVisible { get; }
    }

    public interface IChannelviewSelectionLocationProvider
    {
        IObservableCollection<IChannelviewSelectionItemViewModel> Items { get; }

        void Dissolve();

        void Setup(ILocationModel model, int treeLevel);
    }

    public interface IChannelviewSelectionLocationViewModelBase
    {
        IObservableCollection<IChannelviewSelectionItemViewModel> Items { get; }

        ILocationModel Model { get; }
    }

    /// <summary>
    /// Shared by channel view and channel mapping items, both of which can be connected or
    /// disconnected.
    /// </summary>
    public interface IChannelviewSelectionSelectableBase : IChannelviewSelectionItemViewModel
    {
        ISlotConnectableChannel Model { get; }

        bool IsConnected { get; set; }

        ICommand ChangeConnectionCommand { get; }
    }

    public interface IVisibleScrollTargetFinder
    {
        /// <summary>
        /// Maps an id from the configuration service contracts to one of the given item view
        /// models.
        /// </summary>
        IChannelviewSelectionItemViewModel FindCorrespondingView(IEnumerable<IChannelviewSelectionItemViewModel> searchCollection, IIdObject targetTargetId);
    }

    /// <summary>
    /// The selection control placed in a slot table row; disposing it releases its view model.
    /// </summary>
    public interface IChannelviewSelectionControl : IDisposable
    {
    }

    /// <summary>
    /// A location in the channel view selection tree, holding its child items.
    /// </summary>
    public interface IChannelviewSelectionLocationViewModel : IChannelviewSelectionLocationViewModelBase, IChannelviewSelectionItemViewModel
    {
    }

    /// <summary>
    /// A channel view that can be connected to the slot of the current context.
    /// </summary>
    public interface IChannelviewSelectionChannelviewViewModel : IChannelviewSelectionSelectableBase
    {
    }

    /// <summary>
    /// A hardware channel mapping that can be connected to the slot of the current context.
    /// </summary>
    public interface IChannelviewSelectionChannelMappingViewModel : IChannelviewSelectionSelectableBase
    {
    }
}
