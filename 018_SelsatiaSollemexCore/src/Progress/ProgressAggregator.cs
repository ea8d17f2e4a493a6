/*
 * Combines several weighted progress steps into one 0-100 value. The constructor observes each
 * step's Value and IsRunning. A value change raises the aggregated Value and calls OnValueChanged
 * with the recomputed total, and a running change raises IsRunning. Both values are computed on
 * demand from the steps, so the aggregator keeps no progress state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Core.Progress
{
    public class ProgressAggregator : NotifyBindableBase, IProgressAggregator
    {
        private readonly IList<ProgressStep> steps;

        public ProgressAggregator(IEnumerable<ProgressStep> steps)
        {
            // Copies the sequence once, so later changes to the caller's collection are not
            // observed.
            this.steps = steps.ToList();
            foreach (var step in this.steps)
            {
                PropertyObserverFactory.CreateStatic(step.Progress, () => step.Progress.Value).OnChangeDo(p => this.OnPropertyValueChangedHandler()).Register(this);
                PropertyObserverFactory.CreateStatic(step.Progress, () => step.Progress.IsRunning).OnChangeDo(p => this.RaisePropertyChanged(() => this.IsRunning)).Register(this);
            }
        }

        public event Action<int> OnValueChanged;

        public IEnumerable<ProgressStep> Steps
        {
            get { return this.steps; }
        }

        public bool IsRunning
        {
            // Counts as running while any step is running or has not reached 100, so a stopped
            // step at 60 keeps the whole aggregate running.
            get { return this.Steps.Any(step => step.Progress.IsRunning || step.Progress.Value < 100); }
            set { throw new NotImplementedException("Not supported in Aggregator."); }
        }
        public int Value
        {
            get { return this.AggregateProgress(); }
            set { throw new NotImplementedException("Not supported in Aggregator."); }
        }

        private int AggregateProgress()
        {
            // Each step adds its value scaled by its share of the total, e.g. steps weighted 50
            // and 50 at values 100 and 40 give 50 + 20 = 70. Convert.ToInt32 rounds halves to
            // even, so 12.5 becomes 12.
            return this.Steps.Select(step => Convert.ToInt32(step.Progress.Value * step.PercentOfTotal / 100.0)).Sum(percent => percent);
        }

        private void OnPropertyValueChangedHandler()
        {
            this.RaisePropertyChanged(() => this.Value);
            this.OnValueChanged?.Invoke(this.Value);
        }
    }
}
