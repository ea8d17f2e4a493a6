namespace Selsatia.Sollemex.Core.Interfaces
{
    /// <summary>
    /// Aggregates data point counts produced by different subsequently executed checks.
    /// </summary>
    public interface IDataPointAggregator
    {
        /// <summary>
        /// Return true, when maximum allowed amount of data points is reached.
        /// </summary>
        bool MaximumAllowedAmountOfDataPointsReached { get; }

        /// <summary>
        /// Returns the amount of data points that the projects data point capability allows.
        /// </summary>
        /// <returns>Returns the remaining data point count.</returns>
        int GetRemainingDataPointCount();

        /// <summary>
        /// Checks if there is enough capability to add an amount of data points.
        /// </summary>
        /// <param name="count">Data point count that wants to be added.</param>
        /// <returns>Returns true, if there is enough capability.</returns>
        bool CanAddAmountOfDataPoints(int count);
    }
}
