/*
 * Configuration states, numbered implicitly from None = 0 through SabotageProtection = 6. The last
 * two are pinned to 10 and 11.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models
{
    public enum ConfigurationStatesEnum
    {
        None,
        ConfigurationCurrentlyRunning,
        ConfigurationSuccessfullyFinished,
        ConfigurationWasAborted,
        ConfigurationProcessFailed,
        BusNotAvailable,
        SabotageProtection,
        CollectComponentInformation = 10,
        AbortInProgress = 11,
    }
}
