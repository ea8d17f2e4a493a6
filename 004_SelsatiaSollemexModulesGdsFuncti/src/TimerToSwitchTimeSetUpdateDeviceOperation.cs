/*
 * Runs during a device firmware update to carry enabled timers from removed channels over to newly
 * created switch-time-set channels. CanExecute limits this to one device type moving from firmware
 * below 1.9.0 to a package of 2.0.0 or later. Execute takes one free switch-time set per enabled
 * timer. It copies the timer's name and timer configuration into that set. It then turns the
 * timer's output data points into scene data points before enabling the set and updating it in the
 * repository.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels
{
    public class TimerToSwitchTimeSetUpdateDeviceOperation : IAdditionalUpdateDeviceOperation
    {
        private readonly IFunctionalChannelServiceFactory functionalChannelServiceFactory;


        public TimerToSwitchTimeSetUpdateDeviceOperation(IFunctionalChannelServiceFactory channelServiceFactory)
        {
            functionalChannelServiceFactory = channelServiceFactory;
        }

        #region Implementation of IAdditionalUpdateDeviceOperation

        /// <summary>
        /// All three conditions must hold. For example, old firmware 1.8.5 with package 2.0.0
        /// passes, while old firmware 1.9.0 with package 2.0.0 fails the last check.
        /// </summary>
        public bool CanExecute(IPhysicalDeviceModel deviceToUpdate, Version oldDeviceFirmwareVersion, IPackageDeviceModel devicePackageModel)
        {
            return devicePackageModel.FirmwareVersion >= "2.0.0".ToVersion() &&
                   deviceToUpdate.Type.Equals("GILOMOKX01") &&
                   oldDeviceFirmwareVersion < "1.9.0".ToVersion();
        }

        public void Execute(IPhysicalDeviceModel deviceToUpdate, IPackageDeviceModel devicePackageModel, IRepository repository,
            IEnumerable<IChannelModel> newCreatedChannels, IEnumerable<IChannelModel> removedChannels)
        {
            var functionalChannelService = functionalChannelServiceFactory.Create(repository);

            // The removed channels are materialized once because they are enumerated twice: for
            // the timer filter and for the Contains check per data point.
            var removedChannelList = removedChannels as IList<IChannelModel> ?? removedChannels.ToList();
            // Disabled timers are not carried over.
            var timers = removedChannelList.OfType<ITimerModel>().Where(tm => tm.Enabled);

            // The list is built once, so every GetFirstFreeChannel call searches the same set of
            // new channels.
            var switchTimeSets = newCreatedChannels.Where(ch => ch is ISwitchTimeSetModel).Cast<ISwitchTimeSetModel>().ToList();

            foreach (var timer in timers)
            {
                var switchTimeSet = functionalChannelService.GetFirstFreeChannel(switchTimeSets);
                // When no free switch-time set is left, the whole method returns, and any
                // remaining timers are not migrated.
                if (switchTimeSet.IsNulll())
                    return;

                switchTimeSet.EntityName = timer.EntityName;
                // ConvertOutputDatapoints is lazy, so each scene data point is created only as
                // this ForEach enumerates it.
                ConvertOutputDatapoints(timer.OutputDataPoints, timer.TimerConfiguration).ForEach(tc =>
                {
                    var channel = repository.GetParent<IChannelModel>(
                        repository.GetCachedModelById<IDataPointModel>(tc.EntityId));

                    // A data point whose parent channel was itself removed in this update is left
                    // out of the scene data points.
                    if (!removedChannelList.Contains(channel))
                        switchTimeSet.SceneDataPoints.Add(tc);
                });
                switchTimeSet.TimerConfigurations.Add(timer.TimerConfiguration);

                functionalChannelService.EnableChannel<ISwitchTimeSetModel>(switchTimeSet);
                repository.Update(switchTimeSet);
            }
        }

        #endregion

        /// <summary>
        /// Yields one SceneDataPoint per output. Each one has its existing configurations replaced
        /// by a single configuration at the timer configuration's Index, with the data point's
        /// value and an empty delay. For example, a value of "" gives a disabled configuration,
        /// while "1" gives an enabled one.
        /// </summary>
        private IEnumerable<ISceneDataPoint> ConvertOutputDatapoints(
            IEnumerable<IDataPointReferenceWithValue> outputs, ITimerConfiguration timerConfiguration)
        {
            foreach (var dataPoint in outputs)
            {
                var functionalDataPoint = dataPoint.ToDerived<SceneDataPoint>();
                functionalDataPoint.SceneDataPointConfigurations.Clear();
                var newConfiguration = new SceneDataPointConfiguration
                {
                    ParentEntityId = functionalDataPoint.EntityId,
                    Index = timerConfiguration.Index,
                    Value = functionalDataPoint.Value,
                    Enabled = !string.IsNullOrEmpty(functionalDataPoint.Value),
                    Delay = string.Empty
                };
                functionalDataPoint.SceneDataPointConfigurations.Add(newConfiguration);
                yield return functionalDataPoint;
            }
        }

    }
}
