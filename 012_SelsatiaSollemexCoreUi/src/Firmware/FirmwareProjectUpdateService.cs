/*
 * Updates a project's devices and library templates to new firmware packages, reporting progress
 * on each requested item. UpdatePackages first looks each package up locally, then downloads the
 * rest in parallel, and stops with a download-error result if any download failed. Otherwise it
 * applies each package to the project's physical devices of the same main type, or as a default
 * template when none exist, and returns either an update-error result or a success summary. The
 * run shares the updatePackages, downloadExceptions and updateExceptions dictionaries and the
 * updateIsRunning flag, all of which are reset when the call ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
	using Exception = System.Exception;
	public class FirmwareProjectUpdateService : IFirmwareProjectUpdateService
	{
		private const string DeviceHardwareLink = "main/RemoteAccess/RemoteAccess_SmartConnect.htm#HardwareIndex";
		/// <summary>
		/// Placeholders in the resource message templates; CreateResultDetail replaces them with
		/// the package name and its three-segment firmware version.
		/// </summary>
		private const string UpdatedDeviceType = "{type}";
		private const string UpdatedDeviceVersion = "{version}";
		/// <summary>
		/// Per-item progress milestones: 0 at start, 10 once the local lookup is done, 60 for
		/// locally found packages, and 100 once UpdateDevices has processed the item.
		/// </summary>
		private const int ProgressStartValue = 0;
		private const int ProgressAfterLocalCheckingAvailability = 10;
		private const int ProgressAfterDownloadFinished = 60;
		private const int ProgressFinishValue = 100;
		/// <summary>
		/// Counts used only for the success message, e.g. "2 device(s) and 1 library template(s)
		/// updated.".
		/// </summary>
		private class UpdateResult
		{
			public int Devices { get; set; }
			public int Templates { get; set; }
		}

		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FirmwareProjectUpdateService));
		private readonly ILocatableDevicePackageCollection locatableDevicePackageCollection;
		private readonly IDownloadPackageService downloadPackageService;
		private readonly Func<IProgress> createProgress;
		private readonly IDevicesCollectionProvider devicesCollectionProvider;
		private readonly IDeviceUpdateOperation deviceUpdateOperation;
		private readonly IDeviceAddOrUpdateDefaultPackageOperation addOrUpdateDefaultPackageOperation;
		private readonly IRepositoryFactory repositoryFactory;
		private readonly IPackageDisplayInformationService packageDisplayInformationService;
		private readonly Func<IRepository, bool, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator;
		private readonly Func<string, IDeviceType> createDeviceType;
		/// <summary>
		/// Set at the start of UpdatePackages and cleared in TerminateUpdateOperation, so a second
		/// call during a run is refused rather than queued.
		/// </summary>
		private bool updateIsRunning;
		/// <summary>
		/// Resolved package model per requested package, filled by the local lookup and by the
		/// download tasks; downloads run concurrently, so a concurrent dictionary is used.
		/// </summary>
		private readonly IDictionary<IPackageInformation, IPackageDeviceModel> updatePackages = new ConcurrentDictionary<IPackageInformation, IPackageDeviceModel>();
		private readonly IDictionary<IPackageInformation, Exception> downloadExceptions = new ConcurrentDictionary<IPackageInformation, Exception>();
		/// <summary>
		/// Filled only by UpdateDevices, which runs sequentially, so a list of failures per package
		/// can build up across several devices.
		/// </summary>
		private readonly IDictionary<IPackageInformation, IList<Exception>> updateExceptions = new Dictionary<IPackageInformation, IList<Exception>>();

		public FirmwareProjectUpdateService(
			ILocatableDevicePackageCollection locatableDevicePackageCollection,
			IDownloadPackageService downloadPackageService,
			Func<IProgress> createProgress,
			IDevicesCollectionProvider devicesCollectionProvider,
			IDeviceUpdateOperation deviceUpdateOperation,
			IDeviceAddOrUpdateDefaultPackageOperation addOrUpdateDefaultPackageOperation,
			IRepositoryFactory repositoryFactory, 
			IPackageDisplayInformationService packageDisplayInformationService,
			Func<string, IDeviceType> createDeviceType, 
			Func<IRepository, bool, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator)
		{
			this.locatableDevicePackageCollection = locatableDevicePackageCollection;
			this.downloadPackageService = downloadPackageService;
			this.createProgress = createProgress;
			this.devicesCollectionProvider = devicesCollectionProvider;
			this.deviceUpdateOperation = deviceUpdateOperation;
			this.addOrUpdateDefaultPackageOperation = addOrUpdateDefaultPackageOperation;
			this.repositoryFactory = repositoryFactory;
			this.packageDisplayInformationService = packageDisplayInformationService;
			this.createDeviceType = createDeviceType;
			this.createRepositoryWithNewItemsDecorator = createRepositoryWithNewItemsDecorator;
		}

		/// <summary>
		/// Overload that cannot be cancelled.
		/// </summary>
		public async Task<IFirmwareProjectUpdateResult> UpdatePackages(IEnumerable<IFirmwareProjectUpdateItem> updates)
		{
			return await UpdatePackages(updates, CancellationToken.None).ConfigureAwait(false);
		}

		public async Task<IFirmwareProjectUpdateResult> UpdatePackages(IEnumerable<IFirmwareProjectUpdateItem> updates, CancellationToken cancellationToken)
		{
			if (updateIsRunning)
			{
				return await Task.FromResult(new FirmwareProjectUpdateResult { Success = false, Message = "There is currently an update running." });
			}
			updateIsRunning = true;
			// Starts empty so the finally block can still run TerminateUpdateOperation if
			// enumerating updates throws.
			var updateItems = new IFirmwareProjectUpdateItem[0];
			try
			{
				updateItems = updates.ToArray();
				InitializeUpdateProgress(updateItems);
				await CollectLocalPackages(updateItems.ToArray()).ConfigureAwait(false);
				// Every item moves to 10 first, then only the items found locally jump straight to
				// 60, as they need no download.
				updateItems.ForEach(update => update.Progress.Value = ProgressAfterLocalCheckingAvailability);
				updateItems
					.Where(update => updatePackages.ContainsKey(update.Package))
					.ToArray()
					.ForEach(package => package.Progress.Value = ProgressAfterDownloadFinished);
				var notLocallyAvailableItems = updateItems.Where(update => !updatePackages.ContainsKey(update.Package)).ToArray();
				// Blocks until every download task has finished; failures are collected in
				// downloadExceptions instead of being thrown here.
				DownloadOnlinePackages(notLocallyAvailableItems, cancellationToken);
				// Any single failed download aborts the whole run before a device is touched.
				if (TryCreateDownloadErrorResult(out var errorResult))
				{
					return errorResult;
				}
				var devices = devicesCollectionProvider.GetAllPhysicalDevices().ToArray();

				// Per-device failures are collected rather than thrown, so the remaining devices
				// are still processed; UpdateDevices has already saved the successful changes
				// before this check.
				var result = UpdateDevices(updateItems, devices);
				if (TryCreateUpdateErrorResult(out errorResult))
				{
					return errorResult;
				}
				var detailedResult = updateItems.ToDictionary(item => item.Package, item => CreateResultDetail(item.Package, Resources.Resources.FirmwareProjectUpdateSuccessEntry));
				return new FirmwareProjectUpdateResult
				{
					Success = true,
					Message = $"{result.Devices} device(s) and {result.Templates} library template(s) updated.",
					DeviceDetails = detailedResult
				};
			}
			finally
			{
				// Clears the shared dictionaries and the running flag so the next call starts with
				// empty state, whatever path returned.
				TerminateUpdateOperation(updateItems);
			}
		}

		private void InitializeUpdateProgress(IFirmwareProjectUpdateItem[] updateItems)
		{
			updateItems.ForEach(updateItem => updateItem.Progress.IsRunning = true);
			updateItems.ForEach(updateItem => updateItem.Progress.Value = ProgressStartValue);
		}

		private void TerminateUpdateOperation(IFirmwareProjectUpdateItem[] updateItems)
		{
			updateItems.ForEach(updateItem => updateItem.Progress.IsRunning = false);
			updateIsRunning = false;
			updatePackages.Clear();
			downloadExceptions.Clear();
			updateExceptions.Clear();
		}

		private bool TryCreateUpdateErrorResult(out IFirmwareProjectUpdateResult result)
		{
			if (updateExceptions.Any())
			{
				// Each failed package gets a detail built from the failed-update resource entry.
				var failedResultDetail = updateExceptions.ToDictionary(updExEntry => updExEntry.Key, updExEntry => CreateResultDetail(updExEntry.Key, Resources.Resources.FirmwareProjectUpdateFailedUpdateEntry));
				var messageBuilder = new StringBuilder("The update of the following device(s) failed: ");
				failedResultDetail.Keys.ForEach(package =>
				{
					messageBuilder.Append(package.Name).Append(", ");
					Log.Debug($"The following exceptions where catched for the package {package.PackageId}:");
					foreach (Exception exception in updateExceptions[package])
					{
						Log.Debug(exception.Message);
					}
                });
				result = new FirmwareProjectUpdateResult
				{
					Success = false,
					Message = messageBuilder.Remove(messageBuilder.Length - 2, 2).ToString(),
					DeviceDetails = failedResultDetail
				};
				return true;
			}
			result = null;
			return false;
		}

		/// <summary>
		/// Matches each update to a resolved package by the type part of the package id, then to
		/// the physical devices whose main type equals the package's; one repository collects all
		/// changes and saves them once at the end.
		/// </summary>
		private UpdateResult UpdateDevices(IFirmwareProjectUpdateItem[] updates, IPhysicalDeviceModel[] devices)
		{
			var result = new UpdateResult { Devices = 0, Templates = 0 };
			using (var repository = createRepositoryWithNewItemsDecorator(repositoryFactory.CreateRepository(), false))
			{
                foreach (var update in updates)
				{
					// Compares the type parts only, so the resolved entry is found even if its id
					// differs in other parts; SingleOrDefault throws if two entries share a type.
					var updatePackage = updatePackages
						.SingleOrDefault(packageEntry => DevicePackageIdBuilder.GetType(packageEntry.Key.PackageId).Equals(DevicePackageIdBuilder.GetType(update.Package.PackageId)))
						.Value;
					if (updatePackage != null)
					{
						var correspondingDevicesAtProject = devices.Where(device => createDeviceType?.Invoke(DevicePackageIdBuilder.GetType(update.Package.PackageId)).MainType 
						                                                           == createDeviceType?.Invoke(DevicePackageIdBuilder.GetType(device.PackageId)).MainType).ToArray();
						// With matching devices the package updates them; with none it is added or
						// updated as a default library template instead.
						if (correspondingDevicesAtProject.Any())
						{
							foreach (var device in correspondingDevicesAtProject)
							{
								try
								{
									// Devices the operation cannot update are skipped silently and
									// are not counted.
									if (deviceUpdateOperation.CanUpdate(device, updatePackage))
									{
										deviceUpdateOperation.Update(device, updatePackage, repository);
										result.Devices++;
									}
								}
								catch (Exception exception)
								{
									// A package may fail on several devices, so the list is
									// created on the first failure and appended to afterwards.
									if (!updateExceptions.ContainsKey(update.Package))
									{
										updateExceptions.Add(update.Package, new List<Exception>());
									}
									updateExceptions[update.Package].Add(exception);
								}
							}
						}
						else if (addOrUpdateDefaultPackageOperation.CanExecute(updatePackage))
						{
							addOrUpdateDefaultPackageOperation.Execute(updatePackage, repository);
							result.Templates++;
						}
						else
						{
							updateExceptions.Add(update.Package, new[]{new Exception("Unable package to update " + updatePackage.PackageId + ". Seems that the project already contains a package of this type which is not updatable due to a project inconsistence.")});
						}
					}
					else
					{
						// Reached when neither the local lookup nor the download produced a
						// package, e.g. a download that returned null without throwing.
						updateExceptions.Add(update.Package, new[] { new Exception("Unable package to update " + update.Package.PackageId + ". Seems that the package was neither online nor offline available.") });
					}
					// Set for every item whatever the outcome, so progress always ends at 100.
					update.Progress.Value = ProgressFinishValue;
				}
				// Saves all device and template changes of the run in one call, including those
				// made before a later failure.
				repository.SaveChanges(false);
			}
			return result;
		}

		private bool TryCreateDownloadErrorResult(out IFirmwareProjectUpdateResult result)
		{
			if (downloadExceptions.Any())
			{
				// Same shape as TryCreateUpdateErrorResult, but with one exception per package,
				// logged at debug level.
				var failedResultDetail = downloadExceptions.ToDictionary(dwnExEntry => dwnExEntry.Key, dwnExEntry => CreateResultDetail(dwnExEntry.Key, Resources.Resources.FirmwareProjectUpdateFailedDownloadEntry));
				var messageBuilder = new StringBuilder("The download of the following package(s) failed: ");
				failedResultDetail.Keys.ForEach(package =>
				{
					messageBuilder.Append(package.Name).Append(", ");
					Log.Debug($"The following exception was catched while downloading the package {package.PackageId}:\n{downloadExceptions[package].Message}");
				});
				result = new FirmwareProjectUpdateResult
				{
					Success = false,
					Message = messageBuilder.Remove(messageBuilder.Length - 2, 2).ToString(),
					DeviceDetails = failedResultDetail
				};
				return true;
			}
			result = null;
			return false;
		}

		private async Task CollectLocalPackages(params IFirmwareProjectUpdateItem[] projectFirmwares)
		{
			// The collection must be initialized before it is indexed; a null result from the
			// indexer means no local package exists.
			await locatableDevicePackageCollection.InitializeAsync().ConfigureAwait(false);
			foreach (var projectFirmware in projectFirmwares)
			{
				var foundLocalPackage = locatableDevicePackageCollection[projectFirmware.Package.PackageId];
				if (foundLocalPackage != null)
				{
					updatePackages.Add(projectFirmware.Package, foundLocalPackage);
				}
			}
		}

		private void DownloadOnlinePackages(IEnumerable<IFirmwareProjectUpdateItem> updates, CancellationToken cancellationToken)
		{
			// Starts all downloads at once and waits on the calling thread; each task catches its
			// own exceptions, so the wait itself does not fail on a download error.
			Task.WaitAll(updates.Select(async update => await DownloadPackage(update.Package, cancellationToken, update.Progress).ConfigureAwait(false)).ToArray());
		}

		/// <summary>
		/// Forwards download progress to the item: each value the download progress reports is
		/// added to the item's progress, which starts at 10, and the handler is detached in
		/// finally.
		/// </summary>
		private async Task DownloadPackage(IPackageInformation packageInformation, CancellationToken cancellationToken, IProgress progress)
		{
			var downloadProgress = createProgress();
			Action<int> increaseDownloadStep = increased => progress.Value += increased;
			downloadProgress.OnValueChanged += increaseDownloadStep;
			try
			{
				var onlinePackage = await downloadPackageService.GetPackage(packageInformation, cancellationToken, downloadProgress).ConfigureAwait(false);
				if (onlinePackage != null)
				{
					updatePackages.Add(packageInformation, onlinePackage);
				}
			}
			catch (Exception exception)
			{
				downloadExceptions.Add(packageInformation, exception);
			}
			finally
			{
				downloadProgress.OnValueChanged -= increaseDownloadStep;
			}
		}

		/// <summary>
		/// Builds the detail text by filling the placeholders, e.g. a template with {type} and
		/// {version} becomes the package name and its version, and adds the display suffix and the
		/// hardware help link.
		/// </summary>
		private IFirmwareUpdateResultDetail CreateResultDetail(IPackageInformation package, string message)
		{
			var displayInformation = packageDisplayInformationService.GetDisplayInformation(package.PackageId);
			return new FirmwareUpdateResultDetail(message.Replace(UpdatedDeviceType, package.Name).Replace(UpdatedDeviceVersion, package.FirmwareVersion.ToThreeSegmentsVersionString()),
				displayInformation.Suffix, DeviceHardwareLink);
		}
	}
}
