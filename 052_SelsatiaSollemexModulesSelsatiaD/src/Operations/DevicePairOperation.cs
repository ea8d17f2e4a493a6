/*
 * Pairs a project's physical device model with a discovered device, and unpairs it again, building
 * on the shared device operation base. Pair opens a repository and pairs the device using its
 * first sub device and parent project. It then saves and runs every after-pair operation
 * concurrently. UnpairAsync first sends the unpair command over the pooled connection and stops on
 * error. Otherwise it clears the device's pairing fields in the project, runs the additional and
 * after-unpair operations, and swallows any exception from that stage. With ignoreError,
 * SendUnpairCommand treats a disconnected device as success without sending anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
	public class DevicePairOperation : DeviceOperationBase, IDevicePairOperation
	{
		/// <summary>
		/// One static logger shared by every instance.
		/// </summary>
		private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DevicePairOperation));

		/// <summary>
		/// Run one by one, synchronously, against the first sub device inside
		/// UnpairDeviceInProject.
		/// </summary>
		private readonly IEnumerable<IAdditionalUnpairDeviceOperation> additionalUnpairDeviceOperations;
		/// <summary>
		/// Started together once a pairing has been saved.
		/// </summary>
		private readonly IEnumerable<IAfterPairDeviceOperation> afterDevicePairOperations;
		/// <summary>
		/// Started together after the device has been unpaired in the project.
		/// </summary>
		private readonly IEnumerable<IAfterUnpairDeviceOperation> afterDeviceUnpairOperations;

		public DevicePairOperation(
			IModelCreator modelCreator,
			IIndex<SystemTypeEnum, Func<IIdObject, ISubDeviceModel>> createSubDeviceModelBySystemType,
			IRepositoryFactory repositoryFactory,
			IChannelService channelService,
			IEnumerable<IAdditionalCreateDeviceOperation> additionalDeviceCreateOperations,
			IEnumerable<IDeviceRestriction> restrictions,
			IPropertyValidator nameValidator,
			ILocalizationService localizationService,
			IEnumerable<IAdditionalPairDeviceOperation> additionalPairDeviceOperations,
			IEnumerable<IAdditionalUnpairDeviceOperation> additionalUnpairDeviceOperations,
			IEnumerable<IAfterPairDeviceOperation> afterDevicePairOperations,
			IEnumerable<IAfterUnpairDeviceOperation> afterDeviceUnpairOperations,
			IStatefulConnectionPool connectionPool,
			IDeviceErrorHelper deviceErrorLocalizer,
			IDeviceSupportService deviceSupportService,
			ISystemSettingsRetriever systemSettingsRetriever,
			IGenericParameterModelFactory genericParameterModelFactory,
			Func<IRepository, bool, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator,
			ISlotDefinitionsFactory slotDefinitionsFactory,
			ISlotParameterFactory slotParameterFactory)
			: base(
				modelCreator,
				createSubDeviceModelBySystemType,
				channelService,
				additionalDeviceCreateOperations,
				restrictions,
				nameValidator,
				localizationService,
				repositoryFactory,
				additionalPairDeviceOperations,
				connectionPool,
				deviceErrorLocalizer,
				deviceSupportService,
				systemSettingsRetriever,
				genericParameterModelFactory,
				createRepositoryWithNewItemsDecorator,
				slotDefinitionsFactory,
				slotParameterFactory)
		{
			// Only the unpair and after-pair hooks are kept here; every other dependency goes to
			// the base constructor.
			this.additionalUnpairDeviceOperations = additionalUnpairDeviceOperations;
			this.afterDevicePairOperations = afterDevicePairOperations;
			this.afterDeviceUnpairOperations = afterDeviceUnpairOperations;
		}

		public async Task<IDeviceOperationResult> Pair(
			IPhysicalDeviceModel deviceModel,
			IDiscoveredDeviceModel discoveredDeviceModel)
		{
			// This method also updates the already exiting device in projet according to the new ones.
			// This is necessary e.g when we replace a device, which has additional sub modules (e.g NEXTDZHZ)
			using (var repository = this.CreateRepository<IRepositoryWithNewItems>(null))
			{
				// Only the first sub device is used; when there is none, null is passed on to
				// PairDevices.
				var subDeviceModel = repository
					.GetChildCollection<ISubDeviceModel>(deviceModel, Universal.Types.QualifiedName.SubDevices)
					.FirstOrDefault();
				var project = repository.GetParent<IProjectModel>(deviceModel);

				// On an error result this method returns before SaveChanges, so it persists
				// nothing on that path.
				var result = await this.PairDevices(repository, deviceModel, subDeviceModel, discoveredDeviceModel, project).ConfigureAwait(false);
				if (result.Error)
				{
					Log.InfoFormat(
						"Unable to pair discovered device {0} with device. Error: {1}",
						deviceModel.EntityName,
						result);

					return result;
				}

                // Saving first means the after-pair operations below only ever start for a pairing
                // that has been persisted.
                repository.SaveChanges();

				// Run after pair Device operations
				await System.Threading.Tasks.Task.WhenAll(this.afterDevicePairOperations.Select(async operation =>
				{
					// The operations run concurrently; an exception from any of them propagates
					// out of Pair after the save has already happened.
					await operation.TryExecute(deviceModel).ConfigureAwait(false);
				})).ConfigureAwait(false);

				Log.InfoFormat("Device paired [Firmware:{0}, deviceId:{1}, Mac:{2}]", deviceModel.FirmwareVersion,
					deviceModel.Id?.Id, discoveredDeviceModel.MacAddress);
				// Success is a result built without a response or error.
				return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>();
			}
		}

		public async Task<IDeviceOperationResult> UnpairAsync(IPhysicalDeviceModel deviceModel, bool ignoreError = false)
		{
			// The device is told first, so a failed command leaves the project data untouched.
			var unpaired = await this.SendUnpairCommand(deviceModel, ignoreError).ConfigureAwait(false);

			// abort if error appear
			if (unpaired.Error) return unpaired;

			// Once the device has accepted the unpair, failures in the project update or the hooks
			// are swallowed and the caller still gets success.
			try
			{
				using (var repository = this.CreateRepository<IRepositoryWithNewItems>(null))
				{
					this.UnpairDeviceInProject(deviceModel, repository);

					// Run after unpair Device operations
					await System.Threading.Tasks.Task.WhenAll(this.afterDeviceUnpairOperations.Select(async operation =>
					{
						await operation.TryExecute(deviceModel).ConfigureAwait(false);
					})).ConfigureAwait(false);

					Log.InfoFormat("Device removed from project [name:{0}, deviceId:{1}]", deviceModel.EntityName, deviceModel.Id?.Id);
				}
			}
			catch (Exception)
			{
				// Unpairing shouldn't fail, but still we shouldn't crash.
			}

			// Reached on success and also after a swallowed exception.
			return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>();
		}

		public void UnpairDeviceInProject(IPhysicalDeviceModel deviceModel, IRepository repository)
		{
			// Additional Unpair Device operations
			var subDeviceModel = repository.GetChildCollection<ISubDeviceModel>(deviceModel, Universal.Types.QualifiedName.SubDevices)?.FirstOrDefault();
			// Null either when the child collection is null or when it has no items; in both cases
			// only the additional operations are skipped.
			if (subDeviceModel == null)
			{
				Log.Debug($"Unable to perform additional unpair operations on the sub device from {deviceModel.DeviceId} because it was already removed from repository.");
			}
			else
			{
				// The additional operations work through a decorator over the caller's repository
				// rather than a separate one.
				IRepository repositoryWithNewItemsDecorator = this.CreateRepository<IRepositoryWithNewItems>(repository);
				foreach (var operation in this.additionalUnpairDeviceOperations)
				{
					operation.Execute(repositoryWithNewItemsDecorator, subDeviceModel);
				}
			}

			// Clearing both sync timestamps and the device identity fields is what marks the model
			// as unpaired in the project.
			deviceModel.LastDataSync = null;
			deviceModel.LastDownload = null;
			deviceModel.DeviceId = string.Empty;
			deviceModel.MacAddress = string.Empty;
			repository.Update(deviceModel);

            // Saves the caller's repository; from UnpairAsync that is the repository it created.
            repository.SaveChanges();
        }

		public async Task<DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>> SendUnpairCommand(IPhysicalDeviceModel deviceModel, bool ignoreError = false)
		{
			Log.InfoFormat("Unpairing device [deviceId:{0}, Mac:{1}]", deviceModel.Id?.Id, deviceModel.MacAddress);

			// The pooled connection is looked up by DeviceId, not by MAC address.
			var connection = this.ConnectionPool.GetConnection(deviceModel.DeviceId);
			// With ignoreError, an unconnected device counts as unpaired and no command is sent; a
			// connected device still reports command failures.
			if (ignoreError && !connection.IsConnected) return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>();

			var result = await connection.UnpairAsync().ConfigureAwait(false);
			if (result.Success)
			{
				return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>();
			}

			// The error code may be null when the response carries no result; it is localized
			// against the device's PackageId.
			var error = await this.GdsErrorLocalizer
				.GetLocalizedError(result.Result?.Error, deviceModel.PackageId)
				.ConfigureAwait(false);

			// The failure result carries the raw response, the device and the localized error.
			return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>(result, deviceModel, error);
		}
	}
}
