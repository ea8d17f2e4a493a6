/*
 * Holds the channel type URNs whose channels get their functions reconciled by the channel merge
 * referee.
 */
using System.Collections.Generic;

#pragma warning disable 1591

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergeActionReferee
{
    internal static class ChannelBasedFunctions
    {
        /// <summary>
        /// ChannelMetaDataService tests a channel's TypeUrn against this list with ordinary string
        /// equality, which is case-sensitive. A channel whose type URN is not listed here is
        /// skipped entirely by ChannelMergeActionReferee.
        /// </summary>
        public static readonly IEnumerable<string> GetChannelUrns = new[]
                                                                          {
                                                                              "de.selsatia.schema.channels.Sonos.Audio",
                                                                              "de.selsatia.schema.channels.Hue.Light",
                                                                              "de.selsatia.schema.channels.FunctionScene",
                                                                              "de.selsatia.schema.channels.FunctionTimer",
                                                                              "de.selsatia.schema.channels.iot.Trigger"
                                                                          };
    }
}
