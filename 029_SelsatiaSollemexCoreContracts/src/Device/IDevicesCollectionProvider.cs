/*
 * Query contract for finding physical devices and their sub-devices. Device sets come back as
 * observable collections, while filtered sub-device lookups return plain enumerables or single
 * results. Most queries take predicates, the sub-device queries are generic over ISubDeviceModel
 * types, and several accept an optional repository that defaults to null.
 */
using System;
using System.Collections.Generic;

using Autofac;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDevicesCollectionProvider
    {
        IObservableCollection<IPhysicalDeviceModel> GetAllPhysicalDevices();

        /// <summary>
        ///     Get a filtered list of subdevices based on the given type and device
        /// </summary>
        /// <param name="physicalDevice">
        ///     Physical device
        /// </param>
        /// <typeparam name="TDeviceModel">Type of subdevice that should be contained in list</typeparam>
        IEnumerable<TDeviceModel> GetSubDevices<TDeviceModel>(IPhysicalDeviceModel physicalDevice, IRepository repository = null)
            where TDeviceModel : class, ISubDeviceModel;

        /// <summary>
        /// By its signature, this combines the type filter from TSubDeviceModel with the
        /// matchSubDevice predicate; the optional repository parameter is named repo here.
        /// </summary>
        IEnumerable<TSubDeviceModel> GetSubDevicesBy<TSubDeviceModel>(
            IPhysicalDeviceModel physicalDevice,
            Predicate<TSubDeviceModel> matchSubDevice, 
            IRepository repo = null)
            where TSubDeviceModel : class, ISubDeviceModel;

        IObservableCollection<IPhysicalDeviceModel> GetPhysicalDevicesBy(Predicate<IPhysicalDeviceModel> predicate);

        /// <summary>
        /// This overload takes no source sequence; the overload further down searches a
        /// caller-supplied device sequence with the same kind of predicate.
        /// </summary>
        IPhysicalDeviceModel GetPhysicalDeviceBy(Predicate<IPhysicalDeviceModel> predicate);

        IObservableCollection<IPhysicalDeviceModel> GetAllPairedDevices();

        IObservableCollection<IDiscoveredDeviceModel> GetNotInCurrentProjectPairedDiscoveredDeviceModels();

        /// <summary>
        /// Returns a list of tuples, each pairing a physical device selected by matchDevice with
        /// its TSubDevice sub-devices selected by matchSubDevice.
        /// </summary>
        IList<Tuple<IPhysicalDeviceModel, IEnumerable<TSubDevice>>> GetPhysicalDeviceWithSubDeviceBy<TSubDevice>(
            Predicate<IPhysicalDeviceModel> matchDevice, Predicate<TSubDevice> matchSubDevice)
            where TSubDevice : class, ISubDeviceModel;

        IObservableCollection<IPhysicalDeviceModel> GetPhysicalDevices(
            ISystemSettingsModel systemSettingsModel);

        IPhysicalDeviceModel GetPhysicalDeviceBy(
            IEnumerable<IPhysicalDeviceModel> devices, Predicate<IPhysicalDeviceModel> predicate);

        /// <summary>
        /// Returns several observable device collections rather than one merged collection.
        /// </summary>
        IEnumerable<IObservableCollection<IPhysicalDeviceModel>> GetDeviceCollections();

        /// <summary>
        /// Reverse lookup from a sub-device to its physical device, optionally through a given
        /// repository.
        /// </summary>
        IPhysicalDeviceModel GetPhysicalDeviceBySubDevice(ISubDeviceModel subDeviceModel, IRepository repository = null);
    }
}
