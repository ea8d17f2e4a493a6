/*
 * Converts device commissioning state entities between their XML form and the in-memory model.
 * Create builds a model from a syndication item's id and parses into it. Serialize writes the
 * device id, an optional version and one ComponentState element per component with
 * version-specific attributes. Parsing reads the version, defaulting to major 1, and builds a
 * component state per XML element through a factory indexed by that major version. It then merges
 * into the model's existing collection: matching ids are updated, absent ids removed and new ids
 * appended. CreateXmlByVersion and CreateConfigurationByVersion write and read the per-component
 * attributes as mirror images.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Autofac.Features.Indexed;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Commissioning.Interfaces;
    using Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Types;

    public class DeviceCommissioningStateModelParser : EntityParserBase
    {
        private readonly Func<IIdObject, IDeviceCommissioningState> createDeviceCommissioningState;
        /// <summary>
        /// Component-state factories are keyed by JSON major version. The index is consulted during
        /// parsing, so a major version without a registered factory makes parsing fail.
        /// </summary>
        private readonly IIndex<int, Func<string, IComponentConfigurationState>> createComponentConfigurationState;

        /// <summary>
        /// Used when the XML has no Version node, so such documents are read as major version 1.
        /// </summary>
        private static readonly Version JsonMinVersion = new Version(1, 0);

        public DeviceCommissioningStateModelParser(
            Func<XElement, IXmlInterpreter> xmlInterpreterCreator,
            Func<IIdObject, IDeviceCommissioningState> createDeviceCommissioningState,
            IIndex<int, Func<string, IComponentConfigurationState>> createComponentConfigurationState,
            ITemplateFetcher templateFetcher = null)
            : base(xmlInterpreterCreator, templateFetcher)
        {
            this.createDeviceCommissioningState = createDeviceCommissioningState;
            this.createComponentConfigurationState = createComponentConfigurationState;
        }

        public override EntityType Category => EntityType.DeviceCommissioningState;

        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = this.createDeviceCommissioningState(syndicationItem.Id);
            this.Parse(model, syndicationItem);

            return model;
        }

        public override XNode Serialize(IServiceObject model)
        {
            // Anything that is not a device commissioning state is rejected before any XML is
            // written.
            if (!(model is IDeviceCommissioningState deviceCommissioningState))
            {
                throw new ArgumentNullException(nameof(model));
            }

            var xmlInterpreter = this.BeginSerialize(model);

            xmlInterpreter.SetNode(nameof(deviceCommissioningState.DeviceId), deviceCommissioningState.DeviceId);
            // The Version node is written only when a version is known; on parse, its absence
            // means major version 1.
            if (deviceCommissioningState.JsonVersion != null)
            {
                xmlInterpreter.SetNode("Version", deviceCommissioningState.JsonVersion.ToShortString());
            }

            var newStatesNode = new XElement(XmlNamespace.Configuration + "ComponentStates");

            // A null collection is written as an empty ComponentStates element.
            var states = deviceCommissioningState.ComponentConfigurationStates?.ToArray() ?? Array.Empty<IComponentConfigurationState>();

            foreach (var componentState in states)
            {
                newStatesNode.Add(
                    new XElement(
                        XmlNamespace.Configuration + "ComponentState",
                        new XAttribute("Id", componentState.ComponentId),
                        this.CreateXmlByVersion(componentState).ToArray()));
            }

            // The existing ComponentStates node is replaced wholesale, so none of its previous
            // children remain.
            xmlInterpreter.GetNode("ComponentStates").ReplaceWith(newStatesNode);

            return xmlInterpreter.XmlFile;
        }

        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            if (!(model is IDeviceCommissioningState deviceCommissioningState))
            {
                throw new ArgumentNullException(nameof(model));
            }

            deviceCommissioningState.DeviceId = xmlInterpreter.GetNodeValue(nameof(deviceCommissioningState.DeviceId));

            var versionString = xmlInterpreter.GetNodeValue("Version");
            if (!string.IsNullOrEmpty(versionString))
            {
                deviceCommissioningState.JsonVersion = versionString.ToVersion();
            }

            var majorVersion = deviceCommissioningState.JsonVersion?.Major ?? JsonMinVersion.Major;

            // Every element below ComponentStates is taken, so the node is expected to hold a flat
            // list of ComponentState elements. ToList runs each factory call once, which keeps the
            // objects stable for the merge below.
            var receivedStates = xmlInterpreter.GetNode("ComponentStates")
                .Descendants()
                .Select(xmlNode =>
                {
                    var componentId = xmlNode.Attribute("Id")?.Value;
                    var componentState = this.createComponentConfigurationState[majorVersion].Invoke(componentId);
                    componentState.Update(this.CreateConfigurationByVersion(majorVersion, xmlNode));
                    return componentState;
                })
                .ToList();

            // Iterating over a copy lets entries be removed from the live collection inside the
            // loop.
            var existingStates = deviceCommissioningState.ComponentConfigurationStates?.ToArray() ?? Array.Empty<IComponentConfigurationState>();

            for (var it = 0; it < existingStates.Length; it++)
            {
                var existingState = existingStates[it];
                // Example: existing ids A and B, received ids B and C. A is removed, and B keeps
                // its object but takes the received result. C is appended in the next step, so
                // surviving components keep their identity.
                var updatedState = receivedStates.FirstOrDefault(s => s.ComponentId.Equals(existingState.ComponentId));

                if (updatedState != null)
                {
                    existingState.Update(updatedState.ConfigurationResult);
                }
                else
                {
                    deviceCommissioningState.ComponentConfigurationStates?.Remove(existingState);
                }
            }

            if (deviceCommissioningState.ComponentConfigurationStates != null)
            {
                // Only ids not already present are appended. ToArray materialises the filter
                // first, so the collection is not modified while All is still reading it.
                receivedStates
                    .Where(n => deviceCommissioningState.ComponentConfigurationStates.All(e => !e.ComponentId.Equals(n.ComponentId)))
                    .ToArray()
                    .ForEach(deviceCommissioningState.ComponentConfigurationStates.Add);
            }
        }

        /// <summary>
        /// A V1 result writes state, timestamp and success id, and a V2 result writes state and
        /// timestamp. Missing values become empty strings, and a missing timestamp becomes
        /// DateTime.MinValue formatted with the current culture. A result matching neither
        /// interface yields no attributes.
        /// </summary>
        private IEnumerable<XAttribute> CreateXmlByVersion(IComponentConfigurationState componentState)
        {
            if (componentState.ConfigurationResult is IConfigurationResultV1 dcsConfiguration)
            {
                yield return new XAttribute(nameof(dcsConfiguration.State), dcsConfiguration.State ?? string.Empty);
                yield return new XAttribute(nameof(dcsConfiguration.Timestamp), dcsConfiguration.Timestamp ?? DateTime.MinValue.ToString());
                yield return new XAttribute(nameof(dcsConfiguration.SuccessConfigurationId), dcsConfiguration.SuccessConfigurationId ?? string.Empty);
            }

            if (componentState.ConfigurationResult is IConfigurationResultV2 syriTroConfiguration)
            {
                yield return new XAttribute(nameof(syriTroConfiguration.State), syriTroConfiguration.State ?? string.Empty);
                yield return new XAttribute(nameof(syriTroConfiguration.Timestamp), syriTroConfiguration.Timestamp ?? DateTime.MinValue.ToString());
            }
        }

        private IConfigurationResult CreateConfigurationByVersion(int jsonMajorVersion, XElement xmlNode)
        {
            // All three attributes are read whatever the version. The V1 names serve for V2 too
            // because the serializer writes the same attribute names.
            var state = xmlNode.Attribute(nameof(IConfigurationResultV1.State))?.Value;
            var timestamp = xmlNode.Attribute(nameof(IConfigurationResultV1.Timestamp))?.Value;
            var successConfigurationId = xmlNode.Attribute(nameof(IConfigurationResultV1.SuccessConfigurationId))?.Value;

            switch (jsonMajorVersion)
            {
                case 1:
                    // For version 1 the timestamp is kept only when the state parses as Success;
                    // any other or unparseable state gets an empty timestamp.
                    var jSonConfigurationResult = new ComponentConfigurationState.JSonConfigurationResultV1()
                    {
                        State = state,
                        Timestamp = ComponentResultState.From(state).Equals(ComponentResultStates.Success) ? timestamp : string.Empty,
                        SuccessConfigurationId = successConfigurationId
                    };

                    return new GdsComponentStateV1(jSonConfigurationResult);
                case 2:
                    var comp = new GdsComponentsStateResponseParserV2.JSonConfigurationResultV2()
                    {
                        State = state,
                        Timestamp = timestamp
                    };

                    return new GdsComponentsStateResponseParserV2.ConfigurationResultV2(comp);
                // Any other major version yields no result.
                default:
                    return null;
            }
        }
    }
}
