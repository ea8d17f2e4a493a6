/*
 * Manages channel connectors for the currently opened project: it creates them with a function URN
 * and sensor and actuator classification parameters, links and unlinks channels and channel
 * mappings, and finds connectors that fit a mapping and a set of channels. Connectors live as
 * children of the opened project under QualifiedName.ChannelConnectors. Links to channels and to
 * channel mappings use two separate association names, chosen by the runtime type of each
 * connectable. Classifications are stored as strings through one shared TypeConverter, so values
 * written by Create are the ones the lookup methods later compare.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Models;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    public class ChannelConnectorOperationsService : IChannelConnectorOperationsService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChannelConnectorOperationsService));
        /// <summary>
        /// Converts DualTecChannelClassification values to the strings stored in connector
        /// parameters and back; both Create and the lookups rely on this one converter so stored
        /// strings round-trip.
        /// </summary>
        private static readonly TypeConverter ChannelClassificationConverter = TypeDescriptor.GetConverter(typeof(DualTecChannelClassification));

        private readonly ICurrentProjectProvider currentProjectProvider;
        /// <summary>
        /// Factory that builds a connector object for a freshly generated id; the object is not in
        /// the repository until repository.Create is called.
        /// </summary>
        private readonly Func<IIdObject, IChannelConnector> channelConnectorCreator;
        private readonly IPropertyValidator nameValidator;
        private readonly IDualTecInformationService dualTecInformationService;

        private readonly IChannelConnectorParameterInvestigator channelConnectorParameterInvestigator;

        public ChannelConnectorOperationsService(
            ICurrentProjectProvider currentProjectProvider,
            Func<IIdObject, IChannelConnector> channelConnectorCreator,
            IPropertyValidator nameValidator,
            IChannelConnectorParameterInvestigator channelConnectorParameterInvestigator,
            IDualTecInformationService dualTecInformationService)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.channelConnectorCreator = channelConnectorCreator;
            this.nameValidator = nameValidator;
            this.dualTecInformationService = dualTecInformationService;
            this.channelConnectorParameterInvestigator = channelConnectorParameterInvestigator;
        }

        /// <summary>
        /// Returns null if no project is open, if any of the three parameters is missing on the new
        /// connector, or if either classification converts to a null string. In those cases the
        /// built connector is never passed to repository.Create. When a project is open but a step
        /// fails, both debug messages below are written.
        /// </summary>
        public IChannelConnector Create(IRepository repository, IMappingInformation mapping, params IChannelConnectorConnectable[] channels)
        {
            var currentProject = currentProjectProvider.GetCurrentOpenedProject();
            if (currentProject != null)
            {
                var newConnector = channelConnectorCreator(IdObject.CreateNewId(currentProject, QualifiedName.ChannelConnectors));
                // The logical name is made unique against the names of all connectors already in
                // the opened project, using "ChannelConnector" as the base.
                newConnector.LogicalName = nameValidator.CreateLogicalName(GetExistingNames(repository), "ChannelConnector");
                var functionUrnParameter = this.channelConnectorParameterInvestigator.GetFunctionUrn(newConnector);

                if (functionUrnParameter != null)
                {
                    var sensorClassificationParameter = this.channelConnectorParameterInvestigator.GetSensorClassification(newConnector);
                    if (sensorClassificationParameter != null)
                    {
                        var sensorClassification = ChannelClassificationConverter.ConvertToString(mapping.SensorChannelClassification);
                        if (sensorClassification != null)
                        {
                            var actuatorClassificationParameter = this.channelConnectorParameterInvestigator.GetActuatorClassification(newConnector);
                            if (actuatorClassificationParameter != null)
                            {
                                var actuatorClassification = ChannelClassificationConverter.ConvertToString(mapping.ActuatorChannelClassification);
                                if (actuatorClassification != null)
                                {
                                    // Values are written only after all three parameters were
                                    // found and both conversions succeeded, so a connector is
                                    // never stored with only some of them set.
                                    functionUrnParameter.SetValue(mapping.FunctionUrn);
                                    sensorClassificationParameter.SetValue(sensorClassification);
                                    actuatorClassificationParameter.SetValue(actuatorClassification);

                                    // The connector is stored before the associations are made,
                                    // because each association refers to it.
                                    repository.Create(newConnector);
                                    CreateConnectorAssociations(repository, channels, newConnector);

                                    return newConnector;
                                }
                            }
                        }
                    }
                }

                Log.Debug($"Failed to create or set parameters of channel connector for {mapping.FunctionUrn}" +
                          $"(sensor {mapping.SensorChannelClassification}" +
                          $"|actuator {mapping.ActuatorChannelClassification}.");
            }

            Log.Debug($"Failed to create new channel connector for {mapping.FunctionUrn}" +
                      $"(sensor {mapping.SensorChannelClassification}" +
                      $"|actuator {mapping.ActuatorChannelClassification}.");
            return null;
        }

        /// <summary>
        /// Adds associations only; the connector's parameters are not checked against the
        /// connectables.
        /// </summary>
        public void Connect(IRepository repository, IChannelConnector existingConnector, params IChannelConnectorConnectable[] connectives)
        {
            CreateConnectorAssociations(repository, connectives, existingConnector);
        }

        /// <summary>
        /// Removes each given connectable's association, then deletes the whole connector if it no
        /// longer holds at least one sensor and at least one actuator. Example: a connector with
        /// sensors S1, S2 and actuator A1; disconnecting A1 leaves no actuator, so the connector is
        /// deleted, while disconnecting S1 keeps it.
        /// </summary>
        public void Disconnect(IRepository repository, IChannelConnector existingConnector, params IChannelConnectorConnectable[] connectives)
        {
            foreach (var connectable in connectives)
            {
                // A channel model is tested before a channel mapping; anything else is only
                // logged.
                if (connectable is IChannelModel channel)
                {
                    repository.DeleteAssociation(existingConnector, channel, QualifiedName.ChannelConnectorToChannelAssociation);
                }
                else if (connectable is IChannelMappingModel channelMapping)
                {
                    repository.DeleteAssociation(existingConnector, channelMapping, QualifiedName.ChannelConnectorToChannelMappingAssociation);
                }
                else
                {
                    Log.Debug($"Unable to disconnect '{connectable.EntityName}' from '{existingConnector.EntityName}'.");
                }
            }

            // The remaining channels are filtered against the connectives as well. The result
            // therefore does not depend on whether the repository already reflects the deletions
            // above.
            var sensorsNotToDisconnect = this.GetSensorChannels(repository, existingConnector)?.Where(channel => !connectives.Contains(channel)).ToArray() ?? Array.Empty<IChannelConnectorConnectable>();
            var actuatorsNotToDisconnect = this.GetActuatorChannels(repository, existingConnector)?.Where(channel => !connectives.Contains(channel)).ToArray() ?? Array.Empty<IChannelConnectorConnectable>();

            if (sensorsNotToDisconnect.IsEmpty() || actuatorsNotToDisconnect.IsEmpty())
            {
                repository.Delete(existingConnector);
            }
        }

        /// <summary>
        /// Returns null, not an empty sequence, when no project is open; callers in this class use
        /// ?. for that case.
        /// </summary>
        public IEnumerable<IChannelConnector> GetAllChannelConnectors(IRepository repository)
        {
            var currentProject = currentProjectProvider.GetCurrentOpenedProject();
            if (currentProject != null)
            {
                return repository.GetChildCollection<IChannelConnector>(currentProject, QualifiedName.ChannelConnectors);
            }

            Log.Debug("Failed to get opened project.");
            return null;
        }

        /// <summary>
        /// Gathers connectors associated with any of the connectables under
        /// QualifiedName.ChannelConnectors. A connector linked to several of them appears once per
        /// link, because duplicates are not removed.
        /// </summary>
        public IEnumerable<IChannelConnector> GetChannelConnectors(IRepository repository, params IChannelConnectorConnectable[] connectives)
        {
            var connectors = new List<IChannelConnector>();
            foreach (var connectable in connectives)
            {
                var channelConnectors = repository.GetAssociatedEntities<IChannelConnector>(connectable, QualifiedName.ChannelConnectors);
                if (channelConnectors != null)
                {
                    connectors.AddRange(channelConnectors);
                }
            }

            return connectors;
        }

        /// <summary>
        /// Passes GetActuatorChannels as the selector, so only the connector's actuator channels
        /// must lie within neededActuators.
        /// </summary>
        public IChannelConnector GetConnectorWithMatchingActuators(IRepository repository, IMappingInformation mapping, params IChannelConnectorConnectable[] neededActuators)
        {
            return GetConnectorWithMatchingChannels(repository, mapping, GetActuatorChannels, neededActuators);
        }

        /// <summary>
        /// Same search as above, but only the connector's sensor channels must lie within
        /// neededSensors.
        /// </summary>
        public IChannelConnector GetConnectorWithMatchingSensors(IRepository repository, IMappingInformation mapping, params IChannelConnectorConnectable[] neededSensors)
        {
            return GetConnectorWithMatchingChannels(repository, mapping, GetSensorChannels, neededSensors);
        }

        /// <summary>
        /// Keeps the connected channels and mappings that dualTecInformationService reports as
        /// actuators.
        /// </summary>
        public IEnumerable<IChannelConnectorConnectable> GetActuatorChannels(IRepository repository, IChannelConnector channelConnector)
        {
            return GetChannelsByCondition(repository, channelConnector, channelModel => dualTecInformationService.IsActuator(channelModel));
        }

        public IEnumerable<IChannelConnectorConnectable> GetSensorChannels(IRepository repository, IChannelConnector channelConnector)
        {
            return GetChannelsByCondition(repository, channelConnector, channelModel => dualTecInformationService.IsSensor(channelModel));
        }

        /// <summary>
        /// Reads the stored string and converts it back. A missing parameter, a null value or a
        /// conversion result of another type yields default(DualTecChannelClassification).
        /// </summary>
        public DualTecChannelClassification GetSensorClassification(IChannelConnector connector)
        {
            var sensorClassification = this.channelConnectorParameterInvestigator.GetSensorClassification(connector)?.ValueString;
            return (sensorClassification != null ? ChannelClassificationConverter.ConvertFromString(sensorClassification) : null) is DualTecChannelClassification result ? result : default;
        }

        public DualTecChannelClassification GetActuatorClassification(IChannelConnector connector)
        {
            var actuatorClassification = this.channelConnectorParameterInvestigator.GetActuatorClassification(connector)?.ValueString;
            return (actuatorClassification != null ? ChannelClassificationConverter.ConvertFromString(actuatorClassification) : null) is DualTecChannelClassification result ? result : default;
        }

        /// <summary>
        /// Takes the classification from the first sensor mapping the information service reports
        /// for the connectable. It yields default when that service returns null or no mappings;
        /// the repository argument is not read.
        /// </summary>
        public DualTecChannelClassification GetSensorClassification(IRepository repository, IChannelConnectorConnectable sensor)
        {
            var mappingInformation = this.dualTecInformationService.GetSensorMappings(sensor)?.FirstOrDefault();
            return mappingInformation?.SensorChannelClassification ?? default;
        }

        /// <summary>
        /// Mirrors the sensor overload, using the first actuator mapping and its
        /// ActuatorChannelClassification.
        /// </summary>
        public DualTecChannelClassification GetActuatorClassification(IRepository repository, IChannelConnectorConnectable sensor)
        {
            var mappingInformation = this.dualTecInformationService.GetActuatorMappings(sensor)?.FirstOrDefault();
            return mappingInformation?.ActuatorChannelClassification ?? default;
        }

        /// <summary>
        /// Yields an empty set when no project is open, so CreateLogicalName then sees no existing
        /// names.
        /// </summary>
        private HashSet<string> GetExistingNames(IRepository repository)
        {
            var result = new HashSet<string>();
            GetAllChannelConnectors(repository)?.ForEach(item => result.Add(item.LogicalName));

            return result;
        }

        /// <summary>
        /// An iterator, so the repository is queried only when the result is first enumerated, not
        /// when the method is called. Channel models come first, then channel mappings, and both
        /// are copied into one array before the condition is applied.
        /// </summary>
        private IEnumerable<IChannelConnectorConnectable> GetChannelsByCondition(
            IRepository repository,
            IChannelConnector channelConnector,
            Predicate<IChannelConnectorConnectable> condition)
        {
            var connectedSensorAndActuatorChannels = GetAssociatedConnectables<IChannelModel>(repository, QualifiedName.ChannelConnectorToChannelAssociation, channelConnector)
                .ToArray()
                .Cast<IChannelConnectorConnectable>()
                .Concat(GetAssociatedConnectables<IChannelMappingModel>(repository, QualifiedName.ChannelConnectorToChannelMappingAssociation, channelConnector).ToArray())
                .ToArray();

            foreach (var channel in connectedSensorAndActuatorChannels)
            {
                if (condition(channel))
                {
                    yield return channel;
                }
            }
        }

        private IEnumerable<TConnectable> GetAssociatedConnectables<TConnectable>(IRepository repository, QualifiedName qualifiedName,
            IChannelConnector channelConnector) where TConnectable : class, IChannelConnectorConnectable
        {
            // A null result from the repository becomes an empty array, so callers can always
            // enumerate.
            return repository.GetAssociatedEntities<TConnectable>(channelConnector, qualifiedName)?.ToArray() ?? Array.Empty<TConnectable>();
        }

        /// <summary>
        /// Yields connectors whose stored function URN equals the mapping's URN with string.Equals,
        /// which is ordinal and case-sensitive. Their stored sensor and actuator classifications
        /// must also convert to exactly the mapping's values. Example: a mapping with URN "u",
        /// sensor X and actuator Y matches only connectors storing "u", X and Y. A connector
        /// missing any of the three parameters is skipped.
        /// </summary>
        private IEnumerable<IChannelConnector> GetChannelConnectors(IRepository repository, IMappingInformation mapping)
        {
            var allChannelConnectors = GetAllChannelConnectors(repository)?.ToArray();
            if (allChannelConnectors != null)
            {
                foreach (var connector in allChannelConnectors)
                {
                    var connectorUrn = this.channelConnectorParameterInvestigator.GetFunctionUrn(connector)?.ValueString;
                    if (connectorUrn != null && connectorUrn.Equals(mapping.FunctionUrn))
                    {
                        var connectorSensorClassification = this.channelConnectorParameterInvestigator.GetSensorClassification(connector)?.ValueString;
                        if (connectorSensorClassification != null)
                        {
                            if (ChannelClassificationConverter.ConvertFromString(connectorSensorClassification) is DualTecChannelClassification connectorSensorChannelClassification &&
                                connectorSensorChannelClassification == mapping.SensorChannelClassification)
                            {
                                var connectorActuatorClassification = this.channelConnectorParameterInvestigator.GetActuatorClassification(connector)?.ValueString;
                                if (connectorActuatorClassification != null)
                                {
                                    if (ChannelClassificationConverter.ConvertFromString(connectorActuatorClassification) is DualTecChannelClassification connectorActuatorChannelClassification &&
                                        connectorActuatorChannelClassification == mapping.ActuatorChannelClassification)
                                    {
                                        yield return connector;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the only match, or the first one with a debug message when several match, or
        /// null when none match. Despite its name, neededActuators holds whichever channel kind the
        /// selector returns.
        /// </summary>
        private IChannelConnector GetConnectorWithMatchingChannels(
            IRepository repository,
            IMappingInformation mapping,
            Func<IRepository, IChannelConnector, IEnumerable<IChannelConnectorConnectable>> getConnectorChannels,
            params IChannelConnectorConnectable[] neededActuators)
        {
            var foundConnectors = GetConnectorsWithMatchingChannels(repository, mapping, getConnectorChannels, neededActuators?.ToArray() ?? Array.Empty<IChannelConnectorConnectable>())?.ToArray();
            if (foundConnectors != null)
            {
                if (foundConnectors.Length == 1)
                {
                    return foundConnectors.First();
                }

                if (foundConnectors.Length > 1)
                {
                    Log.Debug($"Found too many matching connectors for '{mapping.FunctionUrn}" +
                              $"(sensor {mapping.SensorChannelClassification}" +
                              $"|actuator {mapping.ActuatorChannelClassification})'.\n" +
                              "Returning first matching connector");
                    return foundConnectors.FirstOrDefault();
                }
            }

            return null;
        }

        /// <summary>
        /// A connector qualifies when every channel of the selected kind it holds is in the needed
        /// set, which is a subset test, not equality. Example: needed {S1, S2}; a connector holding
        /// {S1} qualifies, and so does one holding none of that kind, but one holding {S1, S3} does
        /// not. Connectors are first narrowed to those matching the mapping's URN and
        /// classifications.
        /// </summary>
        private IEnumerable<IChannelConnector> GetConnectorsWithMatchingChannels(
            IRepository repository,
            IMappingInformation mapping,
            Func<IRepository, IChannelConnector, IEnumerable<IChannelConnectorConnectable>> getConnectorChannels,
            params IChannelConnectorConnectable[] neededSensors)
        {
            var channelConnectors = GetChannelConnectors(repository, mapping)?.ToArray();
            if (channelConnectors != null)
            {
                foreach (var channelConnector in channelConnectors)
                {
                    var allSensorForConnectorButNotNeeded = getConnectorChannels(repository, channelConnector)?.Where(sensor => !neededSensors.Contains(sensor)).ToArray();
                    if (allSensorForConnectorButNotNeeded != null)
                    {
                        if (allSensorForConnectorButNotNeeded.IsEmpty())
                        {
                            yield return channelConnector;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A channel mapping is tested before a channel model here, so an object implementing both
        /// interfaces is linked as a mapping.
        /// </summary>
        private void CreateConnectorAssociation(IRepository repository, IChannelConnectorConnectable channelConnectorConnectable, IChannelConnector connector)
        {
            if (channelConnectorConnectable is IChannelMappingModel channelMapping)
            {
                repository.CreateAssociation(connector, channelMapping, QualifiedName.ChannelConnectorToChannelMappingAssociation);
            }
            else if (channelConnectorConnectable is IChannelModel channelModel)
            {
                repository.CreateAssociation(connector, channelModel, QualifiedName.ChannelConnectorToChannelAssociation);
            }
            else
            {
                Log.Debug($"Unable to connect '{channelConnectorConnectable.EntityName}' with '{connector.EntityName}'.");
            }
        }

        /// <summary>
        /// Links each connectable in array order with no duplicate check; connectables of other
        /// types are logged and skipped, and the loop goes on.
        /// </summary>
        private void CreateConnectorAssociations(
            IRepository repository,
            IChannelConnectorConnectable[] connectives,
            IChannelConnector createdConnector)
        {
            foreach (var channelConnector in connectives)
            {
                CreateConnectorAssociation(repository, channelConnector, createdConnector);
            }
        }
    }
}
