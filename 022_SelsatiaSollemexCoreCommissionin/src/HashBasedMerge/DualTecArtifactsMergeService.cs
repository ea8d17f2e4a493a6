using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    /// <summary>
    /// Inspects the IEntries for releventEntries and merges them.
    /// </summary>
    internal class DualTecArtifactsMergeService : IDualTecArtifactsMergeService
    {
        #region Implementation of IDualTecArtifactsMergeService

        /// <summary>
        /// Merges the changed entities of Category DualTecArtifact from the import.
        /// </summary>
        /// <param name="fromDevice"></param>
        public void Execute(IEntries fromDevice, IMergeActionList mergeActions)
        {
            // Every DualTecArtifact binary entry from the device is recorded as an Add, even if
            // its content did not change. If there are no matching entries, nothing is added to
            // the merge actions.
            var releventEntries = fromDevice.ImportEntries.OfType<IBinEntry>().Where(entry => entry.CollectionMatches(QualifiedName.DualTecArtifacts)).ToList();
            // ReSharper disable once PossibleNullReferenceException
            releventEntries.ForEach(entry => mergeActions.Add(entry.Key, ActionType.AddEntity));
        }

        #endregion
    }
}
