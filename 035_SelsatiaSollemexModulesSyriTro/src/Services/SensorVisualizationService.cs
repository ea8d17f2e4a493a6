/*
 * Creates, lists and deletes function models that visualize a sensor channel, and links them to
 * that channel through repository associations. Creation chains a series of lookups: slot id, then
 * the slot's create-function, the hosting device, its package, the package function channel, the
 * ordered host and its location. Each lookup goes through GetObject, which logs at debug level and
 * yields null, and any null stops creation with a null result. When a sensor belongs to a grouping
 * channel, creation enables and shows that channel and deletion hides it again. Changes are saved
 * with a change-log entry only when no repository is passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using log4net;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    public class SensorVisualizationService : Selsatia.Sollemex.Core.Contracts.Components.ISensorVisualizationService
    {
        /// <summary>
        /// Shared by GetObject and LogCreationFailure; every failure message is written at debug
        /// level only, so the public methods never throw for a missing lookup.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SensorVisualizationService));

        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// The read-only investigator serves lookups that must not create the parameter; the other
        /// one is used when creation is allowed.
        /// </summary>
        private readonly IObvobexSensorVisualizationParameterReadOnlyInvestigator obvobexSensorVisualizationParameterReadOnlyInvestigator;
        private readonly IObvobexSensorVisualizationParameterInvestigator obvobexSensorVisualizationParameterInvestigator;
        private readonly ISensorGroupingService sensorGroupingService;
        private readonly IFunctionService functionService;

        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
        private readonly ILocationService locationService;
        
        public SensorVisualizationService(IRepositoryFactory repositoryFactory, 
            IObvobexSensorVisualizationParameterReadOnlyInvestigator obvobexSensorVisualizationParameterReadOnlyInvestigator,
            IObvobexSensorVisualizationParameterInvestigator obvobexSensorVisualizationParameterInvestigator,
            ISensorGroupingService sensorGroupingService, IFunctionService functionService,
            IAvailableDevicePackageCollection availableDevicePackageCollection, ILocationService locationService)
        {
            this.repositoryFactory = repositoryFactory;
            this.obvobexSensorVisualizationParameterReadOnlyInvestigator = obvobexSensorVisualizationParameterReadOnlyInvestigator;
            this.obvobexSensorVisualizationParameterInvestigator = obvobexSensorVisualizationParameterInvestigator;
            this.sensorGroupingService = sensorGroupingService;
            this.functionService = functionService;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
            this.locationService = locationService;
        }

        /// <summary>
        /// Returns the visualizations linked to the channel through the component-channel
        /// association.
        /// </summary>
        public IObservableCollection<IChannelviewModel> GetSensorVisualizations(IChannelModel sensorChannel, IRepository repository = null)
        {
            using var repo = repositoryFactory.CreateRepository(repository);
            return repo.GetAssociatedEntities<IChannelviewModel>(sensorChannel, QualifiedName.ComponentChannelToSensorVisualizationAssociation);
        }

        /// <summary>
        /// Returns null when any lookup fails. If the sensor has a grouping channel, that channel
        /// is enabled and updated before the lookups run; a later failure returns without calling
        /// SaveChanges here.
        /// </summary>
        public IChannelviewModel CreateSensorVisualization(IChannelModel sensorChannel, ISlotModelBase slotModel, IRepository repository = null)
        {
            using var repo = repositoryFactory.CreateRepository(repository);

            var isVirtualVisualization = false;
            // A grouped sensor is represented by its grouping channel, so the device, host and
            // location below are all resolved from that channel rather than from the sensor
            // itself.
            if (sensorGroupingService.TryGetGroupingChannel(sensorChannel, out var representationChannel, out _, repo))
            {
                representationChannel.Enabled = representationChannel.Visible = true;
                repo.Update(representationChannel);
                isVirtualVisualization = true;
            }
            else
            {
                representationChannel = sensorChannel;
            }

            // The slot id always comes from the sensor channel itself, even when a grouping
            // channel represents it.
            var selectedOperation = GetSelectedOperation(sensorChannel);
            if (selectedOperation == null)
            {
                return LogCreationFailure(sensorChannel);
            }

            var createFunctionModel = GetMatchingCreatableFunction(slotModel, selectedOperation);
            if (createFunctionModel == null)
            {
                return LogCreationFailure(sensorChannel);
            }
            var physicalDeviceModel = GetHostingDevice(repo, representationChannel);
            if (physicalDeviceModel == null)
            {
                return LogCreationFailure(sensorChannel);
            }
            var packageDeviceModel = GetPackage(physicalDeviceModel);
            if (packageDeviceModel == null)
            {
                return LogCreationFailure(sensorChannel);
            }
            var packageFunctionChannelModel = GetFunctionChannel(packageDeviceModel, createFunctionModel);
            if (packageFunctionChannelModel == null)
            {
                return LogCreationFailure(sensorChannel);
            }
            var channelHost = GetChannelHost(repo, representationChannel);
            if (channelHost == null)
            {
                return LogCreationFailure(sensorChannel);
            }
            var location = GetLocation(repo, channelHost);
            if (location == null)
            {
                return LogCreationFailure(sensorChannel);
            }
            // Neighbours within the location position the new function; a neighbour with a blank
            // index becomes null. The getter reads the neighbour's current index and writes are
            // discarded.
            var predecessorModel = locationService.GetOrderedModel(repo, location, channelHost);
            var predecessor = string.IsNullOrWhiteSpace(predecessorModel?.SmartIndex) ? null : new SmartIndex(
                () => predecessorModel.SmartIndex,
                _ => { }
            );
            var successorModel = locationService.GetSucessor(repo, location, channelHost);
            var successor = string.IsNullOrWhiteSpace(successorModel?.SmartIndex) ? null : new SmartIndex(
                () => successorModel.SmartIndex,
                _ => { }
            );
            var functionModel = functionService.Create(packageFunctionChannelModel, location, physicalDeviceModel.Id, predecessor, successor, repo);
            // The sensor channel always gets this link, and DeleteSensorVisualization later finds
            // visualizations through its reverse.
            repo.CreateAssociation(functionModel, sensorChannel, QualifiedName.SensorVisualizationToComponentChannelAssociation);
            if (isVirtualVisualization)
            {
                repo.CreateAssociation(functionModel, representationChannel, QualifiedName.Channels2SensorVisualizations); //in groupchannel
            }

            // The function is marked as a sensor representation only when it hosts parameters;
            // otherwise it is returned unmarked.
            var isSensorRepresentation = GetIsSensorRepresentationParameter(functionModel);
            if (isSensorRepresentation != null)
            {
                isSensorRepresentation.Value = true;
                repo.Update(functionModel);
            }

            // When a caller supplies the repository, saving is left to that caller and the
            // in-memory model is returned. Here the change log names both the sensor and the new
            // function.
            if (repository == null)
            {
                repo.SaveChanges("ChangeLogCreatedSensorVisualization",
                    new LocalizationElement(sensorChannel.EntityName),
                    new LocalizationElement(functionModel.EntityName));
                return repo.GetById<IChannelviewModel>(functionModel.Id); //Needed for references stuff to get filled
            }

            return functionModel;
        }

        /// <summary>
        /// Shares one message for every failed step; the step that failed has already logged its
        /// own detail through GetObject.
        /// </summary>
        private static IChannelviewModel LogCreationFailure(IChannelModel sensorChannel)
        {
            Log.Debug($"Failed to create visualization for '{sensorChannel.EntityName}'.");
            return null;
        }

        /// <summary>
        /// Returns the names of the deleted visualizations, or an empty list when there are none. A
        /// grouping channel is disabled and hidden whether or not any visualization exists.
        /// </summary>
        public IEnumerable<string> DeleteSensorVisualization(IChannelModel sensorChannel, IRepository repository = null)
        {
            using var repo = repositoryFactory.CreateRepository(repository);

            var physicalChannel = false;
            if (sensorGroupingService.TryGetGroupingChannel(sensorChannel, out var representationChannel, out _, repo))
            {
                representationChannel.Enabled = representationChannel.Visible = false;
                repo.Update(representationChannel);
                physicalChannel = true;
            }
            else
            {
                representationChannel = sensorChannel;
            }

            var names = new List<string>();
            // The associated entities are copied to an array before any deletion starts, and a
            // null result becomes an empty loop.
            foreach (var sensorVisualization in repo.GetAssociatedEntities<IChannelviewModel>(sensorChannel, QualifiedName.ComponentChannelToSensorVisualizationAssociation)?.ToArray() ?? new IChannelviewModel[] {})
            {
                names.Add(sensorVisualization.EntityName);
                if (sensorVisualization is IFunctionModel function)
                {
                    functionService.Delete(function, repo, false);
                    continue;
                }

                // Visualizations deleted earlier in the loop stay deleted in the repository when
                // this throws. When the method owns the repository, those deletions are never
                // saved.
                throw new NotImplementedException($"Unable to delete association to '{sensorVisualization.EntityName}' ({sensorVisualization.GetType().Name}).\nThis derivative of channelview is not recognized.");
            }

            if (repository == null)
            {
                // The names are joined with commas, for example "A", "B" and "C" become "A, B, C".
                // When there is at least one name, only the deletion entry is logged and the
                // method returns before the deactivation entry.
                if (names.Any())
                {
                    var affectedVisualizationText = names.Aggregate((text, line) => $"{text}, {line}");
                    if (affectedVisualizationText != null)
                    {
                        repo.SaveChanges("ChangeLogDeletedSensorVisualization",
                            new LocalizationElement(representationChannel.EntityName),
                            new LocalizationElement(affectedVisualizationText));
                        return names;
                    }
                }

                // This is reached only when nothing was deleted, so the grouping channel's
                // deactivation is saved under its own change-log entry.
                if (physicalChannel)
                {
                    repo.SaveChanges("ChangeLogDeactivatedSensorVisualization", new LocalizationElement(representationChannel.EntityName));
                }
            }
            return names;
        }

        /// <summary>
        /// Yields null when the model is not a parameter host or no parameter is found. This class
        /// calls it only with create left true.
        /// </summary>
        private IParameterBoolModel GetIsSensorRepresentationParameter(IChannelviewModel channelviewModel, bool create = true)
        {
            if (channelviewModel is IParameterHostBaseModel parameterHostModel && FindOrCreateParameter(parameterHostModel, create) is { } isSensorRepresentationParameter)
            {
                return isSensorRepresentationParameter;
            }
            return null;
        }

        private IParameterBoolModel FindOrCreateParameter(IParameterHostBaseModel parameterHostModel, bool create = true)
        {
            if (!create)
            {
                return obvobexSensorVisualizationParameterReadOnlyInvestigator.GetIsSensorRepresentation(parameterHostModel);
            }
            return obvobexSensorVisualizationParameterInvestigator.GetIsSensorRepresentation(parameterHostModel);
        }

        /// <summary>
        /// The channel's SlotId is treated as the operation to match against slot channel ids. A
        /// null SlotId is logged and yields null.
        /// </summary>
        private string GetSelectedOperation(IChannelModel channelModel)
        {
            return this.GetObject(() => channelModel.SlotId,
                () => $"Channel '{channelModel.LogicalName}' has not slot id given.");
        }

        /// <summary>
        /// Picks the first slot channel whose id equals the operation and which has a
        /// create-function. A null slot or null channel list yields null instead of throwing.
        /// </summary>
        private ISlotCreateFunctionModel GetMatchingCreatableFunction(ISlotModelBase slotModel, string selectedOperation)
        {
            return this.GetObject(() => slotModel?.SlotChannels?.FirstOrDefault(channel => IsRepresentation(channel, selectedOperation))?.CreateFunction,
                () => $"Slot '{slotModel?.Name}' has no channel with slot id '{selectedOperation}'.");
        }

        /// <summary>
        /// Requires a non-null CreateFunction, so a slot channel with a matching id but no
        /// create-function is skipped.
        /// </summary>
        private static readonly Func<ISlotChannelModel, string, bool> IsRepresentation =
            (slotChannelModel, slotChannelId) => slotChannelModel.CreateFunction != null && slotChannelId.Equals(slotChannelModel.Id);

        private IPhysicalDeviceModel GetHostingDevice(IRepository repository, IChannelModel channelModel)
        {
            return this.GetObject(() => repository.GetParent<IPhysicalDeviceModel>(channelModel),
                () => $"Unable to find hosting device for '{channelModel?.LogicalName}'.");
        }

        /// <summary>
        /// Uses the device's PackageId as the key into the available package collection.
        /// </summary>
        private IPackageDeviceModel GetPackage(IPhysicalDeviceModel physicalDeviceModel)
        {
            return this.GetObject(() => availableDevicePackageCollection[physicalDeviceModel.PackageId],
                () => $"Unable to find package for '{physicalDeviceModel?.LogicalName}'.");
        }

        /// <summary>
        /// Searches every sub-device function whose type URN equals the create-function's URN.
        /// Within each such function an id match is tried first, then a channel type URN match, and
        /// the first hit across all sub-devices wins.
        /// </summary>
        private IPackageFunctionChannelModel GetFunctionChannel(IPackageDeviceModel packageDevice, ISlotCreateFunctionModel createFunctionInformation)
        {
            return this.GetObject(() =>
                {
                    foreach (var subDevice in packageDevice.SubDevices)
                    {
                        foreach (var function in subDevice.Functions.Where(func => func.TypeUrn.Equals(createFunctionInformation.FunctionUrn)))
                        {
                            // A non-blank FunctionId that matches no channel id falls through to
                            // the type URN check on the same function.
                            if (!string.IsNullOrWhiteSpace(createFunctionInformation.FunctionId) &&
                                GetFunctionChannelById(createFunctionInformation.FunctionId, function.Channels.OfType<IPackageFunctionChannelModel>().ToArray()) is {} channelById)
                            {
                                return channelById;
                            }
                            if (!string.IsNullOrWhiteSpace(createFunctionInformation.FunctionUrn) &&
                                GetFunctionChannelByTypeUrn(createFunctionInformation.ChannelTypeUrn, function.Channels.OfType<IPackageFunctionChannelModel>().ToArray()) is {} channelByTypeUrn)
                            {
                                return channelByTypeUrn;
                            }
                        }
                    }

                    return null;
                },
                () => $"Unable to find function with function urn '{createFunctionInformation.FunctionUrn}' & channel urn '{createFunctionInformation.ChannelTypeUrn}' in package '{packageDevice.PackageId}'.");
        }

        /// <summary>
        /// A blank id yields null, so the caller can move on to the next matching strategy.
        /// </summary>
        private IPackageFunctionChannelModel GetFunctionChannelById(string functionId, params IPackageFunctionChannelModel[] functionChannels)
        {
            if (string.IsNullOrWhiteSpace(functionId))
            {
                return null;
            }
            return GetFunctionChannelByCondition(channel => functionId.Equals(channel.Id), functionChannels);
        }

        private IPackageFunctionChannelModel GetFunctionChannelByTypeUrn(string channelTypeUrn, params IPackageFunctionChannelModel[] functionChannels)
        {
            if (string.IsNullOrWhiteSpace(channelTypeUrn))
            {
                return null;
            }
            return GetFunctionChannelByCondition(channel => channelTypeUrn.Equals(channel.TypeUrn), functionChannels);
        }

        /// <summary>
        /// Returns the first channel that satisfies the check, or null for an empty array.
        /// </summary>
        private IPackageFunctionChannelModel GetFunctionChannelByCondition(Predicate<IPackageFunctionChannelModel> check, params IPackageFunctionChannelModel[] functionChannels)
        {
            return functionChannels.FirstOrDefault(check.Invoke);
        }

        /// <summary>
        /// Resolves the ordered parent of the channel, which GetLocation and the location service
        /// then use for placement.
        /// </summary>
        private IOrderedModel GetChannelHost(IRepository repository, IChannelModel channelModel)
        {
            return this.GetObject(() => repository.GetParent<IOrderedModel>(channelModel),
                () => $"Unable to find channel host model for '{channelModel.LogicalName}'.");
        }

        /// <summary>
        /// Only the first associated location is used when there are several.
        /// </summary>
        private ILocationModel GetLocation(IRepository repository, IOrderedModel channelHost)
        {
            return this.GetObject(() => repository.GetAssociatedEntities<ILocationModel>(channelHost, QualifiedName.TypedElementsAndDevicesAssociation)?.FirstOrDefault(),
                () => $"Unable to find location model for '{channelHost.EntityName}'.");
        }

        /// <summary>
        /// The result delegate runs exactly once and any exception it throws propagates. The
        /// message delegate runs only on failure, so messages may safely dereference values that
        /// exist only when the lookup was expected to succeed.
        /// </summary>
        private TResult GetObject<TResult>(Func<TResult> getResult, Func<string> createLog) where TResult : class
        {
            if(getResult.Invoke() is { } result)
            {
                return result;
            }

            Log.Debug(createLog.Invoke());
            return null;
        }
    }
}
