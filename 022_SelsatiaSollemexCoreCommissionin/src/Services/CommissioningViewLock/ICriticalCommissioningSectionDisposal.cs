namespace Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock
{
    using System;

    /// <summary>
    /// Leaves the critical commissioning section when disposed.
    /// </summary>
    internal interface ICriticalCommissioningSectionDisposal : IDisposable
    {
    }
}
