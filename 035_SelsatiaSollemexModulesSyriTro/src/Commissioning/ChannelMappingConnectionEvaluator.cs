/*
 * Finds connections from device channel mappings in the currently opened project to the sensor
 * channels they are associated with. CollectConnectionInformation reads the project's channel
 * mappings from the repository and keeps those whose connection type is DeviceFeatures. For each
 * kept mapping, it gathers the associated channels and sorts them into actuator-side and
 * sensor-side sets. A channel is placed in a set either by its own dual-tec information or by that
 * of its related channel mapping. Only a mapping that has actuator information but no sensor
 * information yields connection entries; every other case is only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.SyriTro.Commissioning;

public class ChannelMappingConnectionEvaluator : IConnectionEvaluator
{
    public ChannelMappingConnectionEvaluator(
        ICurrentProjectProvider currentProjectProvider,
        IObvobexChannelMappingParameterReadOnlyInvestigator obvobexChannelMappingParameterReadOnlyInvestigator,
        IDualTecInformationService dualTecInformationService,
        IChannelConnectorConnectableProvider channelConnectorConnectableProvider)
    {
        this.currentProjectProvider = currentProjectProvider;
        this.obvobexChannelMappingParameterReadOnlyInvestigator = obvobexChannelMappingParameterReadOnlyInvestigator;
        this.dualTecInformationService = dualTecInformationService;
        this.channelConnectorConnectableProvider = channelConnectorConnectableProvider;
    }

    public IEnumerable<IConnectionInformation> CollectConnectionInformation(IRepository repository)
    {
        // GetMappings returns null when no project is open. ToArray materializes the mappings
        // once, so they are not enumerated again later.
        var channelMappings = GetMappings(repository)?.ToArray();

        if (channelMappings is null)
        {
            return Array.Empty<IConnectionInformation>();
        }

        // Returns empty when no mapping has the DeviceFeatures connection type, for example when
        // all three of three mappings have some other type.
        if (!TryCollectChannelMappings(out var deviceChannelMappings, channelMappings))
        {
            return Array.Empty<IConnectionInformation>();
        }

        // Each device mapping contributes zero or more entries. ToArray flattens them and forces
        // the lazy per-mapping iterators to run here.
        var result = deviceChannelMappings
            .SelectMany(deviceChannelMapping => GetFeatureChannelsConnectionInformation(repository, deviceChannelMapping))
            .ToArray();
        return result;
    }

    private IEnumerable<IChannelMappingModel>? GetMappings(IRepository repository)
    {
        var currentProject = currentProjectProvider.GetCurrentOpenedProject();
        if (currentProject is null)
        {
            return null;
        }

        return repository.GetChildCollection<IChannelMappingModel>(currentProject, QualifiedName.ChannelMappings);
    }

    /// <summary>
    /// Null entries are dropped by IsDeviceRepresentation. The result is true only if at least one
    /// mapping was kept.
    /// </summary>
    private bool TryCollectChannelMappings(out ICollection<IChannelMappingModel> deviceChannelMappings, params IChannelMappingModel[] channelMappings)
    {
        deviceChannelMappings = new List<IChannelMappingModel>();
        foreach (var channelMapping in channelMappings)
        {
            if (IsDeviceRepresentation(channelMapping))
            {
                deviceChannelMappings.Add(channelMapping);
            }
        }

        return deviceChannelMappings.Any();
    }

    private bool IsDeviceRepresentation(IChannelMappingModel channelMappingModel)
    {
        // The null check comes first, so the investigator is never called with a null model.
        return channelMappingModel is not null && obvobexChannelMappingParameterReadOnlyInvestigator.GetConnectionType(channelMappingModel) == ChannelMappingConnectionType.DeviceFeatures;
    }

    /// <summary>
    /// This is an iterator, so none of its service calls run until the caller enumerates it.
    /// </summary>
    private IEnumerable<IConnectionInformation> GetFeatureChannelsConnectionInformation(IRepository repository, IChannelMappingModel featureActuator)
    {
        var mappingActuatorInfo = dualTecInformationService.GetActuatorInformation(featureActuator);
        var mappingSensorInfo = dualTecInformationService.GetSensorInformation(featureActuator);
        // A missing association becomes an empty array. Both channel sets are then empty, and the
        // method ends in the final else branch.
        var connectedChannels = repository.GetAssociatedEntities<IChannelModel>(featureActuator, QualifiedName.ChannelMapping2ChannelAssociation)?.ToArray() ?? [];

        // A channel with both actuator and sensor information ends up in both arrays.
        var actuatorChannels = CollectRelatedActuatorChannels(repository, connectedChannels).ToArray();
        var sensorChannels = CollectRelatedSensorChannels(repository, connectedChannels).ToArray();

        // Each sensor channel yields at most one entry. For example, with two sensor channels
        // where only one shares a mapping, the result is one entry and one debug line for the
        // other.
        if (mappingActuatorInfo is not null && mappingSensorInfo is null && sensorChannels.Any())
        {
            foreach (var sensorChannel in sensorChannels)
            {
                var otherChannelInformation = dualTecInformationService.GetSensorInformation(sensorChannel);
                if (otherChannelInformation is not null)
                {
                    var mostMatchingMapping = FindMostMatchingMapping(mappingActuatorInfo, otherChannelInformation);
                    if (mostMatchingMapping is not null)
                    {
                        yield return new ConnectionInformation(mappingActuatorInfo, mostMatchingMapping, otherChannelInformation);
                        continue;
                    }
                }

                // Reached when the sensor channel has no sensor information itself, or when the
                // two sides share no mapping.
                Log.Debug($"Failed to find a matching dual tec mapping for '{mappingActuatorInfo.DualTecChannelUrn}' and '{mappingActuatorInfo.DualTecStyleUrn}' for the connection of '{mappingActuatorInfo.Connectable?.EntityName}' to '{sensorChannel.EntityName}'.");
            }
        }
        else if (mappingSensorInfo is not null && mappingActuatorInfo is null && actuatorChannels.Any())
        {
            // Nothing is yielded in this branch.
            Log.Debug("ChannelMappings from a device used as sensor and connected to a channelview will be processed by the 'ChannelviewConnectionEvaluator'.");
        }
        else
        {
            // Reached when the mapping has both kinds of information or neither. It is also
            // reached when the matching side has no channels, for example an actuator-only mapping
            // whose connected channels are all actuators.
            Log.Debug("There is currently no channel mapping supported which has sensor and actuator information.");
            yield break;
        }
    }

    private IMappingInformation? FindMostMatchingMapping(IDualTecChannelInformation actuator, IDualTecChannelInformation sensor)
    {
        // Takes the first actuator mapping, in the actuator's order, that has an equal mapping on
        // the sensor side. The "most matching" result is therefore simply the first match found.
        var commonMappings = actuator.Mappings.FirstOrDefault(actuatorMapping => sensor.Mappings.Any(sensorMapping => MappingEquals(actuatorMapping, sensorMapping)));

        if (commonMappings is null)
        {
            return null;
        }

        return new CommissioningMappingInformation(commonMappings);
    }

    /// <summary>
    /// Two mappings are equal only when all five URNs are equal: function, actuator channel,
    /// actuator style, sensor channel and sensor style.
    /// </summary>
    private static readonly Func<IPackageDualTecMapping, IPackageDualTecMapping, bool> MappingEquals = (first, second) => first.FunctionUrn == second.FunctionUrn && first.ActuatorChannelUrn == second.ActuatorChannelUrn && first.ActuatorStyleUrn == second.ActuatorStyleUrn && first.SensorChannelUrn == second.SensorChannelUrn && first.SensorStyleUrn == second.SensorStyleUrn;

    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChannelMappingConnectionEvaluator));

    private readonly ICurrentProjectProvider currentProjectProvider;
    private readonly IObvobexChannelMappingParameterReadOnlyInvestigator obvobexChannelMappingParameterReadOnlyInvestigator;
    private readonly IDualTecInformationService dualTecInformationService;
    private readonly IChannelConnectorConnectableProvider channelConnectorConnectableProvider;

    /// <summary>
    /// A channel is kept when validate accepts it directly. Otherwise it is kept only when the
    /// provider finds a related channel mapping and validate accepts that mapping. Input order is
    /// preserved, and evaluation is lazy.
    /// </summary>
    private IEnumerable<IChannelModel> CollectRelatedChannels(IRepository repository, Predicate<IChannelConnectorConnectable> validate, params IChannelModel[] connectedChannels)
    {
        foreach (var connectedChannel in connectedChannels)
        {
            if (!validate(connectedChannel))
            {
                var associatedDeviceChannelMapping = channelConnectorConnectableProvider.GetRelatedChannelMapping(connectedChannel, repository);

                if (associatedDeviceChannelMapping is null || !validate(associatedDeviceChannelMapping))
                {
                    continue;
                }
            }

            yield return connectedChannel;
        }
    }

    private IEnumerable<IChannelModel> CollectRelatedActuatorChannels(IRepository repository, params IChannelModel[] connectedChannels)
    {
        // Accepts a connectable only if the service returns actuator information for it.
        return CollectRelatedChannels(repository, connectable => dualTecInformationService.GetActuatorInformation(connectable) is not null, connectedChannels);
    }

    private IEnumerable<IChannelModel> CollectRelatedSensorChannels(IRepository repository, params IChannelModel[] connectedChannels)
    {
        // Accepts a connectable only if the service returns sensor information for it.
        return CollectRelatedChannels(repository, connectable => dualTecInformationService.GetSensorInformation(connectable) is not null, connectedChannels);
    }
}
