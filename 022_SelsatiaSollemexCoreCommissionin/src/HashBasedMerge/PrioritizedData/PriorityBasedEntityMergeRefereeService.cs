namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;

    /// <summary>
    /// Service that is able to process merge for a set of conflicts based on given optional prioritization for device specific values
    /// </summary>
    internal class PriorityBasedEntityMergeRefereeService : IPriorityBasedEntityMergeRefereeService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(PriorityBasedEntityMergeRefereeService));

        private readonly IConflictingEntityProvider conflictProvider;
        private readonly IPrioritizationHandler prioritizationHandler;
        private readonly IDeadDatapointReferenceCleaner datapointReferenceCleaner;

        /// <summary>
        /// Initializes a new instance of the <see cref="PriorityBasedEntityMergeRefereeService"/> class.
        /// </summary>
        /// <param name="conflictProvider">Provides a list of conflicts</param>
        /// <param name="prioritizationHandler">Handels prioritization</param>
        /// <param name="datapointReferenceCleaner">Cleans datapoint references that references to gds generated functions after hashbasedmerge</param>
        public PriorityBasedEntityMergeRefereeService(IConflictingEntityProvider conflictProvider, IPrioritizationHandler prioritizationHandler, IDeadDatapointReferenceCleaner datapointReferenceCleaner)
        {
            this.conflictProvider = conflictProvider;
            this.prioritizationHandler = prioritizationHandler;
            this.datapointReferenceCleaner = datapointReferenceCleaner;
        }

        /// <summary>
        /// Merging prioritized data
        /// </summary>
        public void Execute()
        {
            // A null conflict list is treated as empty.
            foreach (var conflict in this.conflictProvider.Conflicts ?? new IKey[] { })
            {
                Log.Debug($"Hashing: Entering priority handling for {conflict}");
                // The Patched result is not used here; keys without prioritized data are simply
                // left unchanged.
                this.prioritizationHandler.Execute(conflict);
            }

            // Cleaning runs after all conflicts are patched, so it sees functions already replaced
            // by the merge.
            this.datapointReferenceCleaner.Execute();
        }
    }
}
