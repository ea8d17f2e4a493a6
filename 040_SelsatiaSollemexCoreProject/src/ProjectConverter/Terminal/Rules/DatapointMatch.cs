/*
 * One datapoint entry of a function match: read and write indexes, a resource name, a type URN and
 * read and write suffixes.
 */
using System;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    public class DatapointMatch : IDatapointMatch
    {
        public int ReadIndex { get; internal set; }
        public int WriteIndex { get; internal set; }
        public String NameResource { get; internal set; }
        public String TypeUrn { get; internal set; }
        public String ReadSuffix { get; internal set; }
        public String WriteSuffix { get; internal set; }
    }
}
