/*
 * Maps an entity key to the bare property names that each side has priority over. It looks up the
 * entry in the IEntries resolved from the scope and hands its document to PrioritizedXPaths. That
 * class parses the root element's local name into an EntityType and chooses by type and URN.
 * Service-prioritized names exist only for SceneSet, SwitchTimeSet and FunctionTimer channels.
 * Device-prioritized names exist for FunctionScene channels and functions. PrioritizationHandler
 * patches a conflict only when either list is non-empty. ChangeAnalysis and EntryPatcher add the
 * leading slash to these names.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml.Linq;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Provides prioritized mapping for the known entities
    /// </summary>
    internal class PrioritizedXPathService : IPrioritizedXPathService
    {
        private readonly IPrioritizedXPaths prioritizedData;
        /// <summary>
        /// Resolved on first lookup rather than at construction.
        /// </summary>
        private readonly System.Lazy<IEntries> deviceEntries;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrioritizedXPathService"/> class.
        /// </summary>
        /// <param name="scope">Runtime scope to resolve services from</param>
        /// <param name="prioritizedData">Prioritized data string provider</param>
        public PrioritizedXPathService(IRuntimeScope scope, IPrioritizedXPaths prioritizedData)
        {
            this.prioritizedData = prioritizedData;
            this.deviceEntries = new System.Lazy<IEntries>(scope.Resolve<IEntries>);
        }

        /// <summary>
        /// Gets all obvobex prioritized properties
        /// </summary>
        /// <param name="key">The entity key</param>
        /// <returns>All obvobex prioritized properties</returns>
        public IEnumerable<string> GetObvobexPrioritizedProperties(IKey key)
        {
            // A null entry from GetBy becomes a null document, which is passed on unchanged.
            return this.prioritizedData.GetObvobexPrioritizedProperties(this.deviceEntries.Value.GetBy(key)?.GetDocument());
        }

        /// <summary>
        /// Gets all gds prioritized properties
        /// </summary>
        /// <param name="key">The entity key</param>
        /// <returns>All gds prioritized properties</returns>
        public IEnumerable<string> GetGdsPrioritizedProperties(IKey key)
        {
            return this.prioritizedData.GetGdsPrioritizedProperties(this.deviceEntries.Value.GetBy(key)?.GetDocument());
        }

        internal class PrioritizedXPaths : IPrioritizedXPaths
        {
            /// <summary>
            /// One shared converter turns the root element's local name into an EntityType, for
            /// example a root element named Channel gives EntityType.Channel.
            /// </summary>
            private static readonly TypeConverter EntityTypeConverter = TypeDescriptor.GetConverter(typeof(EntityType));

            public IEnumerable<string> GetObvobexPrioritizedProperties(XElement xml)
            {
                // Only the local name is used, so the root element's namespace does not affect the
                // type.
                var type = EntityTypeConverter.ConvertFromString(xml?.Name?.LocalName);
                // The pattern match guards against the converter returning something other than an
                // EntityType.
                if (type is EntityType entityType && entityType == EntityType.Channel)
                {
                    return GetObvobexChannelSpecificProperties(xml);
                }

                return Enumerable.Empty<string>();
            }

            public IEnumerable<string> GetGdsPrioritizedProperties(XElement xml)
            {
                var type = EntityTypeConverter.ConvertFromString(xml?.Name?.LocalName);
                // Only Channel and Function roots can yield device-prioritized names; any other
                // type falls through to the empty result.
                if (type is EntityType entityType)
                {
                    switch (entityType)
                    {
                        case EntityType.Channel:
                            return GetDeviceChannelSpecificPaths(xml);
                        case EntityType.Function:
                            return GetDeviceFunctionSpecificPaths(xml);
                        default:
                            break;
                    }
                }

                return Enumerable.Empty<string>();
            }

            /// <summary>
            /// Reads the ChannelTypeUrn child; if that element is missing, the string cast gives
            /// null, nothing matches and the sequence is empty.
            /// </summary>
            private static IEnumerable<string> GetObvobexChannelSpecificProperties(XElement channel)
            {
                var urn = (string)channel.Element(XmlNamespace.Configuration + "ChannelTypeUrn");
                if (urn == "de.selsatia.schema.channels.SceneSet" ||
                    urn == "de.selsatia.schema.channels.SwitchTimeSet" ||
                    urn == "de.selsatia.schema.channels.FunctionTimer")
                {
                    // At most one name is yielded, and the check runs only when the sequence is
                    // enumerated.
                    yield return "Configuration";
                }
            }

            private static IEnumerable<string> GetDeviceChannelSpecificPaths(XElement channel)
            {
                // Only FunctionScene channels give the device side priority over their
                // Configuration.
                var urn = (string)channel.Element(XmlNamespace.Configuration + "ChannelTypeUrn");
                if (urn == "de.selsatia.schema.channels.FunctionScene")
                {
                    yield return "Configuration";
                }
            }

            private static IEnumerable<string> GetDeviceFunctionSpecificPaths(XElement function)
            {
                // Functions keep their type in an element named Urn rather than ChannelTypeUrn.
                var urn = (string)function.Element(XmlNamespace.Configuration + "Urn");
                if (urn == "de.selsatia.schema.functions.FunctionScene")
                {
                    yield return "FunctionParameters";
                }
            }
        }
    }
}
