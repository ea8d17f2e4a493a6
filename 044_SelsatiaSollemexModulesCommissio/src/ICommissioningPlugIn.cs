/*
 * Contract for a plug-in that asynchronously generates data for devices, returning
 * GenerationResult values keyed by device.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.Commissioning.Contracts
{
  public interface ICommissioningPlugIn
  {
      Task<IDictionary<IDeviceModel, GenerationResult>> GenerateDataAsync( IEnumerable<IDeviceModel> devices );
  }
}
