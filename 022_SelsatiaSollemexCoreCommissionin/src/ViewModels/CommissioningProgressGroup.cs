/*
 * Tracks which registered steps of a commissioning group have finished and turns that into a
 * Progress percentage that notifies bindings. Steps are registered through Add and marked finished
 * through Update, and each Update recomputes Progress from the current step counts.
 */
using System.Collections.Concurrent;
using System.Linq;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels
{
    internal class CommissioningProgressGroup : NotifyBindableBase, ICommissioningProgressGroup
    {
        /// <summary>
        /// Keyed by the step instance, so adding the same step twice keeps the first entry and its
        /// description.
        /// </summary>
        private readonly ConcurrentDictionary<IStep, ProgressGroupStep> steps = new ConcurrentDictionary<IStep, ProgressGroupStep>();

        public System.Enum Name { get; set; }

        public string Description
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// A group with no steps counts as finished even while Progress is still zero.
        /// </summary>
        public bool IsFinished => Progress >= 100 || steps.Count == 0;

        public double Progress
        {
            get => Get<double>();
            set => Set(value);
        }

        public bool ShowInternalProgress { get; set; }

        private class ProgressGroupStep
        {
            public IStep Step { get; set; }
            public bool IsFinished { get; set; }
            public string Description { get; set; }
        }

        public void Add(IStep step, string description = "")
        {
            steps.TryAdd(step, ToProgressGroupStep(step, description));
        }

        public void Update(IStep step)
        {
            // A null or unregistered step is ignored, but Progress is still recomputed.
            if (step != null && steps.ContainsKey(step))
            {
                steps[step].IsFinished = true;
            }

            UpdateProgress();
        }

        private void UpdateProgress()
        {
            var finishedSteps = steps.Values.Count(s => s.IsFinished);
            // With no steps, 0 finished equals a count of 0, so Progress becomes 100.
            if (finishedSteps == steps.Count)
            {
                Progress = 100.0;
            }
            else if (steps.Count == 1)
            {
                // A single unfinished step reports 1 rather than 0.
                Progress = 1.0;
            }
            else
            {
                // With 4 steps and 1 finished this gives 100.0 / 4 * 1 = 25.
                Progress = 100.0 / steps.Count * finishedSteps;
            }
        }

        private ProgressGroupStep ToProgressGroupStep(IStep step, string description)
        {
            return new ProgressGroupStep
            {
                Step = step,
                Description = description
            };
        }
    }
}
