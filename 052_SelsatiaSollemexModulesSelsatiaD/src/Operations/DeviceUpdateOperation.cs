/*
 * Brings a physical device already stored in the repository in line with a device package of
 * another firmware version. The public Update either opens its own repository, does the work and
 * saves it with a change log entry, or works inside a repository the caller supplies and leaves
 * saving to the caller. For each package sub-device it finds or creates the matching sub-device
 * and reconciles its parameters. It then diffs the channels and, for kept channels, their data
 * points, with the private CompareResult sorting items into new, removed and remaining. Controller
 * references to removed data points are redirected or dropped before the data points are deleted,
 * and the removed channels plus the objects still using their data points are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Channels;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
    public class DeviceUpdateOperation : DeviceOperationBase, IDeviceUpdateOperation
    {
        private readonly IChannelService channelService;
        /// <summary>
        /// Extra update steps; each runs only when its CanExecute accepts the device, the firmware
        /// version it had before the update, and the package.
        /// </summary>
        private readonly IEnumerable<IAdditionalUpdateDeviceOperation> additionalDeviceUpdateOperations;
        /// <summary>
        /// Lazy, so the invalidity service is resolved only when GetAllDeletedUsedEntities reaches
        /// a data point of a removed channel.
        /// </summary>
        private readonly Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService;
        private readonly IDataPointOperations dataPointOperations;
        private readonly IProjectDevicePackageCollectionService projectDevicePackageCollectionService;
        /// <summary>
        /// Handlers for controller references to data points; every one of them gets a replace or
        /// remove call for each removed data point.
        /// </summary>
        private readonly IList<IDataPointUsedByController> dataPointUsedByControllers;
        private readonly IParameterValueEvaluator parameterValueEvaluator;

        /// <summary>
        /// Most dependencies are passed straight to DeviceOperationBase; this class keeps only the
        /// seven its update logic uses in fields.
        /// </summary>
        public DeviceUpdateOperation(IModelCreator modelCreator,
            IIndex<SystemTypeEnum, Func<IIdObject, ISubDeviceModel>> createSubDeviceModelBySystemType,
            IRepositoryFactory repositoryFactory, IChannelService channelService,
            IEnumerable<IAdditionalCreateDeviceOperation> additionalDeviceCreateOperations,
            IEnumerable<IDeviceRestriction> restrictions, IPropertyValidator nameValidator,
            ILocalizationService localizationService,
            IEnumerable<IAdditionalUpdateDeviceOperation> deviceUpdateOperations,
            Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService,
            IEnumerable<IAdditionalPairDeviceOperation> additionalPairDeviceOperations,
            IStatefulConnectionPool connectionPool, IDataPointOperations dataPointOperations,
            IProjectDevicePackageCollectionService projectDevicePackageCollectionService,
            IDeviceErrorHelper deviceErrorLocalizer, IDeviceSupportService deviceSupportService,
            ISystemSettingsRetriever systemSettingsRetriever, IList<IDataPointUsedByController> dataPointUsedByControllers,
            IGenericParameterModelFactory genericParameterModelFactory, IParameterValueEvaluator parameterValueEvaluator,
            Func<IRepository, bool, IRepositoryWithNewItems> createRepositoryWithNewItemsDecorator, ISlotDefinitionsFactory slotDefinitionsFactory, ISlotParameterFactory slotParameterFactory)
            : base(modelCreator, createSubDeviceModelBySystemType, channelService, additionalDeviceCreateOperations,
                restrictions, nameValidator, localizationService, repositoryFactory, additionalPairDeviceOperations,
                connectionPool, deviceErrorLocalizer, deviceSupportService, systemSettingsRetriever,
                genericParameterModelFactory, createRepositoryWithNewItemsDecorator, slotDefinitionsFactory, slotParameterFactory)
        {
            this.dataPointOperations = dataPointOperations;
            this.projectDevicePackageCollectionService = projectDevicePackageCollectionService;
            this.dataPointUsedByControllers = dataPointUsedByControllers;
            this.parameterValueEvaluator = parameterValueEvaluator;
            this.channelService = channelService;
            additionalDeviceUpdateOperations = deviceUpdateOperations;
            this.resolveDataPointInvalidityService = resolveDataPointInvalidityService;
            this.parameterValueEvaluator = parameterValueEvaluator;
        }

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceUpdateOperation));

        /// <summary>
        /// Rejects unsupported packages before any repository is opened. It then runs the
        /// repository-taking overload in a new repository and saves once, with a change log entry
        /// naming the device and the new firmware as a three-segment version string. The using
        /// block disposes the repository after saving, and also when an exception is thrown.
        /// </summary>
        public IDeviceUpdateResult Update(IPhysicalDeviceModel deviceToUpdate, IPackageDeviceModel devicePackageModel)
        {
            ThrowExceptionIfNotSupported(devicePackageModel);

            using (var repository = CreateRepository<IRepositoryWithNewItems>())
            {
                var deviceUpdateResult = Update(deviceToUpdate, devicePackageModel, repository);
                repository.SaveChanges("ChangeLogDeviceUpdated",
                                       new LocalizationElement(deviceToUpdate.EntityName),
                                       new LocalizationElement(devicePackageModel.FirmwareVersion.ToThreeSegmentsVersionString()));
                return deviceUpdateResult;
            }
        }

        /// <summary>
        /// Changes are made only in the given repository and nothing is saved here, so the caller
        /// commits or discards them. Existing sub-devices whose system type no package sub-device
        /// has are not touched by the loop.
        /// </summary>
        public IDeviceUpdateResult Update(IPhysicalDeviceModel deviceToUpdate, IPackageDeviceModel devicePackageModel, IRepository repository)
        {
            // Kept before it is overwritten, because the additional update operations decide
            // through CanExecute from the old version.
            var oldDeviceFirmwareVersion = deviceToUpdate.FirmwareVersion;
            deviceToUpdate.FirmwareVersion = devicePackageModel.FirmwareVersion;
            repository.Update(deviceToUpdate);

            // Materialized once before the loop; sub-devices created inside the loop are not added
            // to this list.
            var existingDevices = repository.GetChildCollection<ISubDeviceModel>(deviceToUpdate, Universal.Types.QualifiedName.SubDevices).ToList();
            ////Updating the subdevices.
            var newCreatedChannels = new List<IChannelModel>();
            // Collects removed channels across all sub-devices; the list is handed to the
            // additional operations and returned in the result.
            var removedChannels = new List<IChannelModel>();
            foreach (var device in devicePackageModel.SubDevices)
            {
                var existingDevice = FindExistingOrCreateNewSubDevice(repository, existingDevices, device, devicePackageModel.CrossDeviceFeatures?.DeviceFeatures, deviceToUpdate);

                UpdateApplicationConstraints(existingDevice, device.Applications);
                UpdateSubDeviceParameters(existingDevice, device);
                repository.Update(existingDevice);

                // Hidden package channels are left out, so an existing channel that only a hidden
                // package channel would match lands in RemovedItems and is deleted.
                var channels = Channels.ChannelService.GetUnhiddenChannels(device.Channels).ToList();
                var existingchannels = repository.GetChildren<IChannelModel>(existingDevice, Universal.Types.QualifiedName.Channels).ToList();

                // Channels are paired by logical name: the package template is formatted with the
                // channel index, so a template "Ch{0}" with index 3 matches an existing channel
                // named "Ch3". The cast makes Index the single object argument of Format.
                var compareResult = new CompareResult<IPackageChannelModel, IChannelModel>(existingchannels, channels,
                    (o, n) => o.LogicalName.Equals(string.Format(n.LogicalNameTemplate, (object)n.Index)));

                foreach (var oldChan in compareResult.RemovedItems)
                {
                    removedChannels.Add(oldChan);
                    repository.Delete(oldChan);
                }

                // The name set holds the logical names of every channel the sub-device had before
                // this pass, including the ones just deleted; the created channels are collected
                // for the additional operations.
                channelService.CreateChannelModels(compareResult.NewItems, existingDevice, repository, new HashSet<string>(existingchannels.Select(c => c.LogicalName))).ForEach(newCreatedChannels.Add);

                foreach (var remainingChannel in compareResult.RemainingItems)
                {
                    UpdatePropertiesAccordingToDevicePackageInformation(remainingChannel, repository);
                    // A kept channel's data points are reconciled with that channel as parent, so
                    // newly created data points become its children.
                    UpdateDataPointCollection(remainingChannel.Value, remainingChannel.Key.Id,
                                              repository.GetChildCollection<IDeviceDataPointModel>(remainingChannel.Key,
                                                                                                   Universal.Types.QualifiedName.DeviceDataPoints), repository);
                }
            }

            // Type, system type and both versions are written after the loop; the firmware version
            // is written a second time here.
            deviceToUpdate.Type = devicePackageModel.Type;
            deviceToUpdate.SystemType = devicePackageModel.SystemType;
            deviceToUpdate.FirmwareVersion = devicePackageModel.FirmwareVersion;
            deviceToUpdate.HardwareVersion = devicePackageModel.HardwareVersion;

            // Every accepted additional operation receives the channels created and removed across
            // all sub-devices.
            additionalDeviceUpdateOperations.Where(operation => operation.CanExecute(deviceToUpdate, oldDeviceFirmwareVersion, devicePackageModel)).ForEach(updDevOp => updDevOp.Execute(deviceToUpdate, devicePackageModel, repository, newCreatedChannels, removedChannels));

            projectDevicePackageCollectionService.RemoveUnnecessaryProjectPackages(repository, deviceToUpdate);

            // ToList runs the lazy iterator once, here, so the result holds a fixed list of data
            // point and using object pairs.
            return new DeviceUpdateResult(removedChannels, GetAllDeletedUsedEntities(removedChannels, repository).ToList());
        }

        /// <summary>
        /// Iterator that yields one pair per data point and using object, so a data point used by
        /// three objects gives three pairs and an unused one gives none. A collection for which
        /// IsNulll holds is skipped.
        /// </summary>
        private IEnumerable<Tuple<IServiceObject, IServiceObject>> GetAllDeletedUsedEntities(List<IChannelModel> channelModels, IRepository repo)
        {
            foreach (var channelModel in channelModels)
            {
                var datapoints = repo.GetChildCollection<IDataPointModel>(channelModel, Universal.Types.QualifiedName.DeviceDataPoints);
                if (!datapoints.IsNulll())
                {
                    foreach (var datapoint in datapoints)
                    {
                        foreach (var uso in resolveDataPointInvalidityService.Value.GetUsingObjects(datapoint))
                        {
                            yield return new Tuple<IServiceObject, IServiceObject>(datapoint, uso);
                        }
                    }
                }
            }
        }

        private ISubDeviceModel FindExistingOrCreateNewSubDevice(IRepository repository,
            IEnumerable<ISubDeviceModel> existingDevices, IPackageSubDeviceModel device, Core.Contracts.Package.DeviceFeatures.IPackageDeviceFeatures deviceFeatures, IPhysicalDeviceModel deviceToUpdate)
        {
            // Matching is by system type alone; when several existing sub-devices share one system
            // type, the first one wins.
            var existingDevice = existingDevices.FirstOrDefault(m => m.SystemType == device.SystemType);
            if (existingDevice == null)
            {
                // A new sub-device is built from the package entry and the physical device's
                // features, and registered with Create before the caller updates it.
                existingDevice = CreateSubDeviceModel(device, deviceFeatures, deviceToUpdate);
                repository.Create(existingDevice);
            }

            return existingDevice;
        }

        private void UpdatePropertiesAccordingToDevicePackageInformation(KeyValuePair<IChannelModel, IPackageChannelModel> channel, IRepository repository)
        {
            // OR-assignment lets the package switch a flag on but never off: false with package
            // true becomes true, and true with package false stays true.
            channel.Key.Enabled |= channel.Value.Enabled;
            channel.Key.Visible |= channel.Value.Visible;
            repository.Update(channel.Key);
        }

        #region Update Device Parameters

        /// <summary>
        /// Obsolete parameters go first and kept ones are rebuilt next. Missing ones are added
        /// last; because rebuilt parameters keep their Id, AddNewParameters does not add them a
        /// second time.
        /// </summary>
        private void UpdateSubDeviceParameters(ISubDeviceModel subDeviceModel, IPackageSubDeviceModel subDevicePackage)
        {
            RemoveObsoleteParameters(subDeviceModel, subDevicePackage);
            UpdateModifiedParameters(subDeviceModel, subDevicePackage);
            AddNewParameters(subDeviceModel, subDevicePackage);
        }

        private void RemoveObsoleteParameters(IGenericParameterHostModel parameterHost,
            IPackageParameterHostModel packageModel)
        {
            // ToArray takes a snapshot so the host collection can change inside the loop. With an
            // empty package parameter list, All is true and every host parameter is removed.
            var removingParameters =
                parameterHost.Parameters?.Where(
                    parameter => packageModel.Parameter.All(packParam => packParam.Id != parameter.Id)).ToArray();

            if (removingParameters == null) return;
            foreach (var parameter in removingParameters)
            {
                // A failed Remove is only logged, and the loop goes on with the next parameter.
                if (!parameterHost.Parameters.Remove(parameter))
                {
                    Log.Error("Failed to remove obsolete parameter " + parameter.Id + ".");
                }
            }
        }

        private void UpdateModifiedParameters(IGenericParameterHostModel parameterHost, IPackageParameterHostModel packageModel)
        {
            // Snapshot of the host parameters whose Id the package still defines.
            var updateParameters =
                parameterHost.Parameters?.Where(
                    parameter => packageModel.Parameter.Any(packParam => packParam.Id == parameter.Id)).ToArray();

            if (updateParameters == null) return;
            foreach (var keptParameter in updateParameters)
            {
                // SingleOrDefault throws if the package defines the same Id more than once.
                var paramDefinition = packageModel.Parameter.SingleOrDefault(paramDefinition => paramDefinition.Id == keptParameter.Id);
                if (paramDefinition != null)
                {
                    var packageParameter = GenericParameterModelFactory.CreateParameterModel(packageModel, paramDefinition);
                    if (packageParameter != null)
                    {
                        // Remove and create parameter because otherwise the object would not
                        // get published into gds and in other service instances.
                        parameterHost.Parameters.Remove(keptParameter);
                        parameterHost.Parameters.Add(packageParameter);

                        // copy value from old parameter. Same type means same value
                        if (packageParameter.GetType() == keptParameter.GetType())
                        {
                            // The fresh package parameter is the target and the kept one the
                            // source, so the old value is copied into the rebuilt parameter when
                            // it passes validation.
                            TryUpdateParameterValue(packageParameter, keptParameter);
                        }
                        else
                        {
                            // Hijacking of parameters, during update usually is to be expected.
                            Log.Debug("Could not adopt 'Value' from '" + keptParameter.GetType().Name +
                                                    "' into '" + packageParameter.GetType().Name + "'.");
                        }
                    }
                    else
                    {
                        Log.Error("Could not create parameter '" + paramDefinition.GetType().Name + "'.");
                    }
                }
                else
                {
                    Log.Debug("Could not find parameter with id '" + keptParameter.Id + "'.");
                }
            }
        }

        /// <summary>
        /// Copies the public Value property from the second argument to the first through
        /// reflection on the runtime types, so it works across parameter classes with different
        /// Value types. A value the evaluator rejects is not set, and the target keeps the value it
        /// was created with; a missing property is logged as an error.
        /// </summary>
        private void TryUpdateParameterValue<TParameter>(TParameter currentParameter, TParameter newParameter)
            where TParameter : class, IGenericParameterModel
        {
            var targetValue = currentParameter.GetType().GetProperty("Value", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.SetProperty);
            if (targetValue != null)
            {
                var sourceValue = newParameter.GetType().GetProperty("Value", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty);
                if (sourceValue != null)
                {
                    var newValue = sourceValue.GetMethod.Invoke(newParameter, null);
                    // Validation runs against the target, so the new definition decides whether
                    // the old value is still acceptable.
                    if (parameterValueEvaluator.ValidateValue(currentParameter, newValue))
                    {
                        // The getter is invoked a second time here, and the value set is the
                        // result of that second call.
                        targetValue.SetMethod.Invoke(currentParameter, new[] { sourceValue.GetMethod.Invoke(newParameter, null) });
                    }
                    else
                    {
                        DeviceUpdateOperation.Log.Info($"The value '{newValue}' was not set for hte parameter '{currentParameter.Id}'.");
                    }
                }
                else
                {
                    Log.Error("Could not find getter for 'Value' in '" + newParameter.GetType().Name + "'.");
                }
            }
            else
            {
                Log.Error("Could not find setter for 'Value' in '" + currentParameter.GetType().Name + "'.");
            }
        }

        private void AddNewParameters(IGenericParameterHostModel parameterHost, IPackageParameterHostModel packageModel)
        {
            // Package parameters whose Id is not on the host after the rebuild step; a null
            // package Parameter list means there is nothing to add.
            var newPackageParameters =
                packageModel.Parameter?.Where(
                    packParam => parameterHost.Parameters.All(parameter => parameter.Id != packParam.Id)).ToArray();

            if (newPackageParameters == null) return;
            foreach (var packageParameter in newPackageParameters)
            {
                var parameterModel = GenericParameterModelFactory.CreateParameterModel(packageModel, packageParameter);
                if (parameterModel != null)
                {
                    parameterHost.Parameters.Add(parameterModel);
                }
                else
                {
                    Log.Error("Could not create parameter '" + packageModel.GetType().Name + "'.");
                }
            }
        }

        #endregion

        /// <summary>
        /// Updates the existing data point collection according to the given package channel model.
        /// </summary>
        /// <param name="catalogChannel">The given package model.</param>
        internal void UpdateDataPointCollection(IPackageChannelModel catalogChannel, IIdObject parentId,
                                                IEnumerable<IDeviceDataPointModel> existingDataPoints,
                                                IRepository repository)
        {
            // Data points are paired by package Name against the existing EntityName, but the
            // reference replacement below matches on LogicalName. A data point renamed in the
            // package that keeps its logical name therefore counts as removed plus new, and its
            // references move to the new one. Only data points that ValidDataPointsOfChannel
            // returns take part.
            var compareResult = new CompareResult<IPackageDataPointModel, IDeviceDataPointModel>(existingDataPoints, DataPointOperations.ValidDataPointsOfChannel(catalogChannel), (o, n) => n.Name == o.EntityName);

            // New data points are created under the channel id passed as parentId, before the
            // removed ones are looked at, so the lookup below finds a new data point that
            // replaces a removed one.
            compareResult.NewItems.Foreach(d => repository.Create(dataPointOperations.CreateDataPoint(d, parentId)));

            ////Deleting data point references in controllers: functions, function entries and sequence items, and plugged links.
            foreach (var removedDataPoint in compareResult.RemovedItems)
            {
                // The replacement lookup does not depend on the handler, so it is repeated for
                // each handler with the same result.
                foreach (var currentQname in dataPointUsedByControllers)
                {
                    // The search covers the removed data point's own parent collection and leaves
                    // out the removed data point itself.
                    var parentPath = removedDataPoint.Id.GetParentCollection();
                    var newDataPoint =
                        repository.GetCollection<IDataPointModel>(parentPath)
                            ?.Except(new[] { removedDataPoint })
                            .FirstOrDefault(s => removedDataPoint.LogicalName == s.LogicalName);

                    if (newDataPoint != null)
                    {
                        //The datapoint was replaced by a datapoint having the same logical name.
                        currentQname.ReplaceReference(removedDataPoint, newDataPoint, repository);
                    }
                    else
                    {
                        //The datapoint was removed, in this case remove the references too.
                        currentQname.RemoveDataPointReferences(removedDataPoint, repository);
                    }
                }
            }

            // Deleting only after the reference pass keeps each removed data point in the
            // repository while the handlers rewrite references to it.
            compareResult.RemovedItems.Foreach(repository.Delete);

            foreach (var item in compareResult.RemainingItems)
            {
                // Kept data points take their values from the package entry and are updated in
                // place, so they keep their identity.
                DataPointOperations.SetDataPointValues(item.Value, item.Key);
                repository.Update(item.Key);
            }
        }

        public bool CanUpdate(IDeviceInfo deviceToUpdate, IPackageDeviceModel catalogItem)
        {
            // An update is allowed whenever the versions differ under the != operator of their
            // type, whether the catalog firmware is newer or older; equal versions allow none.
            return catalogItem.FirmwareVersion != deviceToUpdate.FirmwareVersion;
        }

        /// <summary>
        /// Three-way diff of existing items against package items using the compare predicate; the
        /// cost is the number of existing items times the number of package items.
        /// </summary>
        private class CompareResult<TNew, TOld>
        {
            public CompareResult(IEnumerable<TOld> existingItems, IEnumerable<TNew> newItems, Func<TOld, TNew, bool> compare)
            {
                // Starts with every package item, and each match is taken out. Afterwards NewItems
                // holds only package items with no existing counterpart, and each package item is
                // paired at most once. Example: existing Ch1, Ch2 and package Ch2, Ch3 give
                // removed {Ch1}, remaining {Ch2→Ch2}, new {Ch3}.
                NewItems = new HashSet<TNew>(newItems);
                foreach (var existingItem in existingItems)
                {
                    var newItem = NewItems.FirstOrDefault(c => compare(existingItem, c));
                    if (newItem == null)
                    {
                        RemovedItems.Add(existingItem);
                    }
                    else
                    {
                        NewItems.Remove(newItem);
                        // Dictionary.Add throws if the same existing item appears twice in the
                        // input.
                        RemainingItems.Add(existingItem, newItem);
                    }
                }
            }
            public HashSet<TNew> NewItems { get; }
            public HashSet<TOld> RemovedItems { get; } = new HashSet<TOld>();
            public IDictionary<TOld, TNew> RemainingItems { get; } = new Dictionary<TOld, TNew>();
        }
    }
}
