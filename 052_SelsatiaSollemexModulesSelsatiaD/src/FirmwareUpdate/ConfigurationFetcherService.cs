/*
 * Keeps a map of configuration datapoint observers in step with the discovered device collection,
 * and turns a device's stored configuration into a new project. The constructor subscribes to
 * collection changes and starts a first pass over the devices already listed; awaiting the service
 * waits for that pass. Each pass takes a pooled connection per device, skips Uids already mapped
 * and devices whose package lacks the ReadForeignBusConfiguration feature, then creates an
 * observer, watches its LatestStatus and stores it. Status changes and CreateNewProject share one
 * flag that lets a single finish message through. Bus scans are started and stopped by writing one
 * datapoint on the pooled connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Formatting = Newtonsoft.Json.Formatting;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
	/// <summary>
	/// Keeps one configuration datapoint observer per discovered device Uid, only for devices whose
	/// package offers the current-config feature. The map is locked: the passes that fill it go on
	/// on worker threads after their awaits, while changes of the device list keep coming.
	/// </summary>
	public class ConfigurationFetcherService : IConfigurationFetcherService, IWeakEventListenerHost, IAsyncConstructor
	{
		readonly IProjectCreationService projectCreationService;

		/// <summary>
		/// Called once for each device that passes the checks in AddNewObserver, with that device
		/// and its pooled connection.
		/// </summary>
		readonly Func<IDiscoveredDeviceModel, IStatefulDeviceConnection, IConfigurationDatapointObserver> configurationObserverCreator;

		readonly IDiscoveredDeviceCollection discoveredDeviceCollection;

		readonly IStatefulConnectionPool connectionPool;

		readonly IFoundDevicePackageCollection foundDevicePackageCollection;

		readonly IAsyncResultNotifier asyncResultNotifier;

		readonly IObvobexConfigurationValidator obvobexConfigurationValidator;

		/// <summary>
		/// Keyed by device Uid. Every write to it happens under a lock on the dictionary itself.
		/// </summary>
		readonly IDictionary<string, IConfigurationDatapointObserver> configurationObserverList = new Dictionary<string, IConfigurationDatapointObserver>();

		readonly static log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ConfigurationFetcherService));

		readonly IFeatureService featureService;

		/// <summary>
		/// Task of the first pass over the devices present at construction. GetAwaiter exposes it,
		/// so callers can await the service instance.
		/// </summary>
		readonly Task initialize;

		/// <summary>
		/// Names of the parameter set and keys that GetConfigurationDate reads from the channel
		/// reply.
		/// </summary>
		struct XmlNode
		{
			public static string ParameterSetName = "AdditionalInformation";

			public static string FileParameterName = "RequestedConfigurationFileName";

			public static string TimeParameterName = "Timestamp";
		}

		/// <summary>
		/// Property names that UpdateDevicePackageId looks up in the configuration JSON.
		/// </summary>
		struct JsonProperty
		{
			public static string Devices = "Devices";

			public static string PackageId = "PackageId";
		}

		public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

		public ConfigurationFetcherService(IProjectCreationService projectCreationService, Func<IDiscoveredDeviceModel, IStatefulDeviceConnection, IConfigurationDatapointObserver> configurationObserverCreator, IDiscoveredDeviceCollection discoveredDeviceCollection, IStatefulConnectionPool connectionPool, IFeatureService featureService, IFoundDevicePackageCollection foundDevicePackageCollection, IAsyncResultNotifier asyncResultNotifier, IObvobexConfigurationValidator obvobexConfigurationValidator)
		{
			this.projectCreationService = projectCreationService;
			this.configurationObserverCreator = configurationObserverCreator;
			this.discoveredDeviceCollection = discoveredDeviceCollection;
			this.connectionPool = connectionPool;
			this.featureService = featureService;
			this.foundDevicePackageCollection = foundDevicePackageCollection;
			this.asyncResultNotifier = asyncResultNotifier;
			this.obvobexConfigurationValidator = obvobexConfigurationValidator;
			// The subscription is made before the first pass starts. A device added meanwhile can
			// reach AddNewObserver twice, and the Uid checks there keep a single map entry for it.
			new CollectionObserverFactory().Observe(this.discoveredDeviceCollection).OnChangeDo(UpdateObserverList).Register(this);
			// Not awaited here: construction returns at once, and awaiting the instance waits for
			// this pass.
			initialize = AddNewObserver(discoveredDeviceCollection.ToArray<IDiscoveredDeviceModel>());
		}

		public TaskAwaiter GetAwaiter()
		{
			return initialize.GetAwaiter();
		}

		/// <summary>
		/// Lets one finish notification through per request. CreateNewProject and an Idle (reset) status
		/// arm it, and RaiseMessageNotifier clears it after the first message.
		/// </summary>
		bool raiseFinishEvent;

		/// <summary>
		/// Datapoint that StartOrStopBusScan writes "1" to for start and "0" to for stop.
		/// </summary>
		const int StartStopFetchingConfigurationDatapointId = 1014;

		const string StartFetchingConfigurationDatapointValue = "1";

		const string StopFetchingConfigurationDatapointValue = "0";

		/// <summary>
		/// Result codes: 0 project created, -1 configuration empty, -2 canceled by user, -3 failed
		/// without user cancel, -4 JSON or expected exception, -5 conversion gave no result, -6
		/// package rejected by the validator.
		/// </summary>
		public async Task<IConfigurationToProjectResult> CreateNewProject(IDeviceInfo deviceInfo, IStatefulDeviceConnection connection, CancellationToken cancellationToken, string fileName = null)
		{
			try
			{
				// Arms the flag, so the next Aborted or Success status from any observer raises
				// one message.
				raiseFinishEvent = true;
				IConnectionCommandResult<IProjectConfigurationResult> projectConfiguration = await connection.GetConfigurationProject(cancellationToken, fileName).ConfigureAwait(false);
				if (projectConfiguration.Success)
				{
					string jsonConfiguration = projectConfiguration.Result?.ProjectConfiguration;
					if (!string.IsNullOrEmpty(jsonConfiguration))
					{
						// The package is checked before the JSON is touched, so a rejected package
						// gives -6 even when the JSON is malformed.
						IPackageDeviceModel package = foundDevicePackageCollection[deviceInfo.PackageId];
						if (!obvobexConfigurationValidator.Validate(package))
						{
							return new ConfigurationToProjectResult
							{
								Code = -6,
								Message = Resources.Resources.ConfigurationImportFailedOnDeviceCheck
							};
						}
						// JToken.Parse throws JsonReaderException on malformed JSON, which the
						// catch below turns into code -4.
						string jsonConfigurationWithDevicePackageId = UpdateDevicePackageId(deviceInfo, jsonConfiguration);
						if (!string.IsNullOrEmpty(jsonConfigurationWithDevicePackageId))
						{
							IProjectCreationResult projectCreationResult = projectCreationService.CreateProjectFromJson(jsonConfigurationWithDevicePackageId);
							if (projectCreationResult != null)
							{
								return new ConfigurationToProjectResult
								{
									Code = 0,
									Message = string.Format(Resources.Resources.ConfigurationImportSuccessfull, projectCreationResult.CreatedProject?.EntityName, deviceInfo.EntityName),
									Content = projectCreationResult.CreatedProject,
									ResultDetails = projectCreationResult.ResultDetails
								};
							}
							return new ConfigurationToProjectResult
							{
								Code = -5,
								Message = string.Format(Resources.Resources.ConfigurationImportConversionFailed, deviceInfo.EntityName)
							};
						}
					}
					// Reached when the device returned no configuration or when patching gave an
					// empty string.
					return new ConfigurationToProjectResult
					{
						Code = -1,
						Message = string.Format(Resources.Resources.ConfigurationImportFailedNotFound, deviceInfo.EntityName)
					};
				}
				// Any failure that is not a user cancel is reported as canceled by the device.
				if (!projectConfiguration.IsUserCanceled)
				{
					return new ConfigurationToProjectResult
					{
						Code = -3,
						Message = string.Format(Resources.Resources.ConfigurationImportFailedCanceledByDevice, deviceInfo.EntityName)
					};
				}
				return new ConfigurationToProjectResult
				{
					Code = -2,
					Message = string.Format(Resources.Resources.ConfigurationImportFailedCanceledByUser, deviceInfo.EntityName)
				};
			}
			catch (JsonReaderException ex)
			{
				// Only JsonReaderException and ExpectedException become code -4; any other
				// exception leaves the method.
				ConfigurationToProjectResult result = new ConfigurationToProjectResult
				{
					Code = -4,
					Message = string.Format(Resources.Resources.ConfigurationImportFailedByException, deviceInfo.EntityName, ex.Message)
				};
				return result;
			}
			catch (ExpectedException ex2)
			{
				ConfigurationToProjectResult result = new ConfigurationToProjectResult
				{
					Code = -4,
					Message = string.Format(Resources.Resources.ConfigurationImportFailedByException, deviceInfo.EntityName, ex2.Message)
				};
				return result;
			}
		}

		/// <summary>
		/// The configuration is reported as found only when the command succeeds and the Timestamp
		/// value parses with the invariant culture. FileName is filled only in that case.
		/// </summary>
		public async Task<IConfigurationDateResult> GetConfigurationDate(IStatefulDeviceConnection connection)
		{
			IConnectionCommandResult<IGdsResponseForGetConfigurationFromChannel> result = await connection.GetConfigurationFromChannel(1001, false);
			// A missing set or key yields an empty string, which TryParse rejects, so the result
			// falls through to not found.
			if (result.Success && DateTime.TryParse(GetValueFromParameterSet(result.Result.Parameters, XmlNode.ParameterSetName, XmlNode.TimeParameterName), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime timeValue))
			{
				return new ConfigurationDateResult
				{
					ConfigurationFound = true,
					FileName = GetValueFromParameterSet(result.Result.Parameters, XmlNode.ParameterSetName, XmlNode.FileParameterName),
					TimeStamp = timeValue
				};
			}
			return new ConfigurationDateResult
			{
				ConfigurationFound = false,
				FileName = string.Empty,
				TimeStamp = default(DateTime)
			};
		}

        public async Task StartBusScan(string deviceId)
		{
			await StartOrStopBusScan(deviceId);
		}

		public async Task StopBusScan(string deviceId)
		{
			await StartOrStopBusScan(deviceId, stop: true);
		}

		/// <summary>
		/// Accepts a discovered model directly; a physical model is looked up by its DeviceId in
		/// the discovered collection, so it has to be online.
		/// </summary>
		public async Task<IConfigurationDatapointObserver> GetConfigurationStatus(IDeviceInfo deviceInfo)
		{
			IDiscoveredDeviceModel discoveredDevice = (deviceInfo as IDiscoveredDeviceModel) ?? discoveredDeviceCollection[(deviceInfo as IPhysicalDeviceModel)?.DeviceId];
			if (discoveredDevice == null)
			{
				throw new ArgumentException("deviceInfo has to be of type IDiscoveredDeviceModel or of type IPhysicalDeviceModel and has to be online!");
			}
			// Runs a pass for just this device if it is not mapped yet. The result can still be
			// null when its package is missing or lacks the feature.
			if (!configurationObserverList.ContainsKey(discoveredDevice.Uid))
			{
				await AddNewObserver(new IDiscoveredDeviceModel[] { discoveredDevice });
			}
			return GetConfigurationStatus(discoveredDevice.Uid);
		}

		/// <summary>
		/// Returns null for a Uid that has no observer.
		/// </summary>
		IConfigurationDatapointObserver GetConfigurationStatus(string deviceId)
		{
			if (!configurationObserverList.ContainsKey(deviceId))
			{
				return null;
			}
			return configurationObserverList[deviceId];
		}

		/// <summary>
		/// Two-level lookup that returns an empty string when the dictionary is null or the set or
		/// key is missing.
		/// </summary>
		string GetValueFromParameterSet(IDictionary<string, IDictionary<string, string>> parameters, string set, string key)
		{
			if (parameters == null || !parameters.ContainsKey(set) || !parameters[set].ContainsKey(key))
			{
				return string.Empty;
			}
			return parameters[set][key];
		}

		/// <summary>
		/// Fills in the first Devices entry whose PackageId is missing or whitespace with the
		/// device's PackageId. Example: Devices [{PackageId:"A"},{PackageId:""}] has its second
		/// entry set. If no entry matches, it logs a warning and returns the JSON unchanged, but
		/// indented.
		/// </summary>
		string UpdateDevicePackageId(IDeviceInfo deviceInfo, string jsonConfiguration)
		{
			JToken json = JToken.Parse(jsonConfiguration);
			// If Devices is absent, the null-conditional chain yields null and no entry is
			// patched.
			JToken jToken = json?.Root?[JsonProperty.Devices]?.FirstOrDefault((JToken device) => string.IsNullOrWhiteSpace(device?[JsonProperty.PackageId]?.Value<string>()));
			if (jToken != null)
			{
				jToken[JsonProperty.PackageId] = deviceInfo.PackageId;
			}
			else
			{
				Log.Warn("No device found in JSON:\n\n" + jsonConfiguration);
			}
			return json?.ToString(Formatting.Indented);
		}

		/// <summary>
		/// Event handler for the discovered collection. Each change is dispatched to the add or
		/// remove passes by its Action.
		/// </summary>
		async void UpdateObserverList(NotifyCollectionChangedEventArgs eventArgs)
		{
			switch (eventArgs.Action)
			{
			case NotifyCollectionChangedAction.Add:
				await AddNewObserver(eventArgs.NewItems?.OfType<IDiscoveredDeviceModel>().ToArray());
				break;
			case NotifyCollectionChangedAction.Remove:
				RemoveOldObserver(eventArgs.OldItems?.OfType<IDiscoveredDeviceModel>().ToArray());
				break;
			case NotifyCollectionChangedAction.Move:
			case NotifyCollectionChangedAction.Replace:
				// The old items' observers go first, so a device that stays (a Move, or a Replace
				// under the same Uid) gets a new observer instead of losing it.
				RemoveOldObserver(eventArgs.OldItems?.OfType<IDiscoveredDeviceModel>().ToArray());
				await AddNewObserver(eventArgs.NewItems?.OfType<IDiscoveredDeviceModel>().ToArray());
				break;
			case NotifyCollectionChangedAction.Reset:
				// A Reset (the list cleared) names no items: every observer goes, and the devices
				// still listed get new ones.
				lock (configurationObserverList)
				{
					configurationObserverList.Clear();
				}
				await AddNewObserver(discoveredDeviceCollection.ToArray<IDiscoveredDeviceModel>());
				break;
			}
		}

		/// <summary>
		/// Connections are taken from the pool for all devices first. Then the code checks the Uid
		/// under the lock, awaits the feature check outside it, and adds the entry under the lock
		/// again.
		/// </summary>
		async Task AddNewObserver(params IDiscoveredDeviceModel[] discoveredDevices)
		{
			IDictionary<IDiscoveredDeviceModel, IStatefulDeviceConnection> connections = discoveredDevices.ToDictionary((IDiscoveredDeviceModel discoveredDevice) => discoveredDevice, (IDiscoveredDeviceModel discoveredDevice) => connectionPool.GetConnection(discoveredDevice.Uid));
			foreach (KeyValuePair<IDiscoveredDeviceModel, IStatefulDeviceConnection> connection in connections)
			{
				lock (configurationObserverList)
				{
					if (configurationObserverList.ContainsKey(connection.Key.Uid))
					{
						Log.Warn("There allready exists a observer for the device $" + connection.Key.Uid + ".");
						continue;
					}
				}
				// ConfigureAwait(false) lets the rest of the loop run on a worker thread, which is
				// why the map is touched only under the lock.
				if (!await DeviceSupportsConfiguration(connection.Key).ConfigureAwait(false))
				{
					continue;
				}
				// The observer is created outside the lock, after the feature check.
				IConfigurationDatapointObserver observer = configurationObserverCreator(connection.Key, connection.Value);
				// Another pass may run on another worker thread: the listeners and the map are
				// changed under the lock.
				lock (configurationObserverList)
				{
					// UpdateObserverStatus runs each time this observer's LatestStatus changes.
					PropertyObserverFactory.CreateStatic(observer, () => observer.LatestStatus, UpdateObserverStatus, false).Register(this);
					// Checked again because another pass may have added the same Uid during the
					// await above.
					if (!configurationObserverList.ContainsKey(connection.Key.Uid))
					{
						configurationObserverList.Add(connection.Key.Uid, observer);
					}
				}
			}
		}

		/// <summary>
		/// Aborted gives an error message and Success a success message, both through the one-shot
		/// flag. Idle re-arms the flag. Other states are ignored.
		/// </summary>
		void UpdateObserverStatus(IConfigurationDatapointObserver observer)
		{
			switch (observer.LatestStatus)
			{
			case ConfigurationRequestState.Aborted:
				RaiseMessageNotifier(string.Format(Resources.Resources.ForeignBusScanMessageAborted, observer.Device.EntityName), InfoMessageEventLevel.Error);
				break;
			case ConfigurationRequestState.Success:
				RaiseMessageNotifier(string.Format(Resources.Resources.ForeignBusScanMessageSuccess, observer.Device.EntityName), InfoMessageEventLevel.Success);
				break;
			case ConfigurationRequestState.Idle:
				raiseFinishEvent = true;
				break;
			}
		}

		/// <summary>
		/// One message gets through per arming. Example: after one CreateNewProject, two observers
		/// reporting Success show only the first message, until an Idle status arms the flag again.
		/// </summary>
		void RaiseMessageNotifier(string message, InfoMessageEventLevel level)
		{
			if (raiseFinishEvent)
			{
				asyncResultNotifier.NotifyFirmwareUpdateDialog(message, level);
				raiseFinishEvent = false;
			}
		}

		/// <summary>
		/// Prefers the installed package and otherwise asks the device for it. When neither yields
		/// a package, it warns and reports no support.
		/// </summary>
		async Task<bool> DeviceSupportsConfiguration(IDiscoveredDeviceModel discoveredDevice)
		{
			IPackageDeviceModel package = foundDevicePackageCollection[discoveredDevice.PackageId] ?? await foundDevicePackageCollection.GetDevicePackage(discoveredDevice);
			if (package == null)
			{
				Log.Warn("The firmware " + discoveredDevice.PackageId + " was not installed and could not be retrieved from device therefore the feature evaluation failed.");
				return false;
			}
			return await featureService.IsFeatureAvailable(package, FeatureEnum.ReadForeignBusConfiguration);
		}

		/// <summary>
		/// Removes entries by Uid and logs a warning for each device without one.
		/// </summary>
		void RemoveOldObserver(params IDiscoveredDeviceModel[] discoveredDevices)
		{
			lock (configurationObserverList)
			{
				foreach (IDiscoveredDeviceModel discoveredDevice in discoveredDevices)
				{
					if (configurationObserverList.ContainsKey(discoveredDevice.Uid))
					{
						configurationObserverList.Remove(discoveredDevice.Uid);
					}
					else
					{
						Log.Warn("There does not exist any observer for the device $" + discoveredDevice.Uid + ".");
					}
				}
			}
		}

		/// <summary>
		/// deviceId is used as the pool key, the same Uid that keys the observer map.
		/// </summary>
		async Task StartOrStopBusScan(string deviceId, bool stop = false)
		{
			IStatefulDeviceConnection connection = connectionPool.GetConnection(deviceId);
			// An unreadable connection skips the write silently. Only a write that fails is
			// logged.
			if (connection.IsReadable && !(await connection.SetDataPointValueAsync(StartStopFetchingConfigurationDatapointId, stop ? "0" : "1")).Success)
			{
				Log.Warn("Failed to " + (stop ? "stop" : "start") + " the process for fetching the configuration.");
			}
		}
	}
}
