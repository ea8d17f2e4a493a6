/*
 * Aggregate result of the major changes, holding the combined status, collected warnings and a map
 * of version pairs; both collections start empty.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Interfaces.Import;

namespace Selsatia.Sollemex.Core.Import
{
    internal class MajorChangesResult : MajorChangeResultsBase, IMajorChangesResult
    {
        public ICollection<string> Warnings { get; } = new List<string>();

        public IDictionary<Version, Version> ConvertedVersions { get; } = new Dictionary<Version, Version>();
    }
}
