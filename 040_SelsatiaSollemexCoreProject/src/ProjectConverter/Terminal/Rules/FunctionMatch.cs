/*
 * Result of a function lookup: the match id, the icon id, the function and channel URNs, and its
 * datapoint matches.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    class FunctionMatch : IFunctionMatch
    {
        public int Id { get; internal set; }

        public int IconId { get; internal set; }

        public string FunctionUrn { get; internal set; }

        public string ChannelUrn { get; internal set; }

        public IEnumerable<IDatapointMatch> Datapoints { get; internal set; }
    }
}
