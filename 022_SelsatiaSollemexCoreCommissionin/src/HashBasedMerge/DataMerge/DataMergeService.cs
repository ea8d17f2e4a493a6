/*
 * Runs merge operations built from the injected merge actions, letting the merge qualification
 * approve each one before executing it. Operations are created lazily on the first Execute and run
 * one at a time, each awaited before the next, ordered by ActionType.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Logging;

    internal class DataMergeService : IDataMergeService
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DataMergeService));

        private readonly Lazy<IEnumerable<IMergeOperation>> mergeOperations;
        private readonly IMergeQualification mergeQualifier;

        public DataMergeService(
            IEnumerable<IMergeAction> mergeActions,
            IMergeOperationFactory mergeOperationFactory,
            IMergeQualification mergeQualifier)
        {
            this.mergeQualifier = mergeQualifier;

            // The factory runs only on the first access to Value; the cached sequence is then
            // enumerated on every Execute.
            this.mergeOperations = new Lazy<IEnumerable<IMergeOperation>>(() => mergeOperationFactory.Create(mergeActions));
        }

        public async Task Execute(bool overwriteDevice)
        {
            // OrderBy sorts by the enum's value and is stable, so operations of equal ActionType
            // keep the merge actions' order. Operations the qualifier rejects are skipped without
            // a log entry.
            foreach (var mergeOperation in this.mergeOperations.Value.OrderBy(mergeOperation => mergeOperation.ActionType))
            {
                Log.Debug($"Hashing: {mergeOperation}");

                if (await this.mergeQualifier.CanExecute(mergeOperation).ConfigureAwait(false))
                {
                    await mergeOperation.Execute(overwriteDevice).ConfigureAwait(false);
                }
            }
        }
    }
}
