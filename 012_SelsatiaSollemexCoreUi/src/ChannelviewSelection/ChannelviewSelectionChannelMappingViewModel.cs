/*
 * Keeps one channel mapping row of a channelview selection tree up to date, deciding whether it is
 * shown and whether it counts as connected. The constructor stores its services, sets the model
 * and tree level, and binds the name and icon of the channel linked to the mapping. It then
 * computes visibility and registers a listener that calls Initialize whenever the context
 * provider's CurrentContext changes. After that, the connected and connectable consumer change
 * overrides recompute visibility and connected state. Both are decided by comparing inner Id
 * values with the current context and the connected consumers.
 */
using System;
using System.Linq;
using System.Collections.Specialized;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using DisplayNameAndIconProvider = Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels.IDisplayNameAndIconProvider;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
    public class ChannelviewSelectionChannelMappingViewModel :
        ChannelviewSelectionSelectableBase,
        IChannelviewSelectionChannelMappingViewModel
    {
        #region Private Fields

        private readonly ISlotConnectionService slotConnectionService;
        private readonly IChannelviewSelectionContextProvider channelviewSelectionContextProvider;
        private readonly Func<IChannelModel, DisplayNameAndIconProvider> displayNameAndIconProviderCreator;
        private readonly IRepositoryFactory repositoryFactory;

        #endregion

        #region Constructors

        public ChannelviewSelectionChannelMappingViewModel(
            IChannelMappingModel channelMappingModel,
            int treeLevel,
            ISlotConnectionService slotConnectionService,
            IChannelviewSelectionContextProvider channelviewSelectionContextProvider,
            IDualTecInformationService dualTecInformationService,
            IScrollIntoViewEntityProvider scrollIntoViewEntityProvider,
            Func<IChannelModel, DisplayNameAndIconProvider> displayNameAndIconProviderCreator,
            IRepositoryFactory repositoryFactory)
            : base(
                slotConnectionService,
                channelviewSelectionContextProvider,
                dualTecInformationService,
                scrollIntoViewEntityProvider)
        {
            this.slotConnectionService = slotConnectionService;
            this.channelviewSelectionContextProvider = channelviewSelectionContextProvider;
            this.displayNameAndIconProviderCreator = displayNameAndIconProviderCreator;
            this.repositoryFactory = repositoryFactory;

            // Model must be set first because InitializeNameAndIcon and the Id matching in
            // UpdateVisibility both read it; the name is bound before visibility because the
            // filter text is checked against DisplayName.
            Model = channelMappingModel;
            TreeLevel = treeLevel;
            InitializeNameAndIcon();
            UpdateVisibility();

            // The index always reports the same fixed string, and the setter discards any value
            // assigned to it.
            SmartIndex = new SmartIndex(() => "999999999", _ => { });
            ChangeConnectionCommand = new RelayCommand(param => ChangeConnection());
            // The listener is registered against this instance, so each later change of
            // CurrentContext reruns Initialize for this row.
            this.channelviewSelectionContextProvider
                .CreateStatic(() => this.channelviewSelectionContextProvider.CurrentContext,
                              _ =>
                              {
                                  Initialize();
                              })
                .Register(this);
        }

        #endregion

        #region Protected Methods

        protected sealed override void UpdateVisibility()
        {
            // The rules are checked in order: ignored rows are hidden, then rows whose name fails
            // the filter are hidden, and any other row is shown only if it is connected or
            // connectable.
            bool value;
            // Filter for ignored channelviews.
            if (IsIgnored())
            {
                value = false;
            }
            else if (DisplayName != null &&
                     channelviewSelectionContextProvider.CurrentContext.FilterText is string displayNameFilter &&
                     displayNameFilter != string.Empty &&
                     !DisplayName.ToLower().Contains(displayNameFilter.ToLower()))
            {
                value = false;
            }
            else
            {
                value = ModelIsConnected() || ModelIsConnectable();
            }

            // IsVisible is assigned only when the computed value differs from the current one.
            if (value != IsVisible)
            {
                IsVisible = value;
            }
        }

        protected override void SetCurrentConnectedState()
        {
            var value = ModelIsConnected();
            if (value != IsConnected)
            {
                IsConnected = value;
            }
        }

        /// <summary>
        /// The selected operation is resolved for the slot host and slot model of the current
        /// context.
        /// </summary>
        protected override string GetCurrentSelectedOperationId()
        {
            return slotConnectionService.GetSelectedOperationId(
                channelviewSelectionContextProvider.CurrentContext.SlotHost,
                channelviewSelectionContextProvider.CurrentContext.SlotModel);
        }

        /// <summary>
        /// A change of connected consumers can flip both the connected flag and visibility, so both
        /// are recomputed.
        /// </summary>
        protected override void OnConnectedConsumerChanged(NotifyCollectionChangedEventArgs obj)
        {
            SetCurrentConnectedState();
            UpdateVisibility();
        }

        /// <summary>
        /// Connectable consumers affect only visibility, so the connected flag is left alone here.
        /// </summary>
        protected override void OnConnectableConsumerChanged(NotifyCollectionChangedEventArgs obj)
        {
            UpdateVisibility();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Inner Id values are compared, so two different Id wrappers holding the same value count
        /// as a match.
        /// </summary>
        private bool MatchesModel(ISlotConnectableChannel connectable)
        {
            return connectable.Id.Id.Equals(Model.Id.Id);
        }

        private bool ModelIsConnected()
        {
            // A null ConnectedConsumer yields false instead of throwing, because of the comparison
            // with true.
            return ConnectedConsumer?.Any(MatchesModel) == true;
        }

        private bool ModelIsConnectable()
        {
            // A missing context or a missing connectable list both yield false.
            return channelviewSelectionContextProvider.CurrentContext?.ConnectableChannelviews?.Any(MatchesModel) == true;
        }

        private void ChangeConnection()
        {
            ChangeConnection(Model);
        }

        /// <summary>
        /// A short-lived repository is opened for this one query and disposed afterwards; the
        /// result is the first associated channel, or null when there is none.
        /// </summary>
        private IChannelModel GetConnectedChannel()
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                return repository
                    .GetAssociatedEntities<IChannelModel>(Model, QualifiedName.ChannelMapping2ChannelAssociation)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// When there is no linked channel or the creator returns null, DisplayName and IconId stay
        /// unset; otherwise two listeners copy the provider's values whenever they change.
        /// </summary>
        private void InitializeNameAndIcon()
        {
            var channelModel = GetConnectedChannel();
            if (channelModel != null)
            {
                var nameAndIconProvider = displayNameAndIconProviderCreator(channelModel);
                if (nameAndIconProvider != null)
                {
                    nameAndIconProvider
                        .CreateStatic(() => nameAndIconProvider.DisplayName, _ => DisplayName = nameAndIconProvider.DisplayName)
                        .Register(this);
                    nameAndIconProvider
                        .CreateStatic(() => nameAndIconProvider.IconId, _ => IconId = nameAndIconProvider.IconId)
                        .Register(this);
                }
            }
        }

        #endregion
    }
}
