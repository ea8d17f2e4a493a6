/*
 * Decides, for one channel of a channel-based type, whether the device's or the service's function
 * entities win. It compares the function linked on the device with the one linked in the
 * configuration service. The decision is handed to the patcher, which rewrites the shared merge
 * action list. A function on either side counts as new based on pending merge actions and, on the
 * service side, the entity lifetime service.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

#pragma warning disable 1591

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergeActionReferee
{
    /// <summary>
    /// This class is responsible to resolve the hash differences between the entities of a channel and their function entities.
    /// </summary>
    internal class ChannelMergeActionReferee : IChannelMergeActionReferee
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChannelMergeActionReferee));
        private readonly IChannelMergeActionPatcher      channelMergeActionPatcher;
        private readonly IRepository                   repository;
        private readonly IMergeActionReadonlyList mergeActions;
        private readonly IEntityLifetimeService          entityLifetimeService;

        public ChannelMergeActionReferee(IChannelMergeActionPatcher channelMergeActionPatcher,
                                         IRuntimeScope dataMergerScope)
        {
            this.repository                = dataMergerScope.Resolve<IRepository>();
            this.mergeActions              = dataMergerScope.Resolve<IMergeActionReadonlyList>();
            this.channelMergeActionPatcher = channelMergeActionPatcher;
            this.entityLifetimeService     = dataMergerScope.Resolve<IEntityLifetimeService>();
        }

        /// <summary>
        /// Decision table: no function on either side means the service wins. With only a device
        /// function, the device wins if it is new, otherwise the service. With only a service
        /// function, the service wins if it is new, otherwise the device. With both, a new device
        /// function wins before a new service function. If neither is new, nothing changes.
        /// </summary>
        public void Execute(IChannelMetaData channelMetaData)
        {
            // Channels whose type URN is not in ChannelBasedFunctions fall through without
            // touching the merge actions.
            if (channelMetaData.ChannelWithChannelBasedFunction)
            {
                var channel                     = channelMetaData.Channel;
                var associatedFunctionFromDevice   = (IChannelviewModel)channelMetaData.AssociatedFunctionFromDevice;
                var associatedFunctionFromService = (IChannelviewModel)channelMetaData.AssociatedFunctionFromService;

                // Only logs; execution continues, so the patcher may then receive a null channel.
                if(channel == null)
                {
                    Log.Error("Channel is null when executing ChannelMergeActionReferee: " + channelMetaData);
                }

                // Neither side links a function, so pending actions for the channel and its data
                // points are dropped.
                if (associatedFunctionFromService == null && associatedFunctionFromDevice == null)
                {
                    this.channelMergeActionPatcher.TakeServiceEntities(channel);
                    return;
                }

                if (associatedFunctionFromService == null)
                {
                    if (IsDeviceFunctionNew(associatedFunctionFromDevice))
                        this.channelMergeActionPatcher.TakeDeviceEntities(channel);
                    else
                        this.channelMergeActionPatcher.TakeServiceEntities(channel);

                    return;
                }

                if (associatedFunctionFromDevice == null)
                {
                    if (IsServiceFunctionNew(associatedFunctionFromService))
                        this.channelMergeActionPatcher.TakeServiceEntities(channel);
                    else
                        this.channelMergeActionPatcher.TakeDeviceEntities(channel);

                    return;
                }

                // Reached only when both sides have a function; the device check comes first, so a
                // function new on both sides favours the device.
                if (IsDeviceFunctionNew(associatedFunctionFromDevice))
                {
                    this.channelMergeActionPatcher.TakeDeviceEntities(channel);
                    return;
                }

                if (IsServiceFunctionNew(associatedFunctionFromService))
                {
                    this.channelMergeActionPatcher.TakeServiceEntities(channel);
                    return;
                }
            }
        }

        /// <summary>
        /// A device function counts as new when some pending merge action targets its id with
        /// AddEntity. ToArray takes a snapshot of the list before searching it.
        /// </summary>
        private bool IsDeviceFunctionNew(IChannelviewModel deviceFunction)
        {
            return mergeActions.ToArray().Any(mergeAction => mergeAction.Key.IdObject.Equals(deviceFunction.Id) && mergeAction.ActionType.Equals(ActionType.AddEntity));
        }

        /// <summary>
        /// A service function counts as new only when the lifetime service says so and no pending
        /// DeleteEntity action targets its id.
        /// </summary>
        private bool IsServiceFunctionNew(IChannelviewModel serviceFunction)
        {
            return this.entityLifetimeService.EntityIsNew(serviceFunction) &&
                   !mergeActions.Any(
                       mergeAction =>
                       mergeAction.Key.IdObject.Equals(serviceFunction.Id) && mergeAction.ActionType.Equals(ActionType.DeleteEntity));
        }
    }
}
