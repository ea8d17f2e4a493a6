using System.Collections.Generic;
using System.Linq;

namespace Sollemex.GdsChannels.Timer.Reports
{
    /// <summary>
    /// Timer report row.
    /// </summary>
    public class TimerReportRow
    {
        #region Constructors
        /// <summary>
        /// Initialises a new instance of the <see cref="TimerReportRow"/> class.
        /// </summary>
        /// <param name="timerName">Name of the timer.</param>
        /// <param name="deviceName">Name of the device.</param>
        /// <param name="channelName">Name of the channel.</param>
        /// <param name="startDateTime">Start Date and Time</param>
        /// <param name="recurrence">Recurrence </param>
        /// <param name="endDateTime">End Date and Time</param>
        /// <param name="dataPointName">Name of the data point.</param>
        /// <param name="dataPointValue">Value of the data point.</param>
        public TimerReportRow(string timerName, string deviceName, string channelName, IEnumerable<string> startDateTime, IEnumerable<string> recurrence, IEnumerable<string> endDateTime, string dataPointName, string dataPointValue)
        {
            // A null sequence becomes a two-element array of nulls, so the date and time columns
            // stay null without an exception. An array is used as passed; any other sequence is
            // copied to an array. A sequence with fewer than two items throws
            // IndexOutOfRangeException below.
            string[] s = (startDateTime ?? new string[2]) as string[] ?? (startDateTime ?? new string[0]).ToArray();
            string[] r = (recurrence ?? new string[2]) as string[] ?? (recurrence ?? new string[0]).ToArray();
            string[] e = (endDateTime ?? new string[2]) as string[] ?? (endDateTime ?? new string[0]).ToArray();

            this.TimerName = timerName;
            this.DeviceName = deviceName;
            this.ChannelName = channelName;
            // Element 0 holds the date and element 1 the time; any further elements are ignored.
            this.StartDate = s[0];
            this.StartTime = s[1];
            // Recurrence uses the same layout: element 0 is the recurrence and element 1 its
            // details.
            this.Recurrence = r[0];
            this.RecurrenceDetails = r[1];
            this.EndDate = e[0];
            this.EndTime = e[1];
            this.DataPointName = dataPointName;
            this.DataPointValue = dataPointValue;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="TimerReportRow"/> class.
        /// </summary>
        /// <param name="dataPointName">Name of the data point.</param>
        /// <param name="dataPointValue">Value of the data point.</param>
        public TimerReportRow(string dataPointName, string dataPointValue)
            : this(null, null, null, null, null, null, dataPointName, dataPointValue)
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the timer name.
        /// </summary>
        /// <value>
        /// The timer name.
        /// </value>
        public string TimerName { get; private set; }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        /// <value>
        /// The name of the device.
        /// </value>
        public string DeviceName { get; private set; }

        /// <summary>
        /// Gets the name of the channel.
        /// </summary>
        /// <value>
        /// The name of the channel.
        /// </value>
        public string ChannelName { get; private set; }

        /// <summary>
        /// Gets the StartDate.
        /// </summary>
        /// <value>
        /// The StartDate.
        /// </value>
        public string StartDate { get; private set; }

        /// <summary>
        /// Gets the StartTime.
        /// </summary>
        /// <value>
        /// The StartTime.
        /// </value>
        public string StartTime { get; private set; }

        /// <summary>
        /// Gets the Recurrence.
        /// </summary>
        /// <value>
        /// The Recurrence.
        /// </value>
        public string Recurrence { get; private set; }

        /// <summary>
        /// Gets the RecurrenceDetails.
        /// </summary>
        /// <value>
        /// The RecurrenceDetails.
        /// </value>
        public string RecurrenceDetails { get; private set; }

        /// <summary>
        /// Gets the EndDate.
        /// </summary>
        /// <value>
        /// The EndDate.
        /// </value>
        public string EndDate { get; private set; }

        /// <summary>
        /// Gets the EndTime.
        /// </summary>
        /// <value>
        /// The EndTime.
        /// </value>
        public string EndTime { get; private set; }

        /// <summary>
        /// Gets the name of the data point.
        /// </summary>
        /// <value>
        /// The name of the data point.
        /// </value>
        public string DataPointName { get; private set; }

        /// <summary>
        /// Gets the value of the data point.
        /// </summary>
        /// <value>
        /// The value of the data point.
        /// </value>
        public string DataPointValue { get; private set; }

        #endregion
    }
}
