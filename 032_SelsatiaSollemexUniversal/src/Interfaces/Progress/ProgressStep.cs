/*
 * Pairs a progress source with its share of the total in percent. The share is stored as given,
 * with no range check.
 */
namespace Selsatia.Sollemex.Universal.Interfaces.Progress
{
    public class ProgressStep
    {
        public ProgressStep(int percentOfTotal, IProgress progress)
        {
            this.PercentOfTotal = percentOfTotal;
            this.Progress = progress;
        }

        public int PercentOfTotal { get; private set; }

        public IProgress Progress { get; private set; }
    }
}
