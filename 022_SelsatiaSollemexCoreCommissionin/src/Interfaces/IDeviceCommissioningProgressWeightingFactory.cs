/*
 * Wraps the steps of a device commissioning run in progress weighting coefficients. It has one
 * creator per kind of step (validation, data merge, data generation, packaging, uploads, backup,
 * firmware update, waiting for maintenance and more), plus a generic Create that takes an explicit
 * coefficient. Only data generation and packaging take typed steps, of GenerationResult and
 * Stream.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using System.IO;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IDeviceCommissioningProgressWeightingFactory
    {       
        /// <summary>
        /// When the coefficient is omitted it defaults to 0.1, so Create(step) behaves exactly like
        /// Create(step, 0.1).
        /// </summary>
        IProgressWeightingCoefficient Create(IStep step, double coefficient = 0.1);
        IProgressWeightingCoefficient CreateValidation(IStep step);
        IProgressWeightingCoefficient CreateDeviceSpecificValidation(IStep step);
        IProgressWeightingCoefficient CreateCommissioning(IStep step);
        IProgressWeightingCoefficient CreateUserDataMerge(IStep step);
        IProgressWeightingCoefficient CreateSetDataToDevice(IStep step);
        IProgressWeightingCoefficient CreateGenerateData(IStep<GenerationResult> step);
        IProgressWeightingCoefficient CreateSaveChanges(IStep step);
        IProgressWeightingCoefficient CreateDataPackage(IStep<Stream> step);
        IProgressWeightingCoefficient CreateUploadCommissioningStream(IStep step);
        IProgressWeightingCoefficient CreateUploadDeviceSettings(IStep step);
        IProgressWeightingCoefficient CreateSaveProjectBackup(IStep step);
        IProgressWeightingCoefficient CreateClearAppData(IStep step);
        IProgressWeightingCoefficient CreateFirmwareUpdate(IStep step);
        IProgressWeightingCoefficient CreateWaitForMaintenance(IStep step);
        IProgressWeightingCoefficient CreateDefault(IStep step);
    }
}
