/*
 * Holds the patched project entries and reports whether any conflicts remain for the user.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Import;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.Patching
{
    internal interface IProjectPatchingStepResult
    {
        IEnumerable<IEntry> PatchedProject { get; }

        bool AnyConflicts();
    }
}
