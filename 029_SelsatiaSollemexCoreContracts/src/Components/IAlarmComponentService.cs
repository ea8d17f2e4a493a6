/*
 * Contract for managing alarm component models: creating, pairing, naming, updating and deleting
 * them, checking restrictions before creation, and resolving related locations, channels, sub
 * devices and physical devices. Restriction checks return IAlarmComponentRestrictionServiceResult
 * rather than bool, so callers get a message along with the verdict. Several lookups accept an
 * optional or explicit IRepository so they can read from a specific repository.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    public interface IAlarmComponentService
    {
        /// <summary>
        /// The overload with an IRepository lets the caller choose the repository the delete goes
        /// to.
        /// </summary>
        void Delete(IAlarmComponentModel componentModel);
        void Delete(IAlarmComponentModel componentModel, IRepository repository);
        IObservableCollection<ILocationModel> GetAssociatedLocations(IAlarmComponentModel alarmComponentModel);

        /// <summary>
        /// Tells whether the <see cref="IAlarmComponentModel"/> can be created in the device or not.
        /// </summary>
        /// <returns>true, if it can be created, false otherwise.</returns>
        IAlarmComponentRestrictionServiceResult CanCreate(string componentTypeUrn, ISubDeviceModel deviceModel, int componentCount = 1);
        void Update(IAlarmComponentModel model);
        IObservableCollection<IAlarmComponentModel> GetComponents(IPhysicalDeviceModel physicalDeviceModel);
        /// <summary>
        /// repo defaults to null, so callers may omit it.
        /// </summary>
        IObservableCollection<IAlarmComponentModel> GetComponents(ISubDeviceModel device, IRepository repo = null);
        IObservableCollection<IAlarmComponentModel> GetComponents(ILocationModel location);
        IEnumerable<IAlarmComponentModel> GetComponentsByUrn(ISubDeviceModel subDevice, string componentUrn);

        /// <summary>
        /// Retrieves all channels that are currently being referenced by the <paramref name="alarmComponentModel"/>
        /// </summary>
        IObservableCollection<IChannelModel> GetChannels(IAlarmComponentModel alarmComponentModel);

        void UpdateEntityName(IAlarmComponentModel model, IChannelModel channelModel);

        IChannelModel GetComponentPropertyStoreChannel(IAlarmComponentModel alarmComponentModel);

        /// <summary>
        /// predecessor and successor are ISmartIndex values used to order the new model; properties
        /// is a string-to-string map passed along with the creation.
        /// </summary>
        IAlarmComponentModel Create(IPackageAlarmComponentModel devicePackageAlarmComponentModel, ISubDeviceModel subDeviceModel, ILocationModel locationModel,
            ISmartIndex predecessor, ISmartIndex successor, IDictionary<string, string> properties);
        /// <summary>
        /// Location-based counterpart to the sub-device CanCreate, matching the two CanAdd
        /// overloads of IAlarmComponentRestrictionService.
        /// </summary>
        IAlarmComponentRestrictionServiceResult CanCreate(string componentTypeUrn, ILocationModel locationModel);
        ISubDeviceModel GetSubDevice(IAlarmComponentModel model);
        void PairComponent(IAlarmComponentModel model, string hardwareId);
        /// <summary>
        /// SetUniqueLogicalName and SetEntityNameCopy both receive the copied entity, a repository
        /// and a sub device.
        /// </summary>
        void SetUniqueLogicalName(IAlarmComponentModel entityCopy, IGdsObject copyMe, IRepository repository ,ISubDeviceModel subDevice);
        void SetEntityNameCopy(IServiceObject copyTarget, IAlarmComponentModel entityCopy, IRepository repository ,ISubDeviceModel subDevice);
    }
}
