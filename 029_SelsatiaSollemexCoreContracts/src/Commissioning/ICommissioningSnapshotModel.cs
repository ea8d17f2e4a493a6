/*
 * Persisted entity holding a device's commissioning snapshot and upload guids and whether its last
 * commissioning was inconclusive.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    public interface ICommissioningSnapshotModel : IEntityModel
    {
        /// <summary>
        /// new hides the DeviceId member inherited from IEntityModel with a settable string.
        /// </summary>
        new String DeviceId { get; set; }
        String CommissioningSnapshotGuid { get; set; }
        String CommissioningUploadGuid { get; set; }
        Boolean LastCommissioningInconclusive { get; set; }
    }
}
