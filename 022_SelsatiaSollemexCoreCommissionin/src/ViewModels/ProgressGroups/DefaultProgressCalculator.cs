/*
 * Computes a configuring group's progress from the components' current states and keeps the last
 * result for the getters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups
{
    internal class DefaultProgressCalculator : IDefaultProgressCalculator
    {
        #region Private Fields
        private int finished;
        private IEnumerable<string> componentStates = new string[0];
        #endregion

        #region Public Methods
        public IDefaultProgressCalculator CalculateProgress(string[] groupSubStates, string[] componentStates)
        {
            this.componentStates = componentStates;
            // A component counts as finished when its state is not among the group's sub-states;
            // for example, sub-states {a, b} and states {a, x, y} give 2 finished.
            finished = this.componentStates.Count(currentState => groupSubStates.All(subState => subState != currentState));
            return this;
        }

        public double GetProgress()
        {
            return CalculateProgress(finished, componentStates.Count());
        }
        public int GetFinishedComponents()
        {
            return finished;
        }
        #endregion

        #region Private Methods
        private static double CalculateProgress(int finished, int total)
        {
            // Continuing the example, 100 / 3 * 2 is about 66.7; with no components the result is
            // 0 instead of a division by zero.
            return total != 0 ? (100.0 / total) * finished : 0;
        }
        #endregion
    }
}
