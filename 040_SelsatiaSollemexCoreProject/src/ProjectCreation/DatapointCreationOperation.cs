/*
 * Turns imported device channels into KNX datapoint models inside a scoped repository. For each
 * device it first gets the device's model through the base class's GetCreatedModel, which runs
 * after AllCreatedObjects is assigned. A channel is used only when its type URN matches the KNX
 * group-address channel type and the channel provider finds that channel for the device model. For
 * each datapoint it produces a model, copies names, group addresses, defaults and type onto it,
 * and registers it in the repository. Create returns only the datapoint models made in this call,
 * keyed by the imported datapoint ids.
 */
namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
#region Using directives

using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.User;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using GroupAddress = Selsatia.Sollemex.Core.Contracts.DataPoints.GroupAddress;

#endregion

public class DatapointCreationOperation : CreationOperationBase, IDatapointCreationOperation
{
    #region Constants and static fields

    /// <summary>
    /// Compared with string.Equals, which is ordinal and case-sensitive, so a URN differing only in
    /// letter case is treated as a different channel type.
    /// </summary>
    private static string knxGaChannelTypeUrn = "de.selsatia.schema.channels.KnxGaChannel";

    #endregion

    #region Fields and properties

    private readonly IRepositoryFactory repositoryFactory;
    private readonly IDataPointProducer dataPointProducer;
    private readonly IKnxGaChannelProvider knxGaChannelProvider;
    private readonly IKnx2GdsTypeMapper knx2GdsTypeMapper;
    private readonly IPropertyValidator nameValidator;

    #endregion

    #region Constructors and destructor

    public DatapointCreationOperation(
        IRepositoryFactory repositoryFactory,
        IDataPointProducer dataPointProducer,
        IKnxGaChannelProvider knxGaChannelProvider,
        IKnx2GdsTypeMapper knx2GdsTypeMapper,
        IPropertyValidator nameValidator)
    {
        this.repositoryFactory = repositoryFactory;
        this.dataPointProducer = dataPointProducer;
        this.knxGaChannelProvider = knxGaChannelProvider;
        this.knx2GdsTypeMapper = knx2GdsTypeMapper;
        this.nameValidator = nameValidator;
    }

    #endregion

    #region Public methods

    public IDictionary<int, IServiceObject> Create(
        IProjectModel projectModel,
        IEnumerable<IDevice> devices,
        IDictionary<int, IServiceObject> createdObjects,
        IRepository repoWithNewItems)
    {
        // Assigned before the loop, so the base-class lookup below runs against the map passed in
        // by the caller.
        this.AllCreatedObjects = createdObjects;
        // A fresh map on each call, so the result holds only this call's datapoints and never the
        // caller's earlier objects.
        this.NewCreatedObjects = new Dictionary<int, IServiceObject>();

        // The scoped repository is built on repoWithNewItems and is disposed when the using block
        // ends, after every device has been processed.
        using (var repository = this.repositoryFactory.CreateRepository(repoWithNewItems))
        {
            foreach (var device in devices)
            {
                // The device model is fetched even for devices that have no channels, which are
                // then skipped.
                var deviceModel = this.GetCreatedModel<IPhysicalDeviceModel>(device.Id);
                if (device.Channels == null)
                {
                    continue;
                }

                foreach (var channel in device.Channels)
                {
                    this.HandleChannel(channel, deviceModel, repository);
                }
            }
        }

        return this.NewCreatedObjects;
    }

    #endregion

    #region Methods

    private void HandleChannel(IChannel channel, IPhysicalDeviceModel deviceModel, IRepository repository)
    {
        // Channels of any other type are only logged and skipped, so their datapoints produce no
        // models.
        if (channel.TypeUrn.Equals(knxGaChannelTypeUrn))
        {
            // The provider is asked for a channel model on the device model. The result is only
            // checked for null, and the new datapoints are attached to the device model, not to
            // this channel model.
            var knxGaChannelModel = this.GetKnxGaChannelModel(deviceModel, repository);
            if (knxGaChannelModel != null)
            {
                this.CreateKnxDatapoints(deviceModel, channel.Datapoints, repository);
            }
            else
            {
                Log.Warn(
                    $"The channel with id {channel.Id} and type {channel.TypeUrn} could not be found in project and will be ignored.");
            }
        }
        else
        {
            Log.Warn(
                $"The channel with id {channel.Id} and type {channel.TypeUrn} is not checked while import and will be ignored.");
        }
    }

    private IChannelModel GetKnxGaChannelModel(IPhysicalDeviceModel deviceModel, IRepository repository)
    {
        return knxGaChannelProvider.GetChannel(deviceModel, repository);
    }

    private void CreateKnxDatapoints(
        IPhysicalDeviceModel deviceModel,
        IEnumerable<IDatapoint> channelDatapoints,
        IRepository repository)
    {
        // Both sets are created once per channel, so name uniqueness holds only among the
        // datapoints of one channel. Datapoints with the same name in two channels keep that name
        // in each.
        var existingEntityNames = new HashSet<string>();
        var existingLogicalNames = new HashSet<string>();
        channelDatapoints.ForEach(
            datapoint => { this.CreateKnxDatapoint(
                deviceModel,
                datapoint as IKnxDatapoint,
                repository,
                existingEntityNames,
                existingLogicalNames); });
    }

    private void CreateKnxDatapoint(
        IPhysicalDeviceModel deviceModel,
        IKnxDatapoint datapoint,
        IRepository repository,
        HashSet<string> existingEntityNames,
        HashSet<string> existingLogicalNames)
    {
        // The model is produced and then filled, and it is added to the sets and updated only
        // after AdaptDatapointInfo. Each datapoint is therefore checked against the names of the
        // datapoints before it, and the next one sees this one's final names.
        var knxDataPointModel = this.dataPointProducer.CreateKnxDatapoint(deviceModel, repository);
        this.AdaptDatapointInfo(knxDataPointModel, datapoint, repository, existingEntityNames, existingLogicalNames);
        // Dictionary.Add throws on a repeated key, so two imported datapoints sharing an id abort
        // the whole Create call.
        this.NewCreatedObjects.Add(datapoint.Id, knxDataPointModel);
        existingEntityNames.Add(knxDataPointModel.EntityName);
        existingLogicalNames.Add(knxDataPointModel.LogicalName);
        repository.Update(knxDataPointModel);
    }

    private void AdaptDatapointInfo(
        IKnxDataPointModel knxDataPointModel,
        IKnxDatapoint datapoint,
        IRepository repository,
        HashSet<string> existingEntityNames,
        HashSet<string> existingLogicalNames)
    {
        knxDataPointModel.EntityName = this.nameValidator.CreateValidValue(existingEntityNames, datapoint.Name);
        // A null or whitespace name falls back to the default logical name for the KnxDataPoint
        // entity type. The entity name is still built from the raw name.
        knxDataPointModel.LogicalName = this.nameValidator.CreateLogicalName(
            existingLogicalNames,
            string.IsNullOrWhiteSpace(datapoint.Name)
                ? LogicalNameDefaultMapping.GetLogicalName(
                    Sollemex.Universal.Types.EntityType.KnxDataPoint,
                    "ProjectCreation")
                : datapoint.Name);
        knxDataPointModel.ReadGroupAddress = datapoint.ReadGroupAddress;
        knxDataPointModel.WriteGroupAddress = datapoint.WriteGroupAddress;
        // Each listener address becomes its own one-element GroupAddress array. A null address
        // list, or a model with no listener collection, adds nothing.
        datapoint.ListenerGroupAddresses?.ForEach(
            address => { knxDataPointModel.ListenerGroupAddressCollection?.Add(
                new[] { new GroupAddress() { Value = address } }); });
        // DefaultValueInit is overwritten only when the import supplies one, so a null keeps
        // whatever the producer set. DefaultValue and SaveValue are always copied.
        if (datapoint.DefaultValueInit != null)
        {
            knxDataPointModel.DefaultValueInit = datapoint.DefaultValueInit;
        }

        knxDataPointModel.DefaultValue = datapoint.DefaultValue;
        knxDataPointModel.SaveValue = datapoint.PersistValue;
        // The type is applied last, after names, addresses and values are set.
        this.AdaptDatapointType(knxDataPointModel, datapoint, repository);
    }

    private void AdaptDatapointType(
        IKnxDataPointModel knxDataPointModel,
        IKnxDatapoint datapoint,
        IRepository repository)
    {
        // The imported KNX data point type is mapped to the platform's datapoint type info, which
        // the producer then applies to the model.
        var datapointTypeInfo = this.knx2GdsTypeMapper.GetDatapointTypeByKnxDpt(datapoint.DataTypeKnx);
        this.dataPointProducer.UpdateDataPointByType(knxDataPointModel, datapointTypeInfo, repository);
    }

    #endregion
}
}
