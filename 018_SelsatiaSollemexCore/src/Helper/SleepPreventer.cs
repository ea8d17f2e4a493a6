/*
 * Keeps the system awake for as long as this object lives. Construction sets a continuous
 * system-required execution state and remembers the previous state, and Dispose restores that
 * previous state.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;

namespace Selsatia.Sollemex.Core.Helper
{
  internal class SleepPreventer : ISleepPreventer, IDisposable
  {
    private readonly uint previousExecutionState;
    private readonly INativeMethods nativeMethods;
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof (SleepPreventer));

    public SleepPreventer(INativeMethods nativeMethods)
    {
      this.nativeMethods = nativeMethods;
      // 2147483649 is ES_CONTINUOUS (2147483648) plus ES_SYSTEM_REQUIRED (1). A zero return means
      // the call failed.
      this.previousExecutionState = this.nativeMethods.SetThreadExecutionState(2147483649U);
      if (this.previousExecutionState != 0U)
        return;
      SleepPreventer.Log.Warn("Failed to disable sleep mode.");
    }

    public void Dispose()
    {
      // Restoring is skipped when construction failed, because zero was the failure result and
      // holds no state to restore.
      if (this.previousExecutionState == 0U || this.nativeMethods.SetThreadExecutionState(this.previousExecutionState) != 0U)
        return;
      SleepPreventer.Log.Warn("Failed to set previous execution state.");
    }
  }
}
