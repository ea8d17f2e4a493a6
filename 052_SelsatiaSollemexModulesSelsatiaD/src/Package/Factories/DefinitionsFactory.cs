/*
 * Turns a set of raw definition models into one PackageDefinitionsModel by pooling each kind of
 * entry across all inputs and handing it to a matching injected sub-factory. The sub-factories run
 * in dependency order: value subtypes and value types first, then data points built against them,
 * then channels built against the data points, and finally components built against channels and
 * channel templates. Alarm components take a separate path: this class merges them itself, keyed
 * by URN, without a sub-factory.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    public class DefinitionsFactory : IDefinitionsFactory
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DefinitionsFactory));
        private readonly IDefinitionsSubFactory<ISubtypeDefinition, RawDefinitionsModel.SubType> definitionValueSubTypesFactory;
        private readonly IDefinitionsSubFactory<IValueDefinition, RawDefinitionsModel.Value> definitionValueTypesFactory;
        private readonly IDefinitionsSubFactory<IDataPointDefinition, RawDefinitionsModel.DataPoint> definitionDatapointsFactory;
        private readonly IDefinitionsSubFactory<IChannelDefinition, RawDefinitionsModel.Channel> definitionChannelsFactory;
        private readonly IDefinitionsSubFactory<IChannelTemplateDefinition, RawDefinitionsModel.ComponentChannelTemplate> definitionChannelTemplatesFactory;
        private readonly IDefinitionsSubFactory<IComponentDefinition, RawDefinitionsModel.Component> definitionComponentsFactory;
        
        /// <summary>
        /// Stores the six sub-factories as given; there are no null checks, so a missing dependency
        /// only shows up when Create calls it.
        /// </summary>
        public DefinitionsFactory(IDefinitionsSubFactory<ISubtypeDefinition, RawDefinitionsModel.SubType> definitionValueSubTypesFactory, 
                                IDefinitionsSubFactory<IValueDefinition, RawDefinitionsModel.Value> definitionValueTypesFactory, 
                                IDefinitionsSubFactory<IDataPointDefinition, RawDefinitionsModel.DataPoint> definitionDatapointsFactory, 
                                IDefinitionsSubFactory<IChannelDefinition, RawDefinitionsModel.Channel> definitionChannelsFactory, 
                                IDefinitionsSubFactory<IChannelTemplateDefinition, RawDefinitionsModel.ComponentChannelTemplate> definitionChannelTemplatesFactory, 
                                IDefinitionsSubFactory<IComponentDefinition, RawDefinitionsModel.Component> definitionComponentsFactory)
        {
            this.definitionValueSubTypesFactory = definitionValueSubTypesFactory;
            this.definitionValueTypesFactory = definitionValueTypesFactory;
            this.definitionDatapointsFactory = definitionDatapointsFactory;
            this.definitionChannelsFactory = definitionChannelsFactory;
            this.definitionChannelTemplatesFactory = definitionChannelTemplatesFactory;
            this.definitionComponentsFactory = definitionComponentsFactory;
        }

        /// <summary>
        /// Each sub-factory receives the flattened entries of one kind from every raw model, so
        /// entries from several packages are combined before any lookup happens.
        /// </summary>
        public PackageDefinitionsModel Create(IEnumerable<RawDefinitionsModel> definitionsRawModels)
        {
            // The input is enumerated once per entry kind and again for alarm components, so a
            // lazy sequence is materialised once here; an array is reused as is. A null argument
            // throws from ToArray.
            var definitions = definitionsRawModels as RawDefinitionsModel[] ?? definitionsRawModels.ToArray();
            // Subtypes and value types have no dependencies, so they are built first; the data
            // point step needs both results.
            var definitionValueSubTypes = definitionValueSubTypesFactory.Create(
            definitions.SelectMany(definitionModel => definitionModel.SubTypes));

            var definitionValueTypes = definitionValueTypesFactory.Create(
                definitions.SelectMany(definitionModel => definitionModel.Values));

            // Data points are created after value types and subtypes because both results are
            // passed in alongside the raw data points.
            var dataPoints = definitionDatapointsFactory.Create(
                definitions.SelectMany(definitionModel => definitionModel.DataPoints),
                definitionValueTypes,
                definitionValueSubTypes);

            // Channels depend only on the finished data points.
            var channels = definitionChannelsFactory.Create(
                definitions.SelectMany(definitionModel => definitionModel.Channels),
                dataPoints);

            // Channel templates take no prior results, but they must exist before components are
            // built.
            var channelTemplates = definitionChannelTemplatesFactory.Create(
                definitions.SelectMany(definitionModel => definitionModel.ChannelTemplates));

            // Components are last because they take both the built channels and the channel
            // templates.
            var components = definitionComponentsFactory.Create(
                definitions.SelectMany(definitionModel => definitionModel.Components),
                channels,
                channelTemplates);

            var alarmComponents = EvaluateAlarmComponents(definitions);

            return new PackageDefinitionsModel(
                alarmComponents,
                components,
                channels,
                channelTemplates,
                dataPoints,
                definitionValueTypes,
                definitionValueSubTypes);
        }

        /// <summary>
        /// Merges alarm components across all raw models into one dictionary keyed by URN. The
        /// first component seen for a URN wins: if models A and B both declare URN "x", only A's
        /// component and its channels are kept, and B's is skipped entirely rather than merged.
        /// </summary>
        private IDictionary<string, PackageDefinitionsModel.AlarmComponent> EvaluateAlarmComponents(IEnumerable<RawDefinitionsModel> definitionsItemModels)
        {
            IDictionary<string, PackageDefinitionsModel.AlarmComponent> alarmComponents = new Dictionary<string, PackageDefinitionsModel.AlarmComponent>();

            foreach (var definitionsItemModel in definitionsItemModels)
            {
                foreach (var alarmComponent in definitionsItemModel.AlarmComponents)
                {
                    if (!alarmComponents.ContainsKey(alarmComponent.Urn))
                    {
                        // Within a component, channels are also deduplicated, keyed by TypeUrn.
                        IDictionary<string, PackageDefinitionsModel.AlarmComponentChannel> channels = new Dictionary<string, PackageDefinitionsModel.AlarmComponentChannel>();

                        foreach (var channel in alarmComponent.Channels)
                        {
                            // Channels with no TypeUrn are dropped, and a repeated TypeUrn keeps
                            // the first channel, so three channels typed "t", "t" and null yield
                            // one entry.
                            if (channel.TypeUrn != null && !channels.ContainsKey(channel.TypeUrn))
                            {
                                // Missing optional flags default to disabled and hidden, and a
                                // missing count defaults to 1.
                                channels.Add(channel.TypeUrn,
                                    new PackageDefinitionsModel.AlarmComponentChannel(
                                        channel.Name,
                                        channel.FieldType,
                                        channel.FieldHandlerName,
                                        channel.TypeUrn,
                                        channel.Enable ?? false,
                                        channel.Visible ?? false,
                                        channel.Count ?? 1));
                            }
                        }

                        // The component receives the values of the channel dictionary, not the raw
                        // channel list, so dropped and duplicate channels never reach the model.
                        alarmComponents.Add(alarmComponent.Urn, new PackageDefinitionsModel.AlarmComponent(alarmComponent.Urn, alarmComponent.Name, channels.Values));
                    }
                }
            }
            
            return alarmComponents;
        }
    }
}
