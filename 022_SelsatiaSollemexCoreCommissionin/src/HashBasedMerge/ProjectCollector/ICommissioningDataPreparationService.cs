/*
 * Internal contract that builds a GenerationResult from a physical device model and a repository.
 * GenerationResult is the same type that ICommissioningDataCreator.ExportAsync turns into a
 * stream.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector
{
    internal interface ICommissioningDataPreparationService
    {
        GenerationResult GenerateCommissioningData(IPhysicalDeviceModel device, IRepository repository);
    }
}
