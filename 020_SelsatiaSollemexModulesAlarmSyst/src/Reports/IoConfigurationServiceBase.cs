/*
 * Base for alarm system report services that produce one sub-chapter per I/O device.
 * GetDevicesReports walks the devices from GetIoDevices, the alarm physical device first and then
 * those of its components that match a caller's predicate. It names each sub-chapter after the
 * device and fills it from the subclass's GetChannelDataSource. The protected helpers give
 * subclasses channel lists, pin names and hardware IDs for either kind of device. Both sequences
 * are lazy, so the device lookups run only when the sub-chapters are enumerated.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Reports;
using Selsatia.Sollemex.Universal.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using IEntityModel = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IEntityModel;
using INamedEntity = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.INamedEntity;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    public abstract class IoConfigurationServiceBase
    {
        private readonly IAlarmComponentService alarmComponentService;
        private readonly IDevicesCollectionProvider deviceProvider;
        private readonly IChannelService channelService;

        protected IoConfigurationServiceBase(
            IAlarmComponentService alarmComponentService,
            IDevicesCollectionProvider deviceProvider,
            IChannelService channelService,
            IReportValueDataSourceFactory reportValueDataSourceFactory)
        {
            this.alarmComponentService = alarmComponentService;
            this.deviceProvider = deviceProvider;
            this.channelService = channelService;
            ReportValueDataSourceFactory = reportValueDataSourceFactory;
        }

        protected IReportValueDataSourceFactory ReportValueDataSourceFactory { get; private set; }

        protected IEnumerable<IAlarmSystemSubChapterDataSource> GetDevicesReports(Predicate<IAlarmComponentModel> filterPredicate)
        {
            var ioDevices = this.GetIoDevices(filterPredicate);
            foreach (var ioDevice in ioDevices)
            {
                // ToList builds a device's channel rows as soon as its sub-chapter is produced, so
                // Content is a filled list rather than a deferred query.
                yield return
                    new AlarmSystemSubChapterDataSource
                        {
                            SubHeader = ioDevice.EntityName,
                            Content = this.GetChannelDataSource(ioDevice).ToList()
                        };
            }
        }

        protected abstract IEnumerable<IAlarmSystemChapterContentDataSource> GetChannelDataSource(IEntityModel device);

        /// <summary>
        /// A physical device is swapped for its alarm sub-device before the channel lookup, and
        /// SingleOrDefault throws if it has more than one. A null channel result becomes an empty
        /// list, and OfType drops channels that are not of type T.
        /// </summary>
        protected IEnumerable<T> GetChannelsFromModel<T>(IEntityModel model) where T : IChannelModel
        {
            var device = model is IPhysicalDeviceModel
                ? deviceProvider.GetSubDevices<IAlarmSystemSubDeviceModel>((IPhysicalDeviceModel)model).SingleOrDefault()
                : model;

            var channels = this.channelService.GetChannels(device);

            var result = channels?.OfType<T>();

            return result ?? new List<T>();
        }

        /// <summary>
        /// Wireless technical contact channels report an empty pin name.
        /// </summary>
        protected string GetPinName(IChannelContactNameAware contactNameAware)
        {
            return contactNameAware is IWirelessTechnicalContactChannelModel 
                ? string.Empty 
                : contactNameAware.ContactName;
        }

        /// <summary>
        /// Only alarm components carry a hardware ID, so the physical alarm device gets an empty
        /// string.
        /// </summary>
        protected string GetHardwareId(IEntityModel device)
        {
            return device is IAlarmComponentModel model 
                ? model.HardwareId 
                : string.Empty;
        }

        /// <summary>
        /// Yields nothing when no alarm physical device exists, and SingleOrDefault throws if more
        /// than one does. Components come from the first alarm sub-device, used as the gateway, and
        /// are filtered by filterPredicate.
        /// </summary>
        private IEnumerable<IEntityModel> GetIoDevices(Predicate<IAlarmComponentModel> filterPredicate)
        {
            var alarmSystem = this.deviceProvider.GetAllPhysicalDevices().ToList()
                .SingleOrDefault(dev => dev.SystemType.Equals(SystemTypeEnum.Alarm));

            if (alarmSystem != null)
            {
                var gateway = this.deviceProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(alarmSystem).FirstOrDefault();
                var components = this.alarmComponentService.GetComponents(gateway);
                var filteredComponents = FilteredCollectionFactory.CreateStatic<IAlarmComponentModel>(components, filterPredicate);

                // The physical device itself is yielded before its components, so its sub-chapter
                // comes first.
                yield return alarmSystem;
                
                foreach (var component in filteredComponents)
                {
                    yield return component;
                }
            }
        }
    }
}
