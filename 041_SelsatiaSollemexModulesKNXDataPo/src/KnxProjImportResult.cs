/*
 * Holds the counts and group address models from a KNX project import, plus a wrong-password flag.
 */
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
    public class KnxProjImportResult
    {
        public int DatapointTypesChanged { get; set; }

        public int DataPointNamesChanged { get; set; }

        public int DataPointNamesNotChangedBecauseOfDuplicatedDataPoints { get; set; }

        public int UpdatedGroupAddresses { get; set; }

        public int RemovedGroupAddresses { get; set; }

        public bool PasswordWrong { get; set; }

        /// <summary>
        /// Starts as an empty list, so AnythingChanged can call Any unless null is assigned.
        /// </summary>
        public IList<IGroupAddressInformationModel> ImportedGroupAddressModels { get; set; } = new List<IGroupAddressInformationModel>();

        /// <summary>
        /// The duplicate-name count and PasswordWrong are ignored, so an import that only skipped
        /// three duplicate names returns false.
        /// </summary>
        public bool AnythingChanged()
        {
            return this.DatapointTypesChanged > 0 ||
                   this.DataPointNamesChanged > 0 ||
                   this.UpdatedGroupAddresses > 0 ||
                   this.RemovedGroupAddresses > 0 ||
                   ImportedGroupAddressModels.Any();
        }
    }
}
