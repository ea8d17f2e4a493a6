/*
 * Disposing calls Leave on the wrapped section. It never calls Enter, so the section must be
 * entered beforehand, and every Dispose call repeats Leave.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock
{

    internal class CriticalCommissioningSectionDisposal : ICriticalCommissioningSectionDisposal
    {
        private readonly ICriticalCommissioningSection criticalSection;
        public CriticalCommissioningSectionDisposal(ICriticalCommissioningSection criticalSection)
        {
            this.criticalSection = criticalSection;
        }

        public void Dispose()
        {
            criticalSection.Leave();
        }
    }
}
