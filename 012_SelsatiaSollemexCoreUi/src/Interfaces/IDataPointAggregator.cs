using System;

namespace Selsatia.Sollemex.Core.Ui.Interfaces
{
    /// <summary>
    /// This interface describes the datapoint notification limitations.
    /// </summary>
    public interface IDataPointAggregator : IDisposable
    {
        /// <summary>
        /// If this property returns true you cannot add any datapoints
        /// anymore.
        /// </summary>
        bool MaximumAllowedAmountOfDataPointsReached { get; }

        /// <summary>
        /// Indicates the amount of remaining Datapoints that you are allowed to assign
        /// to a service.
        /// </summary>
        int GetRemainingDataPointCount();

        /// <summary>
        /// This method returns true if the given amount is allowed to add.
        /// </summary>
        /// <param name="count">Amount of datapoints that should be added.</param>
        /// <returns>True if its still ok to add the datapoints.</returns>
        bool CanAddAmountOfDataPoints(int count);
    }
}
