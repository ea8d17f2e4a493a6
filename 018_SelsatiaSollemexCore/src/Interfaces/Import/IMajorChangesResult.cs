/*
 * Overall major-change outcome that adds a list of warnings and a version-to-version map of
 * converted versions.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using System;
using System.Collections.Generic;
namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    public interface IMajorChangesResult : IMajorChangeResults
    {
        ICollection<string> Warnings { get; }

        IDictionary<Version, Version> ConvertedVersions { get; }
    }
}
