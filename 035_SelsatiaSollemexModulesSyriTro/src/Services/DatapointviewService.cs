/*
 * Links the datapoint views under a channel view or channel mapping to the datapoints of a device
 * channel, and sets or restores a channel view's assignment type and selection. Public entry
 * points build name pairs (allocations), either from slot function datapoints or from a
 * cross-device feature result. UpdateNecessaryDatapoints resolves each pair against the channel's
 * datapoints and the existing views, then relinks each matched view through
 * ChangeAssociatedDataPointWithoutSaving. The repository is passed in on every call, and the only
 * state held is the two injected services. Only assignment type changes call repository.Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro.Services;

public class DatapointviewService : IDatapointviewService
{
    private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DatapointviewService));
    
    /// <summary>
    /// Pairs a datapoint logical name with the logical name of the datapoint view it should be
    /// linked to; UpdateNecessaryDatapoints matches both names against LogicalName.
    /// </summary>
    private class DatapointAllocation
    {
        public DatapointAllocation(string datapoint, string datapointview)
        {
            DatapointName = datapoint;
            DatapointviewName = datapointview;
        }

        public string DatapointName { get; }
        public string DatapointviewName { get; }
    }
    
    private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
    private readonly IFeatureDefinitionsService featureDefinitionsService;

    public DatapointviewService(IAvailableDevicePackageCollection availableDevicePackageCollection, IFeatureDefinitionsService featureDefinitionsService)
    {
        this.availableDevicePackageCollection = availableDevicePackageCollection;
        this.featureDefinitionsService = featureDefinitionsService;
    }

    /// <summary>
    /// First removes the view's associations of all three kinds, so the view ends up with only the
    /// single association created below. The kind is then picked from the runtime type of the
    /// datapoint.
    /// </summary>
    public void ChangeAssociatedDataPointWithoutSaving(IDatapointviewModel datapointviewModel, IDataPointModel dataPointToAssociate, IRepository repository)
    {
        // Not supported association types need to be deleted
        QualifiedName[] notSupportedAssociationTypes = {
            QualifiedName.KnxDataPointsAndDataPointViewsAssociation,
            QualifiedName.DeviceDataPointsAndDataPointViewsAssociation,
            QualifiedName.InternalDataPointsAndDataPointViewsAssociation
        };
        foreach (QualifiedName notSupportedType in notSupportedAssociationTypes)
        {
            // Datapoints of one association kind are read here so that each of them can be
            // unlinked from the view.
            IEnumerable<IDataPointModel> oldDataPointList = repository.GetAssociatedEntities<IDataPointModel>(datapointviewModel, notSupportedType);
            // A null result from the repository is treated as nothing to delete.
            foreach (IDataPointModel dataPoint in oldDataPointList ?? Array.Empty<IDataPointModel>())
            {
                repository.DeleteAssociation<IDataPointModel>(datapointviewModel, dataPoint, notSupportedType);
            }
        }
        
        // Deciding whether device datapoint or internal datapoint must be associated
        if (dataPointToAssociate is IDeviceDataPointModel)
        {
            // Create device datapoint association
            repository.CreateAssociation(datapointviewModel, dataPointToAssociate, QualifiedName.DeviceDataPointsAndDataPointViewsAssociation);
        }
        else if (dataPointToAssociate is IInternalDataPointModel)
        {
            // Create internal datapoint association
            repository.CreateAssociation(datapointviewModel, dataPointToAssociate, QualifiedName.InternalDataPointsAndDataPointViewsAssociation);
        }
        else
        {
            // Any datapoint that is neither a device nor an internal datapoint is linked with the
            // KNX association kind.
            Log.Debug($"Assume that '{dataPointToAssociate.EntityName}' is a 'KNX datapoint' because of it's not a 'device datapoint' nor 'internal datapoint'.");
            repository.CreateAssociation(datapointviewModel, dataPointToAssociate, QualifiedName.KnxDataPointsAndDataPointViewsAssociation);
        }
    }
    
    /// <summary>
    /// The assignment type and selection are written first. A create function that has datapoints
    /// supplies the allocations. Otherwise a feature matching the channel view's ChannelTypeUrn is
    /// looked up on the channel's parent physical device. If neither applies, no associations
    /// change. Passing null as the existing views makes UpdateNecessaryDatapoints read the channel
    /// view's own DatapointViews children.
    /// </summary>
    public void ChangeAssignmentTypeAndAssociateDatapoints(IChannelviewModel channelviewModel, IChannelModel channelModel, ISlotSupportedFunctionModel createFunction, IRepository repository)
    {
        UpdateAssignmentTypeAndSelection(channelviewModel, createFunction, repository);
        
        // A create function with an empty Datapoints list falls through to the feature lookup
        // instead of linking by name.
        if (createFunction != null && createFunction.Datapoints.Any())
        {
            UpdateNecessaryDatapoints(repository, channelviewModel, channelModel, null, GetAllocations(createFunction.Datapoints));
        }
        else if(repository.GetParent<IPhysicalDeviceModel>(channelModel) is { } physicalDeviceModel && featureDefinitionsService.TryGetSupportedFeature(featCh => featCh?.TypeUrn?.Equals(channelviewModel.ChannelTypeUrn) ?? default, physicalDeviceModel, out ICrossDeviceFeatureResult result))
        {
            UpdateNecessaryDatapoints(repository, channelviewModel, channelModel, null, GetAllocations(result));
        }
    }
    
    /// <summary>
    /// If existingDatapointviewModels is null, the mapping's ChannelMappingDatapointviews children
    /// are used instead.
    /// </summary>
    public void AssociateDatapoints(IChannelMappingModel channelMappingModel, IChannelModel channelModel, IEnumerable<IDatapointviewModel> existingDatapointviewModels, ICrossDeviceFeatureResult crossDeviceFeatureResult, IRepository repository)
    {
        UpdateNecessaryDatapoints(repository, channelMappingModel, channelModel, existingDatapointviewModels, GetAllocations(crossDeviceFeatureResult));
    }
    
    public void RestoreAssignmentTypeDefaults(IChannelviewModel channelviewModel, IRepository repository)
    {
        // Walks physical device, package device, first sub device, function by channel view Urn,
        // and then channel by ChannelTypeId. If any step yields null, the channel view is left
        // unchanged.
        if (GetPhysicalDevice(repository, channelviewModel) is { } feaGenPhyDevMod && GetPackageDeviceModel(feaGenPhyDevMod.PackageId) is { } packageDeviceModel && GetPackageSubDeviceModel(packageDeviceModel) is { } subDevice && GetPackageFunctionModel(subDevice, channelviewModel.Urn) is { } function && GetPackageChannelModel(function, channelviewModel.ChannelTypeId) is { } channelModel)
        {
            // The package channel's AssignmentType is the default, for example Manual, which maps
            // to selection Custom.
            DataAssignmentType defaultAssignmentType = GetDataAssignmentType(channelModel);
            DataAssignmentSelection defaultAssignmentSelection = GetDataAssignmentSelection(defaultAssignmentType);
            
            UpdateTypeAndSelectionOnModel(channelviewModel, repository, defaultAssignmentType, defaultAssignmentSelection);
            // Only KNX associations are removed; device and internal datapoint links stay in
            // place.
            DeleteKnxDataPointAssociations(channelviewModel, repository);
        }
    }
    
    /// <summary>
    /// Visits every datapoint view under the channel view and removes only the associations of the
    /// KNX kind.
    /// </summary>
    private void DeleteKnxDataPointAssociations(IChannelviewModel channelviewModel, IRepository repository)
    {
        if (GetDatapointviewModels(channelviewModel, repository) is { } datapointviewModels)
        {
            foreach (IDatapointviewModel datapointviewModel in datapointviewModels)
            {
                if (GetKnxDatapointModels(datapointviewModel, repository) is { } dataPointGenModels)
                {
                    foreach (IDataPointModel dataPointModel in dataPointGenModels)
                    {
                        repository.DeleteAssociation(datapointviewModel, dataPointModel, QualifiedName.KnxDataPointsAndDataPointViewsAssociation);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Lazy iterator that maps TargetName to the datapoint name and SourceName to the view name. It
    /// runs when UpdateNecessaryDatapoints calls ToArray.
    /// </summary>
    private IEnumerable<DatapointAllocation> GetAllocations(IEnumerable<ISlotFunctionDatapointModel> datapoints)
    {
        foreach (ISlotFunctionDatapointModel dp in datapoints)
        {
            yield return new DatapointAllocation(dp.TargetName, dp.SourceName);
        }
    }
    
    /// <summary>
    /// Chains provided channel datapoints through supported feature datapoints. Example: provided
    /// (A to X) and supported (X to V1) and (Y to V2) yield (A, V1), then the leftover (Y, V2). A
    /// provided datapoint with no match yields its own source and target names.
    /// </summary>
    private IEnumerable<DatapointAllocation> GetAllocations(ICrossDeviceFeatureResult crossDeviceFeatureResult)
    {
        List<IPackageFeaturedChannelDatapoint> providedFeatureDatapoints = crossDeviceFeatureResult.Channel.Datapoints.ToList();
        // This copy is the list that shrinks as matches are found, so each supported datapoint is
        // used for at most one provided datapoint.
        List<IPackageFeaturedChannelDatapoint> supportedFeatureDatapoints = crossDeviceFeatureResult.SupportedFeature.Datapoints.ToList();
        bool combinationFound = false;
        foreach (IPackageFeaturedChannelDatapoint providedFeatureDatapoint in providedFeatureDatapoints)
        {
            foreach (IPackageFeaturedChannelDatapoint supportedFeatureDatapoint in supportedFeatureDatapoints)
            {
                if (providedFeatureDatapoint.TargetName.Equals(supportedFeatureDatapoint.SourceName))
                {
                    combinationFound = true;
                    yield return new DatapointAllocation(providedFeatureDatapoint.SourceName, supportedFeatureDatapoint.TargetName);
                    // The break right after the removal stops the inner loop from continuing over
                    // the list it just changed.
                    supportedFeatureDatapoints.Remove(supportedFeatureDatapoint);
                    break;
                }
            }
            if (!combinationFound)
            {
                yield return new DatapointAllocation(providedFeatureDatapoint.SourceName, providedFeatureDatapoint.TargetName);
            }
            // The flag is reset so the next provided datapoint starts unmatched.
            combinationFound = false;
        }
        // Supported datapoints that no provided datapoint consumed are allocated by their own
        // names.
        foreach (IPackageFeaturedChannelDatapoint supportedFeatureDatapoint in supportedFeatureDatapoints)
        {
            yield return new DatapointAllocation(supportedFeatureDatapoint.SourceName, supportedFeatureDatapoint.TargetName);
        }
    }

    /// <summary>
    /// Returns the first physical device associated with the channel view, or null when there is
    /// none or the collection is null.
    /// </summary>
    private IPhysicalDeviceModel? GetPhysicalDevice(IRepository repository, IChannelviewModel channelviewModel)
    {
        IObservableCollection<IPhysicalDeviceModel>? parentEntities = repository.GetAssociatedEntities<IPhysicalDeviceModel>(channelviewModel, QualifiedName.ChannelViewsToPhysicalDevices);
        return parentEntities?.FirstOrDefault();
    }

    private IPackageDeviceModel GetPackageDeviceModel(string packageId)
    {
        return availableDevicePackageCollection[packageId];
    }
    
    private IPackageSubDeviceModel? GetPackageSubDeviceModel(IPackageDeviceModel packageDeviceModel)
    {
        // Only the first sub device of the package is considered.
        return packageDeviceModel.SubDevices.FirstOrDefault();
    }
    
    private IPackageFunctionModel? GetPackageFunctionModel(IPackageSubDeviceModel subDevice, string typeUrn)
    {
        return subDevice.GetFunction(typeUrn);
    }
    
    private IPackageFunctionChannelModel? GetPackageChannelModel(IPackageFunctionModel function, string channelTypeId)
    {
        // OfType drops channels that are not function channel models, and the first one whose Id
        // equals the channel type id is returned.
        return function.Channels.OfType<IPackageFunctionChannelModel>().FirstOrDefault(channel => channel.Id.Equals(channelTypeId));
    }
    
    private DataAssignmentType GetDataAssignmentType(IPackageFunctionChannelModel channelModel)
    {
        return channelModel.AssignmentType;
    }
    
    private IObservableCollection<IDatapointviewModel>? GetDatapointviewModels(IChannelviewModel channelviewModel, IRepository repository)
    {
        return repository.GetChildCollection<IDatapointviewModel>(channelviewModel, QualifiedName.DatapointViews);
    }
    
    private IObservableCollection<IDataPointModel>? GetKnxDatapointModels(IDatapointviewModel datapointviewModel, IRepository repository)
    {
        return repository.GetAssociatedEntities<IDataPointModel>(datapointviewModel, QualifiedName.KnxDataPointsAndDataPointViewsAssociation);
    }
    
    /// <summary>
    /// Manual and Scene map to Custom. Every other type, KnxUserProgram included, maps to
    /// Automatic.
    /// </summary>
    private DataAssignmentSelection GetDataAssignmentSelection(DataAssignmentType defaultAssignmentType)
    {
        return defaultAssignmentType switch
        {
            DataAssignmentType.Manual => DataAssignmentSelection.Custom,
            DataAssignmentType.Scene => DataAssignmentSelection.Custom,
            _ => DataAssignmentSelection.Automatic
        };
    }
    
    private void UpdateAssignmentTypeAndSelection(IChannelviewModel channelviewModel, ISlotSupportedFunctionModel? createFunction, IRepository repository)
    {
        // A null create function, and any create function type other than KnxUserProgram, both
        // become Manual.
        DataAssignmentType type = createFunction != null && createFunction.AssignmentType.Equals(DataAssignmentType.KnxUserProgram)
                ? DataAssignmentType.KnxUserProgram
                : DataAssignmentType.Manual;
        DataAssignmentSelection selection = type.ToSelection();
        UpdateTypeAndSelectionOnModel(channelviewModel, repository, type, selection);
    }
    
    /// <summary>
    /// Both properties are set before the single repository.Update call that persists the channel
    /// view.
    /// </summary>
    private void UpdateTypeAndSelectionOnModel(IChannelviewModel channelviewModel, IRepository repository, DataAssignmentType newFunctionAssignmentType, DataAssignmentSelection newAssignmentSelection)
    {
        channelviewModel.AssignmentType = newFunctionAssignmentType;
        channelviewModel.AssignmentSelection = newAssignmentSelection;
        repository.Update(channelviewModel);
    }

    /// <summary>
    /// The datapoint pool is the channel's device datapoints if it has any, otherwise its KNX
    /// datapoints, otherwise empty. Views come from the caller, or else from the mapping or view
    /// children. With allocations, each pair links only when both names resolve, and the first
    /// match wins. Without allocations, datapoints and views are paired by equal LogicalName.
    /// </summary>
    private void UpdateNecessaryDatapoints(IRepository repository, IServiceObject channelMappingOrView, IChannelModel selectedChannel, IEnumerable<IDatapointviewModel>? existingDatapointviewModels, IEnumerable<DatapointAllocation> datapointAllocations)
    {
        IDataPointModel[] allDataPointModels = repository.GetChildren<IDataPointModel>(selectedChannel, QualifiedName.DeviceDataPoints)?.ToArray()
                                               is { } devicePortCompositeDataPointGenModels && devicePortCompositeDataPointGenModels.Any() ? devicePortCompositeDataPointGenModels.ToArray()
                                               : repository.GetChildren<IDataPointModel>(selectedChannel, QualifiedName.KnxDataPoints)?.ToArray() is { } dataPointGenModels && dataPointGenModels.Any() ? dataPointGenModels.ToArray()
                                               : Array.Empty<IDataPointModel>();

        // The child collection kind depends on whether a mapping or a view was passed.
        IDatapointviewModel[] allExistingDatapointviewModels = existingDatapointviewModels?.ToArray()
                                                               ?? repository.GetChildren<IDatapointviewModel>(channelMappingOrView, channelMappingOrView is IChannelMappingModel ? QualifiedName.ChannelMappingDatapointviews : QualifiedName.DatapointViews)?.ToArray()
                                                               ?? Array.Empty<IDatapointviewModel>();
        
        // Materialising here runs the lazy GetAllocations iterators once, and a null sequence is
        // allowed.
        DatapointAllocation[]? allDatapointAllocations = datapointAllocations?.ToArray();
        // An empty allocation list falls back to pairing by identical logical names.
        if(allDatapointAllocations != null && allDatapointAllocations.Any())
        {
            foreach (DatapointAllocation datapointAllocation in allDatapointAllocations)
            {
                // Example: the allocation ("Switch", "SwitchView") links the datapoint named
                // Switch to the view named SwitchView. The pair is skipped silently if either name
                // has no match.
                if(allDataPointModels.FirstOrDefault(dpm => dpm.LogicalName.Equals(datapointAllocation.DatapointName)) is { } dataPointGenModel &&
                   allExistingDatapointviewModels.FirstOrDefault(dpvm => dpvm.LogicalName.Equals(datapointAllocation.DatapointviewName)) is { } datapointview)
                {
                    ChangeAssociatedDataPointWithoutSaving(datapointview, dataPointGenModel, repository);
                }
            }
        }
        else
        {
            foreach (IDataPointModel dataPointModel in allDataPointModels)
            {
                // A datapoint with no view of the same logical name is left unlinked.
                if(allExistingDatapointviewModels.FirstOrDefault(datapointview => dataPointModel.LogicalName.Equals(datapointview.LogicalName)) is { } datapointviewModel)
                {
                    ChangeAssociatedDataPointWithoutSaving(datapointviewModel, dataPointModel, repository);
                }
            }
        }
    }
}
