/*
 * Runs commissioning for a device asynchronously and reports progress through a callback. Flags
 * control deleting application data and uploading a project backup.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using System;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    public interface ICommissioningOperationRunner
    {
        Task<ICommissioningResult> Execute(IPhysicalDeviceModel physicalDeviceModel, bool deleteApplicationData, bool uploadProjectBackup,Action<double> setProgress);
    }
}
