/*
 * Lists component result states, covering waiting, configuration, success, error, cancellation,
 * skipping and several others.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
   public enum ComponentResultStates
   {
      Waiting,
      Configure,
      Success,
      Error,
      Canceled,
      SCHEDULED,
      Skipped,
      Undefined,
      NotTouched,
      ConfigurationInProgress,
      ActionCompleted,
      EfinInvalid,
      Idle,
      Used,
      LoadSOK
   }
}
