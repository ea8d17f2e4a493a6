/*
 * Works out which package mappings belong to one channel connector by matching the connector's
 * channel and style URNs against each mapping's sensor and actuator URNs. The constructor stores
 * the caller's mappings in lambdas, and the URNs are read from the parameter investigator each
 * time a list is requested, so later URN changes show up in the results. ChannelInformation gets a
 * lambda that returns the sensor matches followed by the actuator matches, with duplicates
 * removed. ActuatorMappings and SensorMappings run the matching again on every access.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Services.PersistenceInformation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Contracts.Mapping;
    using Contracts.Services;
    using Contracts.Services.PersistenceInformation;
    using Core.Contracts;
    using Universal.Extensions;

    public class DualTecInformationConnectable : IDualTecInformationConnectable
    {
        /// <summary>
        /// Recomputed on each read of ActuatorMappings, with both URNs fetched again each time.
        /// </summary>
        private readonly Func<IEnumerable<IPackageDualTecMapping>> actuatorMappings;
        private readonly Func<IEnumerable<IPackageDualTecMapping>> sensorMappings;

        public DualTecInformationConnectable(IDualTecInformationParameterInvestigator dualTecInformationParameterInvestigator,
            Func<IChannelConnectorConnectable, Func<IEnumerable<IPackageDualTecMapping>>, IDualTecChannelInformation> dualTecChannelInformationCreator, 
            IChannelConnectorConnectable connectable, params IPackageDualTecMapping[] mappings)
        {
            // The creator receives a lambda rather than a fixed array, so each call re-reads the
            // URNs. Distinct keeps a mapping whose sensor and actuator URNs both match from
            // appearing twice.
            ChannelInformation = 
                dualTecChannelInformationCreator(connectable, () => GetSensorMappings(() => dualTecInformationParameterInvestigator.GetChannelUrn(connectable)?.ValueString, 
                                                                                      () => dualTecInformationParameterInvestigator.GetStyleUrn(connectable)?.ValueString, mappings)
                                                                          .Concat(GetActuatorMappings(() => dualTecInformationParameterInvestigator.GetChannelUrn(connectable)?.ValueString, 
                                                                                                      () => dualTecInformationParameterInvestigator.GetStyleUrn(connectable)?.ValueString, mappings)).Distinct().ToArray());
            
            actuatorMappings = () => GetActuatorMappings(() => dualTecInformationParameterInvestigator.GetChannelUrn(connectable)?.ValueString, 
                                                         () => dualTecInformationParameterInvestigator.GetStyleUrn(connectable)?.ValueString, mappings);
            
            sensorMappings = () => GetSensorMappings(() => dualTecInformationParameterInvestigator.GetChannelUrn(connectable)?.ValueString, 
                                                     () => dualTecInformationParameterInvestigator.GetStyleUrn(connectable)?.ValueString, mappings);
        }

        public IDualTecChannelInformation ChannelInformation { get; internal set; }

        public IEnumerable<IPackageDualTecMapping> ActuatorMappings => actuatorMappings();
        public IEnumerable<IPackageDualTecMapping> SensorMappings => sensorMappings();
        
        private IEnumerable<IPackageDualTecMapping> GetActuatorMappings(
            Func<string> getChannelUrn, 
            Func<string> getStyleUrn, 
            IPackageDualTecMapping[] mappings)
        {
            var channelUrn = getChannelUrn();
            var styleUrn = getStyleUrn();
            // A missing channel or style URN on the connector means nothing can match, so an empty
            // array is returned without scanning the mappings.
            if (channelUrn == null || styleUrn == null) return Array.Empty<IPackageDualTecMapping>();
            // The filter is deferred and runs when the caller enumerates. The URNs are already
            // fixed at this point. For example, with channel "a" and style "b", a mapping whose
            // ActuatorChannelUrn is "a" and ActuatorStyleUrn is "b" is kept.
            return mappings.Where(mapping => IsActuatorMapping(mapping, channelUrn, styleUrn));
        }

        private IEnumerable<IPackageDualTecMapping> GetSensorMappings(
            Func<string> getChannelUrn, 
            Func<string> getStyleUrn, 
            IPackageDualTecMapping[] mappings)
        {
            var channelUrn = getChannelUrn();
            var styleUrn = getStyleUrn();
            if (channelUrn == null || styleUrn == null) return Array.Empty<IPackageDualTecMapping>();
            // Same matching as the actuator side, but compared against the mapping's sensor URNs.
            return mappings.Where(mapping => IsSensorMapping(mapping, channelUrn, styleUrn));
        }

        private bool IsActuatorMapping(IPackageDualTecMapping mapping, string channelUrn, string styleUrn)
        {
            // A URN that passed the null check but is empty or whitespace still rejects every
            // mapping. Both mapping URNs must equal the connector's URNs exactly, with
            // case-sensitive ordinal comparison.
            return HasValidUrns(channelUrn, styleUrn) &&
                   mapping.ActuatorChannelUrn.Equals(channelUrn) && mapping.ActuatorStyleUrn.Equals(styleUrn);
        }

        private bool IsSensorMapping(IPackageDualTecMapping mapping, string channelUrn, string styleUrn)
        {
            return HasValidUrns(channelUrn, styleUrn) &&
                   mapping.SensorChannelUrn.Equals(channelUrn) && mapping.SensorStyleUrn.Equals(styleUrn);
        }

        private bool HasValidUrns(string channelUrn, string styleUrn)
        {
            return !string.IsNullOrWhiteSpace(channelUrn) && !string.IsNullOrWhiteSpace(styleUrn);
        }
    }
}
