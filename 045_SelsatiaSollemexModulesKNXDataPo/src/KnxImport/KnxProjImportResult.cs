/*
 * Collects the counts of a KNX project import as plain settable counters. The + operator folds a
 * per-aspect data point update result into a running total, and AnythingChanged turns the totals
 * into a yes/no answer.
 */
#region Usings

using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;

#endregion

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    public class KnxProjImportResult : IImportResult
    {
        public int DatapointTypesChanged { get; set; }

        public int DataPointNamesChanged { get; set; }

        public int DataPointNamesNotChangedBecauseOfDuplicatedDataPoints { get; set; }

        public int UpdatedGroupAddresses { get; set; }

        public int RemovedGroupAddresses { get; set; }

        public int NewGroupAddresses { get; set; }

        /// <summary>
        /// Builds a new instance and leaves original unchanged. Only the three data point counters
        /// are summed; the group address counters are copied from original. For example, 2 names
        /// changed plus NamesChanged of 3 gives 5.
        /// </summary>
        public static KnxProjImportResult operator +(KnxProjImportResult original, KnxDataPointAspectUpdateResult newResult)
        {
            return new KnxProjImportResult
                {
                    DatapointTypesChanged = original.DatapointTypesChanged + newResult.DatapointTypesChanged,
                    DataPointNamesChanged = original.DataPointNamesChanged + newResult.NamesChanged,
                    DataPointNamesNotChangedBecauseOfDuplicatedDataPoints = original.DataPointNamesNotChangedBecauseOfDuplicatedDataPoints
                                                                            + newResult.DuplicatedDataPointNamesNotChanged,
                    UpdatedGroupAddresses = original.UpdatedGroupAddresses,
                    RemovedGroupAddresses = original.RemovedGroupAddresses,
                    NewGroupAddresses = original.NewGroupAddresses,
                };
        }

        /// <summary>
        /// DataPointNamesNotChangedBecauseOfDuplicatedDataPoints is left out, so a result where
        /// only that counter is positive returns false.
        /// </summary>
        public bool AnythingChanged()
        {
            return this.DatapointTypesChanged > 0
                   || this.DataPointNamesChanged > 0
                   || this.UpdatedGroupAddresses > 0
                   || this.RemovedGroupAddresses > 0
                   || this.NewGroupAddresses > 0;
        }
    }
}
