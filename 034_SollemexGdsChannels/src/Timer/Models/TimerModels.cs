using System;
using Sollemex.GdsChannels.Timer;

namespace Sollemex.GdsChannels.Timer.Models
{
    /// <summary>
    /// Represents the whole day.
    /// </summary>
    public class AllTimeOfDay : ITimeOfDay
    {
    }

    /// <summary>
    /// Represents an fixed period of a day. For example office hours.
    /// </summary>
    public class BoundedTimeOfDay : ITimeOfDay
    {
        /// <summary>
        /// Gets or sets when this time of day start.
        /// </summary>
        /// <value>
        /// When this time of day start.
        /// </value>
        public TimeSpan StartTime { get; set; }

        /// <summary>
        /// Gets or sets when this time of day end.
        /// </summary>
        /// <value>
        /// When this time of day end.
        /// </value>
        public TimeSpan EndTime { get; set; }
    }

    /// <summary>
    /// Represents an time of the day from astronomical dawn till astronomical dusk.
    /// </summary>
    public class DawnTillDuskTimeOfDay : ITimeOfDay
    {
    }

    /// <summary>
    /// Represents an time of the day from astronomical dusk till astronomical dawn.
    /// </summary>
    public class DuskTillDawnTimeOfDay : ITimeOfDay
    {
    }

    /// <summary>
    /// Represents one point in time. For example noon.
    /// </summary>
    public class FixedTimeOfDay : ITimeOfDay
    {
        /// <summary>
        /// Gets or sets the point in time.
        /// </summary>
        /// <value>
        /// The point in time.
        /// </value>
        public TimeSpan Time { get; set; }
    }

    /// <summary>
    /// Represents validity without end.
    /// </summary>
    /// <remarks>
    /// This instance can be inherited and extended.
    /// </remarks>
    public class OpenEndTimerValidity : ITimerValidity
    {
        /// <summary>
        /// Gets or sets the validity begin.
        /// </summary>
        /// <value>
        /// The validity begin.
        /// </value>
        public DateTime BeginDate { get; set; }
    }

    /// <summary>
    /// Represents a counted validity time.
    /// </summary>
    public class CountedTimerValidity : OpenEndTimerValidity
    {
        /// <summary>
        /// Gets or sets the maximum occurrences.
        /// </summary>
        /// <value>
        /// The maximum occurrences.
        /// </value>
        public int Occurrences { get; set; }
    }

    /// <summary>
    /// Represents a validity span with end.
    /// </summary>
    public class TimeSpanTimerValidity : OpenEndTimerValidity
    {
        /// <summary>
        /// Gets or sets the validity end.
        /// </summary>
        /// <value>
        /// The validity end.
        /// </value>
        public DateTime EndDate { get; set; }
    }
}
