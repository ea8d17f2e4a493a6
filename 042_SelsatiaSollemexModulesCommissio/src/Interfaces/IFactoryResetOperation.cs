/*
 * Contract for an awaitable reset whose outcome comes back as an HttpClientResult, with progress
 * and change notifications.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Modules.Commissioning.Interfaces
{
    public interface IFactoryResetOperation : IProgress , INotifyPropertyChanged
    {
        Task<HttpClientResult> ResetAsync();
    }
}
