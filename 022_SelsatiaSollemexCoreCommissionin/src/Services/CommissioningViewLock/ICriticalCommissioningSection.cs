namespace Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock
{
    /// <summary>
    /// Used to block any commissioning steps
    /// </summary>
    /// <remarks>A critical commissioning section will always overwrite a <see cref="IMultiDeviceCommissioningViewLock"/></remarks>
    internal interface ICriticalCommissioningSection : ICommissioningViewLock
    {
        /// <summary>
        /// Enters the critical section
        /// </summary>
        void Enter();

        /// <summary>
        /// Leaves the commissioning section
        /// </summary>
        void Leave();
    }
}
