/*
 * Migrates imported entries from 3.5 to 3.6 by resetting the configuration of disabled channels
 * and device data points. Execute hands the whole entry list to the cleanup, which asks the
 * provider which entries to touch and passes each one to the cleaner. The provider yields lazily,
 * so selecting and resetting alternate entry by entry inside a single loop. Changes are made on
 * the element that each entry's GetDocument returns. Any exception thrown along the way, including
 * one from a malformed Enabled value, becomes an Error result that carries the exception message.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Import
{
    /// <summary>
    /// Handles major changes from kdb <see cref="Version"/> 3.5 to 3.6.
    /// </summary>
    internal class MajorChangeHandler35To36 : IMajorChangeHandler
    {
        private readonly IReleasedChannelsCleanup releasedChannelsCleanup;

        public MajorChangeHandler35To36(IReleasedChannelsCleanup releasedChannelsCleanup)
        {
            this.releasedChannelsCleanup = releasedChannelsCleanup;
        }

        /// <inheritdoc/>
        public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
        {
            try
            {
                // An exception stops the loop part way; this method does not undo resets already
                // made on earlier entries.
                releasedChannelsCleanup.Execute(entries);
                return new MajorChangeResult()
                {
                   Status = MajorChangeResultStatus.Success, Message = string.Empty
                };
            }
            catch (Exception ex)
            {
                // Only the exception message is kept in the result; the exception type and stack
                // trace are dropped.
                return new MajorChangeResult() { Status = MajorChangeResultStatus.Error, Message = ex.Message };
            }
        }

        internal class ReleasedChannelCleanup : IReleasedChannelsCleanup
        {
            private readonly ICleaner cleaner;
            private readonly IReleasableEntriesProvider releasableEntryProvider;

            public ReleasedChannelCleanup(ICleaner cleaner, IReleasableEntriesProvider releasableEntryProvider)
            {
                this.cleaner = cleaner;
                this.releasableEntryProvider = releasableEntryProvider;
            }

            public void Execute(IEnumerable<IEntry> entries)
            {
                foreach (var entry in releasableEntryProvider.Get(entries))
                {
                    cleaner.ResetConfiguration(entry);
                }
            }

            internal class ReleasableEntriesProvider : IReleasableEntriesProvider
            {
                /// <summary>
                /// Only entries under these two qualified names are candidates. ContentMatches must
                /// hold a key for each of them, because MatchesTypeUrn indexes it without a check.
                /// </summary>
                private static readonly QualifiedName[] QualifiedNames = { QualifiedName.Channels, QualifiedName.DeviceDataPoints };

                /// <summary>
                /// The channel types whose channels are selected; matching is an exact,
                /// case-sensitive string comparison.
                /// </summary>
                private static readonly string[] ChannelTypeUrns =
                {
                    "de.selsatia.schema.channels.Sonos.Audio", "de.selsatia.schema.channels.Hue.Light", "de.selsatia.schema.channels.FunctionScene",
                    "de.selsatia.schema.channels.iot.Trigger"
                };

                /// <summary>
                /// A channel passes only if its ChannelTypeUrn child equals one of ChannelTypeUrns;
                /// a missing child casts to null and matches none of them. Every device data point
                /// passes.
                /// </summary>
                private static readonly IDictionary<QualifiedName, Predicate<XElement>> ContentMatches =
                    new Dictionary<QualifiedName, Predicate<XElement>>
                    {
                        { QualifiedName.Channels, xml => Array.Exists(ChannelTypeUrns, channelUrn => channelUrn == (string)xml.Element(XmlNamespace.Configuration + "ChannelTypeUrn")) },
                        { QualifiedName.DeviceDataPoints, xml => true }
                    };

                public IEnumerable<IEntry> Get(IEnumerable<IEntry> entries)
                {
                    foreach (var entry in entries)
                    {
                        // MatchesQualifiedName must run first: the && short-circuit stops
                        // MatchesTypeUrn from indexing ContentMatches with a name it lacks, which
                        // would throw KeyNotFoundException.
                        if (MatchesQualifiedName(entry) && MatchesTypeUrn(entry))
                        {
                            yield return entry;
                        }
                    }
                }

                private static bool MatchesTypeUrn(IEntry entry)
                    => ContentMatches[entry.Key.QualifiedNameEnum](entry.GetDocument());

                private static bool MatchesQualifiedName(IEntry entry) => Array.Exists(QualifiedNames, qualifiedName => entry.Key.QualifiedNameEnum == qualifiedName);
            }

            internal class Cleaner : ICleaner
            {
                /// <summary>
                /// Keyed by the same two names as the provider's filter, so every entry the
                /// provider yields has a reset routine.
                /// </summary>
                private static readonly Dictionary<QualifiedName, Action<XElement>> ResetHandlers = new Dictionary<QualifiedName, Action<XElement>>
                {
                    { QualifiedName.Channels, CleanupChannelConfiguration }, { QualifiedName.DeviceDataPoints, CleanupDatapointConfiguration }
                };

                /// <summary>
                /// The dictionary indexer throws KeyNotFoundException for any other name before the
                /// null-conditional is reached, so this relies on the provider's filtering.
                /// </summary>
                public void ResetConfiguration(IEntry entry)
                    => ResetHandlers[entry.Key.QualifiedNameEnum]?.Invoke(entry.GetDocument());

                private static void CleanupChannelConfiguration(XElement channelXml)
                {
                    // Only an Enabled value that is explicitly false triggers the reset. A missing
                    // or empty value makes ToBool return null, and null == false is false, so such
                    // a channel is left untouched.
                    var enabled = ToBool("Enabled", channelXml);
                    const bool disabled = false;
                    if (enabled == disabled)
                    {
                        // RemoveNodes empties each section but keeps the element itself; sections
                        // that are absent are skipped.
                        channelXml.Element(XmlNamespace.Configuration + "Configuration")?.RemoveNodes();
                        channelXml.Element(XmlNamespace.Configuration + "ParameterSets")?.RemoveNodes();
                        channelXml.Element(XmlNamespace.Configuration + "InputDataPoints")?.RemoveNodes();
                        channelXml.Element(XmlNamespace.Configuration + "OutputDataPoints")?.RemoveNodes();
                    }
                }

                private static bool? ToBool(string nodeName, XElement xml)
                {
                    var value = GetValue(nodeName, xml);
                    // XmlConvert.ToBoolean accepts true, false, 1 and 0 and ignores surrounding
                    // whitespace. Any other text throws FormatException, which stops the loop and
                    // ends in Execute's catch.
                    return !string.IsNullOrEmpty(value)
                        ? XmlConvert.ToBoolean(value)
                        : (bool?)null;
                }

                /// <summary>
                /// Returns null when xml is null or the child is absent, because the explicit
                /// string conversion of a null XElement yields null.
                /// </summary>
                private static string GetValue(string nodeName, XElement xml) => (string)xml?.Element(XmlNamespace.Configuration + nodeName);

                private static void CleanupDatapointConfiguration(XElement deviceDatapointXml)
                {
                    var enabled = ToBool("Enabled", deviceDatapointXml);
                    const bool disabled = false;
                    // This uses the same explicit-false rule as for channels. The values written
                    // are "false" for KnxIntegration, "0" (ushort.MinValue) for both group
                    // addresses, and empty text for both data type elements; absent elements are
                    // skipped.
                    if (enabled == disabled)
                    {
                        deviceDatapointXml.Element(XmlNamespace.Configuration + "KnxIntegration")?.SetValue(XmlConvert.ToString(disabled));
                        deviceDatapointXml.Element(XmlNamespace.Configuration + "ReadGroupAddress")?.SetValue(XmlConvert.ToString(ushort.MinValue));
                        deviceDatapointXml.Element(XmlNamespace.Configuration + "WriteGroupAddress")?.SetValue(XmlConvert.ToString(ushort.MinValue));
                        deviceDatapointXml.Element(XmlNamespace.Configuration + "DataTypeKnx")?.SetValue(string.Empty);
                        deviceDatapointXml.Element(XmlNamespace.Configuration + "DataTypeKnxString")?.SetValue(string.Empty);
                    }
                }
            }

            internal interface ICleaner
            {
                void ResetConfiguration(IEntry entry);
            }
        }

        internal interface IReleasableEntriesProvider
        {
            IEnumerable<IEntry> Get(IEnumerable<IEntry> entries);
        }

        internal interface IReleasedChannelsCleanup
        {
            void Execute(IEnumerable<IEntry> entries);
        }
    }
}
