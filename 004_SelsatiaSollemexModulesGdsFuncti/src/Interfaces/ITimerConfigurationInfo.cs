/*
 * Turns a timer configuration into a readable string through its one method.
 */
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces
{
   public interface ITimerConfigurationInfo
   {
      string GetReadableTimerConfiguration(ITimerConfiguration timerConfiguration);
   }
}
