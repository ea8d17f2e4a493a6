/*
 * Flattens a physical device's repository tree into streams of data point models by walking its
 * sub-devices and their channels and, for device data points, the components, alarm components and
 * generic sub-components below them. Each of the three category methods opens its own repository
 * from the factory and yields lazily, so that repository stays open while a caller enumerates and
 * is disposed when the enumerator is disposed. ReceiveAllDataPoints chains the three categories in
 * a fixed order: KNX, then internal, then device data points.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Device
{
    public class DeviceAllDataPointsProvider : IDeviceAllDataPointsProvider
    {
        private readonly IRepositoryFactory repositoryFactory;

        public DeviceAllDataPointsProvider(IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// This is an iterator, so nothing runs, not even CreateRepository, until the first
        /// MoveNext. Each new enumeration of the returned sequence creates a new repository.
        /// </summary>
        public IEnumerable<IDataPointModel> ReceiveKnxDataPoints(IPhysicalDeviceModel deviceModel)
        {
            // The using block spans the yields, so the repository stays open between items and is
            // disposed when the enumerator is disposed, including after an early break out of a
            // caller's foreach.
            using (var repository = repositoryFactory.CreateRepository())
            {
                foreach (var subDeviceModel in repository.GetChildCollection<ISubDeviceModel>(deviceModel, QualifiedName.SubDevices))
                {
                    foreach (var channelModel in repository.GetChildCollection<IChannelModel>(subDeviceModel, QualifiedName.Channels))
                    {
                        foreach (var dataPointModel in repository.GetChildCollection<IDataPointModel>(channelModel, QualifiedName.KnxDataPoints))
                        {
                            yield return dataPointModel;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same traversal and the same repository lifetime as ReceiveKnxDataPoints, but
        /// reads each channel's InternalDataPoints collection.
        /// </summary>
        public IEnumerable<IDataPointModel> ReceiveInternalDataPoints(IPhysicalDeviceModel deviceModel)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                foreach (var subDeviceModel in repository.GetChildCollection<ISubDeviceModel>(deviceModel, QualifiedName.SubDevices))
                {
                    foreach (var channelModel in repository.GetChildCollection<IChannelModel>(subDeviceModel, QualifiedName.Channels))
                    {
                        foreach (var dataPointModel in repository.GetChildCollection<IDataPointModel>(channelModel, QualifiedName.InternalDataPoints))
                        {
                            yield return dataPointModel;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Covers more of the tree than the other two methods. For each sub-device it yields
        /// DeviceDataPoints from channels directly on the sub-device, then from channels of its
        /// alarm components, then from channels of its components and of their generic
        /// sub-components.
        /// </summary>
        public IEnumerable<IDataPointModel> ReceiveDeviceDataPoints(IPhysicalDeviceModel deviceModel)
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                foreach (var subDevice in repository.GetChildCollection<ISubDeviceModel>(deviceModel, QualifiedName.SubDevices))
                {
                    foreach (var channelModel in repository.GetChildCollection<IChannelModel>(subDevice, QualifiedName.Channels))
                    {
                        foreach (var dataPointModel in repository.GetChildCollection<IDataPointModel>(channelModel, QualifiedName.DeviceDataPoints))
                        {
                            yield return dataPointModel;
                        }
                    }

                    // The sub-device's Components collection is read here as IAlarmComponentModel
                    // and read again below as IComponentModel, each with its own
                    // GetChildCollection call.
                    foreach (var alarmComponentModel in repository.GetChildCollection<IAlarmComponentModel>(subDevice, QualifiedName.Components))
                    {
                        foreach (var channelModel in repository.GetChildCollection<IChannelModel>(alarmComponentModel, QualifiedName.Channels))
                        {
                            foreach (var dataPointModel in repository.GetChildCollection<IDataPointModel>(channelModel, QualifiedName.DeviceDataPoints))
                            {
                                yield return dataPointModel;
                            }
                        }
                    }

                    foreach (var componentModel in repository.GetChildCollection<IComponentModel>(subDevice, QualifiedName.Components))
                    {
                        foreach (var channelModel in repository.GetChildCollection<IChannelModel>(componentModel, QualifiedName.Channels))
                        {
                            foreach (var dataPointModel in repository.GetChildCollection<IDataPointModel>(channelModel, QualifiedName.DeviceDataPoints))
                            {
                                yield return dataPointModel;
                            }
                        }

                        // Sub-components are reached only through their parent component, one
                        // level deep, and sub-components nested below them are not visited.
                        foreach (var subComponentModel in repository.GetChildCollection<ISubComponentModel>(componentModel, QualifiedName.GenericSubComponents))
                        {
                            foreach (var channelModel in repository.GetChildCollection<IChannelModel>(subComponentModel, QualifiedName.Channels))
                            {
                                foreach (var dataPointModel in repository.GetChildCollection<IDataPointModel>(channelModel, QualifiedName.DeviceDataPoints))
                                {
                                    yield return dataPointModel;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chains the three sequences without buffering. Each foreach disposes its enumerator
        /// before the next category starts, so at most one repository is open at a time.
        /// </summary>
        public IEnumerable<IDataPointModel> ReceiveAllDataPoints(IPhysicalDeviceModel deviceModel)
        {
            foreach (var knxDataPoints in ReceiveKnxDataPoints(deviceModel))
            {
                yield return knxDataPoints;
            }

            foreach (var internalDataPoints in ReceiveInternalDataPoints(deviceModel))
            {
                yield return internalDataPoints;
            }

            foreach (var deviceDataPoints in ReceiveDeviceDataPoints(deviceModel))
            {
                yield return deviceDataPoints;
            }
        }
    }
}
