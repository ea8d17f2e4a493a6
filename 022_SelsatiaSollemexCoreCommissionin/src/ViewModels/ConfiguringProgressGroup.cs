/*
 * Tracks the progress of one named group of components as a percentage with finished and total
 * counts, raising change notifications for binding.
 */
using Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups;
using Selsatia.Sollemex.Universal.Mvvm;
using System;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels
{
    internal class ConfiguringProgressGroup : NotifyBindableBase, IConfiguringProgressGroup
    {
        private double progress = 0;

        /// <inheritdoc />
        public ConfiguringProgressGroup()
        {
            // A new group starts at -1; InitProgress sets 0, SetFinished sets 100, and IsFinished
            // is true from 100 upward.
            Progress = -1;
        }

        /// <inheritdoc />
        public Enum Name { get; set; }

        /// <inheritdoc />
        public string Description
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <inheritdoc />
        public double Progress { get => progress; set { progress = value;  RaisePropertyChanged("Progress"); } }
        
        /// <inheritdoc />
        public int FinishedComponents
        {
            get => Get<int>();
            set => Set(value);
        }

        /// <inheritdoc />
        public int ComponentCount
        {
            get => Get<int>();
            set => Set(value);
        }

        /// <inheritdoc />
        public bool IsFinished => Progress >= 100;

        /// <inheritdoc />
        public bool ShowInternalProgress { get; set; }

        /// <inheritdoc />
        public string[] ComponentSubStates { get; set; }

        /// <inheritdoc />
        public void Update(double value, int finishedComponents, int componentCount)
        {
            // Counts are assigned before Progress, so a listener reacting to the Progress
            // notification already sees the new counts.
            FinishedComponents = finishedComponents;
            ComponentCount = componentCount;
            Progress = value;
        }

        /// <inheritdoc />
        public void InitProgress()
        {
            Progress = 0;
        }

        /// <inheritdoc />
        public void SetFinished()
        {
            Progress = 100;
        }
    }
}
