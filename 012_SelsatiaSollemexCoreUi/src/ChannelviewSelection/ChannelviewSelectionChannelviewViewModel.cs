/*
 * Represents one channel entry in the selection tree, keeping its display name, icon and sort
 * index in step with the wrapped model through property observers. Each change of the shared
 * context re-runs the base class Initialize, which fetches the connected consumers and calls back
 * into the overrides here. Those overrides decide whether the entry is connected and whether it is
 * visible. Visibility depends on the ignore rule, the filter text, and membership in the connected
 * or connectable sets.
 */
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
    public class ChannelviewSelectionChannelviewViewModel : ChannelviewSelectionSelectableBase, IChannelviewSelectionChannelviewViewModel
    {
        private readonly ISlotConnectionService slotConnectionService;
        private readonly IChannelviewSelectionContextProvider channelviewSelectionContextProvider;

        public ChannelviewSelectionChannelviewViewModel(IChannelviewModel channelviewModel, int treeLevel, ISlotConnectionService slotConnectionService, IChannelviewSelectionContextProvider channelviewSelectionContextProvider, IDualTecInformationService dualTecInformationService, IScrollIntoViewEntityProvider scrollIntoViewProvider)
            : base(slotConnectionService, channelviewSelectionContextProvider, dualTecInformationService, scrollIntoViewProvider)
        {
            this.slotConnectionService = slotConnectionService;
            this.channelviewSelectionContextProvider = channelviewSelectionContextProvider;

            Model = channelviewModel;
            TreeLevel = treeLevel;

            // This runs before Initialize, so ConnectedConsumer is still null and ModelIsConnected
            // counts as false here.
            UpdateVisibility();

            PropertyObserverFactory.CreateStatic(channelviewModel, () => channelviewModel.EntityName, _ => DisplayName = channelviewModel.EntityName, true).Register(this);
            // The provider hands in the location's functions, which carry the icon and the index.
            var function = (IFunctionModel)channelviewModel;
            PropertyObserverFactory.CreateStatic(function, () => function.IconId, _ => IconId = function.IconId, true).Register(this);
            // The getter delegate reads function.SmartIndex on each call, and a new wrapper is
            // assigned whenever that property changes.
            PropertyObserverFactory.CreateStatic(function, () => function.SmartIndex, _ => SmartIndex = new SmartIndex(() => function.SmartIndex, index => { }), true).Register(this);

            ChangeConnectionCommand = new RelayCommand(_ => ChangeConnection());
            // Any replacement of CurrentContext, including one that only changes the filter text,
            // re-runs Initialize and so re-subscribes and recomputes state.
            PropertyObserverFactory.CreateStatic(this.channelviewSelectionContextProvider, () => this.channelviewSelectionContextProvider.CurrentContext,
                _ => Initialize(), true).Register(this);
        }

        protected sealed override void UpdateVisibility()
        {
            var filterText = channelviewSelectionContextProvider.CurrentContext.FilterText;
            // An entry is shown only if it is not ignored, the filter is null, empty or a
            // case-insensitive substring of the name, and the model is connected or connectable.
            // For example, filter "LAMP" matches "Hall Lamp", because "hall lamp" contains "lamp".
            var isVisible = !IsIgnored() && ((filterText is null || filterText == string.Empty || Model.EntityName.ToLower().Contains(filterText.ToLower())) && (ModelIsConnected() || ModelIsConnectable()));

            if (isVisible != IsVisible)
            {
                IsVisible = isVisible;
            }
        }

        protected override void SetCurrentConnectedState()
        {
            var isConnected = ModelIsConnected();
            if (isConnected != IsConnected)
            {
                IsConnected = isConnected;
            }
        }

        protected override string GetCurrentSelectedOperationId()
        {
            return slotConnectionService.GetSelectedOperationId(channelviewSelectionContextProvider.CurrentContext.SlotHost, channelviewSelectionContextProvider.CurrentContext.SlotModel);
        }

        /// <summary>
        /// Visibility includes the connected test, so a change in the connected set must update
        /// both IsConnected and IsVisible.
        /// </summary>
        protected override void OnConnectedConsumerChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs obj)
        {
            SetCurrentConnectedState();
            UpdateVisibility();
        }

        /// <summary>
        /// The connectable set only feeds the visibility test, so IsConnected is left alone.
        /// </summary>
        protected override void OnConnectableConsumerChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs obj)
        {
            UpdateVisibility();
        }

        private bool MatchesModel(ISlotConnectableChannel connectable)
        {
            // Matching compares the inner Id values, not the Id objects themselves.
            return connectable.Id.Id.Equals(Model.Id.Id);
        }

        private bool ModelIsConnected()
        {
            // This is false until Initialize has supplied a connected collection.
            return ConnectedConsumer?.Any(this.MatchesModel) ?? false;
        }

        private bool ModelIsConnectable()
        {
            return channelviewSelectionContextProvider.CurrentContext.ConnectableChannelviews?.Any(this.MatchesModel) ?? false;
        }

        private void ChangeConnection()
        {
            ChangeConnection(Model);
        }
    }
}
