/*
 * Produces the commissioning data for a device: it first runs the sub-device synchronization
 * operation and then lets the plug-in composite generate the data, returning that GenerationResult
 * unchanged.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector
{
    internal class CommissioningDataPreparationService : ICommissioningDataPreparationService
    {
        private readonly ICommissioningPlugInComposite commissioningPlugInComposite;
        private readonly ISubDeviceSynchronizationOperation deviceSynchronizationOperation;

        public CommissioningDataPreparationService(
            ICommissioningPlugInComposite commissioningPlugInComposite,
            ISubDeviceSynchronizationOperation deviceSynchronizationOperation)
        {
            this.commissioningPlugInComposite = commissioningPlugInComposite;
            this.deviceSynchronizationOperation = deviceSynchronizationOperation;
        }

        public GenerationResult GenerateCommissioningData(IPhysicalDeviceModel device, IRepository repository)
        {
            // The synchronization is skipped when no operation was injected; Execute is called
            // synchronously, so it finishes before generation starts.
            deviceSynchronizationOperation?.Execute(device, repository);

            return commissioningPlugInComposite.GenerateData(device, repository);
        }
    }
}
