/*
 * Contract that starts downloads for several commissioning items at once, returning their
 * processes keyed by item, and lets callers cancel or look up those processes.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.Commissioning.Contracts
{
  public interface ICommissioningService
  {
    IDictionary<ICommissioningItemModel, ICommissioningProcess> DownloadAsync( IEnumerable<ICommissioningItemModel> devices );
    Task CancelAsync( ICommissioningItemModel model );
    IDictionary<ICommissioningItemModel, ICommissioningProcess> GetProcesses();
    ICommissioningProcess GetProcess( ICommissioningItemModel model );
  }
}
