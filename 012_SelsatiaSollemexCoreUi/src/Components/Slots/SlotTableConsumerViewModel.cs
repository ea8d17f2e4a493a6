/*
 * Provides the display name of a channel that can be connected to a slot. For a channel view model
 * it mirrors the channel's EntityName. For a channel mapping it reads the first channel linked
 * through the ConnectsChannel association and mirrors the DisplayName of a provider built for it.
 * In every other case, or when no channel or provider is found, DisplayName stays unset.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.ViewModels;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots;

public class SlotTableConsumerViewModel : NotifyBindableBase, ISlotTableConsumerViewModel
{
    private readonly Func<IChannelModel, IDisplayNameAndIconProvider> displayNameAndIconProviderCreator;
    private readonly IRepositoryFactory repositoryFactory;

    public SlotTableConsumerViewModel(
        ISlotConnectableChannel slotConnectableChannel,
        Func<IChannelModel, IDisplayNameAndIconProvider> displayNameAndIconProviderCreator,
        IRepositoryFactory repositoryFactory)
    {
        this.displayNameAndIconProviderCreator = displayNameAndIconProviderCreator;
        this.repositoryFactory = repositoryFactory;
        // Assigned before Initialize, which reads it to decide how the name is tracked.
        SlotConnectableChannel = slotConnectableChannel;
        Initialize();
    }

    public string DisplayName
    {
        get => Get<string>();
        private set => Set(value);
    }

    public ISlotConnectableChannel SlotConnectableChannel { get; }
    
    private IChannelModel GetConnectedChannel()
    {
        // The repository is disposed when the method returns, after the query has run.
        using var repository = repositoryFactory.CreateRepository();
        // Takes the first associated channel, or null when the mapping connects none.
        return repository.GetAssociatedEntities<IChannelModel>(SlotConnectableChannel, QualifiedNames.Associations.ConnectsChannel).FirstOrDefault();
    }

    private void Initialize()
    {
        if (SlotConnectableChannel is IChannelviewModel)
        {
            PropertyObserverFactory
                .CreateStatic(SlotConnectableChannel, () => SlotConnectableChannel.EntityName,
                    _ => DisplayName = SlotConnectableChannel.EntityName)
                .Register(this);
        }
        else if (SlotConnectableChannel is IChannelMappingModel)
        {
            var channelModel = GetConnectedChannel();
            if (channelModel != null)
            {
                // The provider can be null, and then no name is tracked.
                var displayNameAndIconProvider = displayNameAndIconProviderCreator(channelModel);
                if (displayNameAndIconProvider != null)
                {
                    PropertyObserverFactory
                        .CreateStatic(displayNameAndIconProvider, () => displayNameAndIconProvider.DisplayName,
                            _ => DisplayName = displayNameAndIconProvider.DisplayName)
                        .Register(this);
                }
            }
        }
    }
}
