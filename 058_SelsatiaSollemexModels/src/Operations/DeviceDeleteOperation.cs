/*
 * Deletes one device from the configuration through a repository, handling paired and unpaired
 * devices differently. For a paired device, the matching commissioning item is first either
 * removed or marked for deletion, and then the device itself is deleted. An unpaired device is
 * only deleted. One Execute overload owns its repository and saves with a change log entry; the
 * other works inside a caller's repository and leaves saving to the caller.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Models.Interfaces;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Interfaces;
using log4net;

namespace Selsatia.Sollemex.Models.Operations
{
	public class DeviceDeleteOperation : IDeviceDeleteOperation
	{
		private static readonly ILog Log = LogManager.GetLogger(typeof(DeviceDeleteOperation));

		private readonly IDeviceModel deviceModel;

		private readonly IRepositoryFactory repositoryFactory;

		private readonly ICommissioningItemModelProvider modelProvider;

		public DeviceDeleteOperation(IDeviceModel deviceModel, IRepositoryFactory repositoryFactory, ICommissioningItemModelProvider modelProvider)
		{
			this.deviceModel = deviceModel;
			this.repositoryFactory = repositoryFactory;
			this.modelProvider = modelProvider;
		}

		public void Execute(bool executeOnGds = true)
		{
			// The repository is disposed at the end of the block, after SaveChanges has run.
			using (IRepository repository = this.repositoryFactory.CreateRepository())
			{
				if (this.deviceModel.IsPaired)
				{
					this.DeleteAssignedDevice(repository, executeOnGds);
					// The change log key records whether the device was paired, and the device's
					// entity name is passed unescaped as its parameter.
					repository.SaveChanges("ChangeLogPairedDeviceRemoved", new LocalizationElement(this.deviceModel.EntityName, escapeString: false));
					Log.InfoFormat("Paired device deleted [Firmware:{0}, deviceId:{1}, Mac:{2}, GdsOption:{3}]", this.deviceModel.FirmwareVersion, this.deviceModel.Id.Id, this.deviceModel.MacAddress, executeOnGds);
				}
				else
				{
					this.DeleteUnpairedDevice(repository);
					repository.SaveChanges("ChangeLogUnpairedDeviceRemoved", new LocalizationElement(this.deviceModel.EntityName, escapeString: false));
					Log.InfoFormat("Unpaired device deleted [Firmware:{0}, deviceId:{1}]", this.deviceModel.FirmwareVersion, this.deviceModel.Id.Id);
				}
			}
		}

		/// <summary>
		/// Does the same deletions but neither saves nor writes a change log entry, so several
		/// operations can share one repository and one save. For paired devices this overload
		/// always uses the executeOnGds default of true.
		/// </summary>
		public void Execute(IRepository repository)
		{
			if (this.deviceModel.IsPaired)
			{
				this.DeleteAssignedDevice(repository);
				Log.InfoFormat("Paired device deleted [Firmware:{0}, deviceId:{1}, Mac:{2}]", this.deviceModel.FirmwareVersion, this.deviceModel.Id.Id, this.deviceModel.MacAddress);
			}
			else
			{
				this.DeleteUnpairedDevice(repository);
				Log.InfoFormat("Unpaired device deleted [Firmware:{0}, deviceId:{1}]", this.deviceModel.FirmwareVersion, this.deviceModel.Id.Id);
			}
		}

		private static void HandleCommissioningItemNotDownloadedBefore(IRepository repository, ICommissioningItemModel model)
		{
			repository.Delete<ICommissioningItemModel>(model);
		}

		private static void HandleCommissioningItemDownloadedBefore(IRepository repository, ICommissioningItemModel commissioningItemModel)
		{
			commissioningItemModel.CommissioningAction = CommissioningActionType.Delete;
			repository.Update<ICommissioningItemModel>(commissioningItemModel);
		}

		private void DeleteAssignedDevice(IRepository repository, bool executeOnGds = true)
		{
			ICommissioningItemModel commissioningItemModel = this.GetCommissioningItemById();
			// Example: for a paired device whose item has a LastDownload date, deleting with
			// executeOnGds true keeps the item with CommissioningAction Delete. With executeOnGds
			// false, or when the item was never downloaded, the item is removed outright.
			if (!executeOnGds ||  !commissioningItemModel.LastDownload.HasValue)
			{
				HandleCommissioningItemNotDownloadedBefore(repository, commissioningItemModel);
			}
			else
			{
				HandleCommissioningItemDownloadedBefore(repository, commissioningItemModel);
			}
			this.DeleteDeviceIncludingLogicalDevices(repository);
		}

		private ICommissioningItemModel GetCommissioningItemById()
		{
			// First throws InvalidOperationException when no commissioning item has this device's
			// DeviceId, so a paired device needs a matching item.
			return this.modelProvider.CommissioningItems.First((ICommissioningItemModel ci) => ci.Device.DeviceId == this.deviceModel.DeviceId);
		}

		private void DeleteUnpairedDevice(IRepository repository)
		{
			this.DeleteDeviceIncludingLogicalDevices(repository);
		}

		private void DeleteDeviceIncludingLogicalDevices(IRepository repository)
		{
			repository.Delete<IDeviceModel>(this.deviceModel);
		}
	}
}
