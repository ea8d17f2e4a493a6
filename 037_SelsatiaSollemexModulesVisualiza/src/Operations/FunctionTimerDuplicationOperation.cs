using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Operations;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Modules.Visualization.Operations
{
    /// <summary>
    /// Gives a copied function its own function timer: a free timer channel of the source timer's
    /// type on the same device is enabled and associated with the copy.
    /// </summary>
    public class FunctionTimerDuplicationOperation : EnabledChannelDuplicationOperationBase, IAssociationDuplicateOperation
    {
        private readonly IFreeChannelService freeChannelService;

        public FunctionTimerDuplicationOperation(IFreeChannelService freeChannelService)
        {
            this.freeChannelService = freeChannelService;
        }

        /// <summary>
        /// The copy is not placed in a sort collection, so the predecessor is handed on unchanged.
        /// </summary>
        public IDuplicationResult Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository, ISmartIndex predecessor)
        {
            Execute(copyTarget, copyMe, repository);
            return new DuplicationResult(predecessor);
        }

        protected override void AssociateAndEnableChannel(IRepository repository, IFunctionModel copiedFunction, IPhysicalDeviceModel physicalDeviceModel, IChannelModel newChannel)
        {
            freeChannelService.AssociateWithChannel(copiedFunction, physicalDeviceModel.Id, repository, QualifiedName.ChannelViewsToFunctionTimerChannels, newChannel.TypeUrn);
        }

        /// <summary>
        /// Gives a copied auto-wired function its own channel: a free channel of the source
        /// channel's type on the same device is enabled, associated with the copy and named after it.
        /// </summary>
        public class AutoWiredChannelDuplicationOperation : EnabledChannelDuplicationOperationBase, IAssociationDuplicateOperation
        {
            private readonly IEntityAutoWireChannelService autoWireChannelService;

            public AutoWiredChannelDuplicationOperation(IEntityAutoWireChannelService autoWireChannelService)
            {
                this.autoWireChannelService = autoWireChannelService;
            }

            public IDuplicationResult Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository, ISmartIndex predecessor)
            {
                Execute(copyTarget, copyMe, repository);
                return new DuplicationResult(predecessor);
            }

            protected override void AssociateAndEnableChannel(IRepository repository, IFunctionModel copiedFunction, IPhysicalDeviceModel physicalDeviceModel, IChannelModel newChannel)
            {
                var result = autoWireChannelService.AutowireWithChannel(newChannel.TypeUrn, copiedFunction, physicalDeviceModel.Id, repository);
                if (result.Success)
                {
                    autoWireChannelService.SyncEntityName(copiedFunction, result.Channel, repository);
                }
            }
        }
    }
}
