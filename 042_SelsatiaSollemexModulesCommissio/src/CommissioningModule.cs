/*
 * Keeps each commissioning item's copy of a device in step with updates to the matching device
 * model. The constructor hands the repository factory a predicate and an update action, so the
 * listener is set up when the module is built, not in Initialize, which does nothing. Both the
 * predicate and OnUpdate find the item through GetCommissioningItemByDevice, which matches on a
 * non-empty DeviceId of a physical device.
 */
using System;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.Modularity;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
namespace Selsatia.Sollemex.Modules.Commissioning {

   public class CommissioningModule : IModule {
      private readonly IRepositoryFactory repositoryFactory;
		private readonly ICommissioningItemModelProvider commissioningItemModelProvider;

      public CommissioningModule( IRepositoryFactory repositoryFactory,
												  ICommissioningItemModelProvider commissioningItemModelProvider) {
         this.repositoryFactory = repositoryFactory;
			this.commissioningItemModelProvider = commissioningItemModelProvider;
			RegisterDeviceUpdateListener();
      }

		public void Initialize() {
      }

		private void RegisterDeviceUpdateListener() {
			repositoryFactory.RegisterUpdateAction(ExistsCommissionigItem, OnUpdate);
		}

		private void OnUpdate(IServiceObject serviceObject, IRepository repository) {
			// Objects that are not device models, and devices with no matching item, are ignored
			// here as well, so OnUpdate does nothing for them.
			IDeviceModel device = serviceObject as IDeviceModel;
			if (device == null) {
				return;
			}
			ICommissioningItemModel commissioningItemModel = GetCommissioningItemByDevice(device);
			if (commissioningItemModel == null) {
				return;
			}
			// Only these six values are copied onto the item's device; the item is then written
			// back through the repository passed in.
			commissioningItemModel.Device.LogicalName = device.LogicalName;
			((IDeviceBase)commissioningItemModel.Device).EntityName = ((IDeviceBase)device).EntityName;
			commissioningItemModel.Device.FirmwareVersion = device.FirmwareVersion;
			commissioningItemModel.Device.IpConfigWasSet = device.IpConfigWasSet;
			commissioningItemModel.Device.IpConfiguration = device.IpConfiguration;
			commissioningItemModel.Device.IpConfigurationLastChanged = device.IpConfigurationLastChanged;
			repository.Update<ICommissioningItemModel>(commissioningItemModel);
		}

		private Boolean ExistsCommissionigItem(IServiceObject modelUpdated) {
			IDeviceModel device = modelUpdated as IDeviceModel;
			return device != null && GetCommissioningItemByDevice(device) != null;
		}


		private ICommissioningItemModel GetCommissioningItemByDevice(IDeviceModel deviceModel) {
			// The DeviceId comparison is case-sensitive, and a null DeviceId on the updated device
			// matches nothing. SingleOrDefault returns null when nothing matches and throws if two
			// items share the id.
			return commissioningItemModelProvider.CommissioningItems.SingleOrDefault(ci => ci.Device.IsPhysicalDevice 
			                                                                               && !string.IsNullOrEmpty(ci.Device.DeviceId) 
			                                                                               && ci.Device.DeviceId.Equals(deviceModel.DeviceId));
		}


	}



}
