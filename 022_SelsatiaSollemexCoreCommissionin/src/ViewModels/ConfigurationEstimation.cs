/*
 * Holds a snapshot of configuration progress, components done out of a total plus the remaining
 * time, and computes the expected finish time from it.
 */
using System;
using System.Text;

namespace Selsatia.Sollemex.Core.Commissioning.ViewModels
{
    internal class ConfigurationEstimation
    {
        private DateTime? estimatedFinish;

        public ConfigurationEstimation(int componentsDone, int componentCount, TimeSpan remainingTime)
        {
            ComponentsDone = componentsDone;
            ComponentCount = componentCount;
            RemainingTime = remainingTime;
        }

        public ConfigurationEstimation() : this(0, 0, TimeSpan.Zero)
        {
        }

        public int ComponentsDone { get; }

        public int ComponentCount { get; }

        public TimeSpan RemainingTime { get; }

        public DateTime EstimatedFinish()
        {
            // The finish time is computed from the local clock on the first call and cached, so
            // later calls return the same instant.
            return estimatedFinish ?? (estimatedFinish = DateTime.Now + RemainingTime).Value;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            // For example 3 of 10 done with five minutes left gives "3/10:00:05:00" followed by a
            // line break.
            sb.AppendLine($"{ComponentsDone}/{ComponentCount}:{RemainingTime}");
            return sb.ToString();
        }
    }
}
