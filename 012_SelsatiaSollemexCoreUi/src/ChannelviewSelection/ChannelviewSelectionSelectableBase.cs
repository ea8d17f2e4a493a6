/*
 * Shared base for the entries in the channel selection tree. It holds the bindable state that the
 * view and the content view model's sort and filter use. Initialize fetches, for the current slot
 * host and selected operation, the connected consumers and an ignore predicate. It then subscribes
 * to both the connected and the connectable collections. The abstract members let subclasses
 * decide connection state, visibility, the operation id, and how to react to collection changes.
 * ChangeConnection toggles the connection of a model through the slot connection service and
 * records the scroll-into-view target.
 */
using System;
using System.Collections.Specialized;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Items;
using System.ComponentModel;
using System.Windows.Input;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
    public abstract class ChannelviewSelectionSelectableBase : NotifyBindableBase, IChannelviewSelectionSelectableBase
    {
        private readonly ISlotConnectionService slotConnectionService;
        private readonly IChannelviewSelectionContextProvider channelviewSelectionContextProvider;
        private readonly IDualTecInformationService dualTecInformationService;
        private readonly IScrollIntoViewEntityProvider scrollIntoViewProvider;

        protected ChannelviewSelectionSelectableBase(ISlotConnectionService slotConnectionService, IChannelviewSelectionContextProvider channelviewSelectionContextProvider, IDualTecInformationService dualTecInformationService, IScrollIntoViewEntityProvider scrollIntoViewProvider)
        {
            this.slotConnectionService = slotConnectionService;
            this.channelviewSelectionContextProvider = channelviewSelectionContextProvider;
            this.dualTecInformationService = dualTecInformationService;
            this.scrollIntoViewProvider = scrollIntoViewProvider;
        }

        public ISlotConnectableChannel Model { get; protected set; }

        public string DisplayName { get => Get<string>(); protected set => Set(value); }

        public string IconId { get; protected set; }

        public ISmartIndex SmartIndex { get => Get<ISmartIndex>(); protected set => Set(value); }

        public int TreeLevel { get; protected set; }

        public bool IsVisible { get => Get<bool>(); set => Set(value); }

        public bool IsTreeItemSelected { get => Get<bool>(); set => Set(value); }

        public bool IsTreeItemExpanderExpanded { get => Get<bool>(); set => Set(value); }

        public bool IsSelectable { get; protected set; }

        public bool IsConnected { get => Get<bool>(); set => Set(value); }

        public ICommand ChangeConnectionCommand { get; protected set; }

        protected IObservableCollection<ISlotConnectableChannel> ConnectedConsumer { get; private set; }

        /// <summary>
        /// Holds the collection observers created by Initialize, so that they can be disposed
        /// together when the context changes.
        /// </summary>
        private WeakEventListenerHost collectionChangedObserver;

        /// <summary>
        /// Until Initialize provides the service's predicate, nothing is ignored.
        /// </summary>
        private Predicate<ISlotConnectableChannel> ignore = (ch) => false;

        protected bool IsIgnored() => ignore(Model);

        protected void Initialize()
        {
            // Without a slot host, nothing is fetched or subscribed, and the earlier consumer
            // collection and observers remain in place.
            if (channelviewSelectionContextProvider.CurrentContext?.SlotHost != null)
            {
                ConnectedConsumer = slotConnectionService.GetConnectedConsumer(channelviewSelectionContextProvider.CurrentContext.SlotHost, GetCurrentSelectedOperationId(), out var newIgnore);
                ignore = newIgnore;

                if (collectionChangedObserver == null)
                {
                    collectionChangedObserver = new WeakEventListenerHost();
                }
                else
                {
                    // Listeners on the previous context's collections are disposed before
                    // subscribing anew. Otherwise the old collections would keep calling the
                    // change handlers.
                    this.collectionChangedObserver.WeakEventListenerCollection.DisposeItemsAndClear();
                }

                new CollectionObserverFactory()
                    .Observe(ConnectedConsumer)
                    .OnChangeDo(OnConnectedConsumerChanged)
                    .Register(this.collectionChangedObserver);

                new CollectionObserverFactory()
                    .Observe(channelviewSelectionContextProvider.CurrentContext.ConnectableChannelviews)
                    .OnChangeDo(OnConnectableConsumerChanged)
                    .Register(this.collectionChangedObserver);

                // The observers fire only on later changes, so the current state is computed once
                // here.
                SetCurrentConnectedState();
                UpdateVisibility();
            }
        }

        protected void ChangeConnection(ISlotConnectableChannel model)
        {
            var selectedOperationId = GetCurrentSelectedOperationId();

            // The direction is chosen from the current IsConnected value. IsConnected itself is
            // not changed here; in the channelview subclass it follows the connected collection
            // through OnConnectedConsumerChanged.
            if (IsConnected == false)
            {
                slotConnectionService.ConnectConsumer(channelviewSelectionContextProvider.CurrentContext.SlotHost, selectedOperationId, model);

                var channelOfSelectedOperation = slotConnectionService.GetChannelOfSelectedId(channelviewSelectionContextProvider.CurrentContext.SlotHost, selectedOperationId);
                // The popup is flagged to close automatically only when the operation's channel is
                // a connector-connectable channel that the dual-tec service reports as an
                // actuator.
                if (channelOfSelectedOperation is IChannelConnectorConnectable connectorConnectable && dualTecInformationService.IsActuator(connectorConnectable))
                {
                    channelviewSelectionContextProvider.CurrentContext.AutoClosePopup = true;
                }
            }
            else
            {
                slotConnectionService.DisconnectConsumer(channelviewSelectionContextProvider.CurrentContext.SlotHost, selectedOperationId, model);
            }

            IIdObject targetId;
            if (channelviewSelectionContextProvider is null)
            {
                targetId = null;
            }
            else
            {
                targetId = channelviewSelectionContextProvider.CurrentContext?.SlotHost?.Id;
            }

            // The slot host id and this entry's Model are stored so that UpdateScrollIntoView in
            // the content view model can bring the entry back into view.
            scrollIntoViewProvider.Add(targetId, Model);
        }

        protected abstract void UpdateVisibility();

        protected abstract void SetCurrentConnectedState();

        protected abstract string GetCurrentSelectedOperationId();

        protected abstract void OnConnectedConsumerChanged(NotifyCollectionChangedEventArgs obj);

        protected abstract void OnConnectableConsumerChanged(NotifyCollectionChangedEventArgs obj);
    }
}
