/*
 * Links a service entity to a free channel of a given channel type and copies an entity's name
 * onto a target model. The free-channel service is resolved lazily on the first autowire call.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.Visualization.Service
{
    public class EntityAutoWireChannelService : IEntityAutoWireChannelService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(EntityAutoWireChannelService));
        private readonly Lazy<IFreeChannelService> freeChannelService;

        public EntityAutoWireChannelService(Lazy<IFreeChannelService> freeChannelService)
        {
            this.freeChannelService = freeChannelService;
        }

        /// <summary>
        /// Success is true exactly when AssociateWithChannel returned a channel; a null result
        /// gives Success false and a null Channel.
        /// </summary>
        public IAutoWireResult AutowireWithChannel<TEntity>(string channelTypeUrn, TEntity entity, IIdObject deviceId, IRepository repository) where TEntity : class, IServiceObject
        {
            var channel = this.freeChannelService.Value.AssociateWithChannel(entity, deviceId, repository, QualifiedNames.Registry.Gds.FunctionDataPointView.Type, channelTypeUrn);

            return new AutoWireResult
                       {
                           Success = channel != null,
                           Channel = channel,
                       };
        }

        /// <summary>
        /// A null target is logged and skipped; otherwise the name is copied and persisted through
        /// the given repository.
        /// </summary>
        public void SyncEntityName(INamedEntity source, IEntityModel target, IRepository repository)
        {
            if (target == null)
            {
                Log.ErrorFormat("Error while synchronizing entity name of {0} to target (null).", source);
                return;
            }

            target.EntityName = source.EntityName;
            repository.Update(target);
        }

        /// <summary>
        /// Setters are internal, so only this assembly can fill in results.
        /// </summary>
        public class AutoWireResult : IAutoWireResult
        {
            public bool Success { get; internal set; }

            public IChannelModel Channel { get; internal set; }
        }
    }
}
