/*
 * Releases one channel in two phases, clearing then reinitializing, where each phase first runs
 * the handler registered under the channel's TypeUrn, if there is one, and then the handler
 * registered under a fixed base key. Handlers come from Autofac keyed indexes; the base ones are
 * resolved on first use and reused afterwards. The repository update comes only after both phases
 * have changed the channel.
 */
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Device.ReleaseServices.Interfaces;
using System;

namespace Selsatia.Sollemex.Core.Device.ReleaseServices
{
    internal class ReleaseChannelDispatcher : IReleaseChannelDispatcher
    {
        private readonly IIndex<string, IConfigurationClearer> configurationClearer;
        private readonly IIndex<string, IReInitializer> channelInitializers;

        private readonly Lazy<IConfigurationClearer> baseClearer;
        private readonly Lazy<IReInitializer> baseInitializer;

        public ReleaseChannelDispatcher(IIndex<string, IConfigurationClearer> configurationClearer, IIndex<string, IReInitializer> channelInitializers)
        {
            this.configurationClearer = configurationClearer;
            this.channelInitializers = channelInitializers;

            // Lazy defers the keyed lookups to the first release; the Autofac index indexer throws
            // for an unregistered key, so both base keys must be registered before a channel is
            // released.
            this.baseClearer = new Lazy<IConfigurationClearer>(() => this.configurationClearer["ChannelClearerBase"]);
            this.baseInitializer = new Lazy<IReInitializer>(() => this.channelInitializers["ChannelInitializerBase"]);
        }

        public void Release(IChannelModel channel, IRepository repository)
        {
            // Clearing must precede reinitializing, or a clearer would wipe defaults the
            // initializers just set.
            ClearConfiguration(channel);
            ReInitializeDefaultValues(channel);

            // With a null repository the channel is still changed in memory but not updated
            // anywhere.
            repository?.Update(channel);
        }

        private void ClearConfiguration(IChannelModel channel)
        {
            this.ExecuteTypeUrnSpecificClearer(channel);
            this.ExecuteChannelModelBaseClearer(channel);
        }

        private void ReInitializeDefaultValues(IChannelModel channel)
        {
            this.ExecuteTypeUrnSpecificInitializer(channel);
            this.ExecuteChannelModelBaseInitializer(channel);
        }

        private void ExecuteTypeUrnSpecificInitializer(IChannelModel channel)
        {
            // Channel types with no specific handler skip this step and get only the base handler.
            if (this.channelInitializers.TryGetValue(channel.TypeUrn, out var channelInitializer))
            {
                channelInitializer.SetDefaults(channel);
            }
        }
        private void ExecuteChannelModelBaseInitializer(IChannelModel channel)
        {
            this.baseInitializer.Value?.SetDefaults(channel);
        }

        private void ExecuteChannelModelBaseClearer(IChannelModel channel)
        {
            this.baseClearer.Value?.Clear(channel);
        }

        private void ExecuteTypeUrnSpecificClearer(IChannelModel channel)
        {
            if (this.configurationClearer.TryGetValue(channel.TypeUrn, out var channelClearer))
            {
                channelClearer.Clear(channel);
            }
        }
    }
}
