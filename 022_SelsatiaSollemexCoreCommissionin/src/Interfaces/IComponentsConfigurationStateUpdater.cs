/*
 * Single asynchronous Update with no arguments; callers await the returned Task.
 */
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IComponentsConfigurationStateUpdater
    {
        Task Update();
    }
}
