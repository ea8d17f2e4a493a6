/*
 * Provides the shared flow for duplicating a channel into a function. Execute checks that the copy
 * target is a function model and that the copied object is a channel model. It then looks up the
 * physical device that is the channel's parent in the repository and passes all three to the
 * subclass hook, which does the associating and enabling. Each step throws ArgumentException on
 * failure, so the hook runs only with correctly typed, non-null inputs and a device that was
 * found.
 */
using System;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.Visualization.Operations
{
    public abstract class EnabledChannelDuplicationOperationBase
    {
        protected abstract void AssociateAndEnableChannel(
            IRepository repository,
            IFunctionModel copiedFunction,
            IPhysicalDeviceModel physicalDeviceModel,
            IChannelModel newChannel);

        public void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository)
        {
            IFunctionModel copiedFunction = ValidateTarget(copyTarget);
            IChannelModel newChannel = ValidateFunctionTimer(copyMe);

            IPhysicalDeviceModel physicalDeviceModel = GetDeviceFromCopiedChannel(newChannel, repository);

            AssociateAndEnableChannel(repository, copiedFunction, physicalDeviceModel, newChannel);
        }

        protected IFunctionModel ValidateTarget(IServiceObject copyTarget)
        {
            var copiedFunction = copyTarget as IFunctionModel;
            // A null target also fails the type test, so it is rejected with the same exception
            // rather than returned.
            if (!(copyTarget is IFunctionModel))
            {
                throw new ArgumentException($"Copy target ({copyTarget}) is not supported.");
            }

            return copiedFunction;
        }

        protected IChannelModel ValidateFunctionTimer(IServiceObject copyMe)
        {
            var channelModel = copyMe as IChannelModel;
            // The same rule as for the target applies here: null and non-channel objects both
            // throw.
            if (!(copyMe is IChannelModel))
            {
                throw new ArgumentException($"Copy object ({copyMe}) is not supported.");
            }

            return channelModel;
        }

        protected IPhysicalDeviceModel GetDeviceFromCopiedChannel(IChannelModel channel, IRepository repository)
        {
            IPhysicalDeviceModel deviceModel = repository.GetParent<IPhysicalDeviceModel>(channel);
            // A channel with no parent device in this repository is rejected. The null-conditional
            // in the message keeps the message itself from failing when the channel is null.
            if (deviceModel == null)
            {
                throw new ArgumentException($"Source object ({channel?.LogicalName}) is not associated to a device.");
            }

            return deviceModel;
        }
    }
}
