/*
 * Turns a timer's validity setting into report rows. CreateValues switches on SelectedValidity and
 * delegates to one builder per kind. Each builder returns a header row naming the validity kind,
 * followed by the rows with its dates or count. All rows are first-level entries made through the
 * shared report value data source factory.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    using System.Collections.Generic;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports;

    /// <summary>
    /// This class represents a service for creating timer validity values for reports.
    /// </summary>
    public sealed class TimerValidityValuesService : ITimerValidityValuesService
    {
        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimerValidityValuesService" /> class.
        /// </summary>
        /// <param name="reportValueDataSourceFactory">The report value data source factory.</param>
        public TimerValidityValuesService(IReportValueDataSourceFactory reportValueDataSourceFactory)
        {
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
        }

        /// <summary>
        /// Creates the values by the specified <see cref="ITimerValidity" /> model.
        /// </summary>
        /// <param name="timerValidity">The timer validity model.</param>
        /// <returns>
        /// The list of data sources.
        /// </returns>
        public IList<IReportValueDataSource> CreateValues(ITimerValidity timerValidity)
        {
            // Any SelectedValidity outside the four handled kinds yields an empty list, so the
            // timer gets no validity rows rather than an error.
            switch (timerValidity.SelectedValidity)
            {
                case TimerValidityEnum.Begin:
                    return this.CreateBeginValidity(timerValidity);
                case TimerValidityEnum.BeginToEnd:
                    return this.CreateBeginToEndValidity(timerValidity);
                case TimerValidityEnum.End:
                    return this.CreateEndValidity(timerValidity);
                case TimerValidityEnum.Occurrences:
                    return this.CreateOccurrencesValidity(timerValidity);
                default:
                    return new List<IReportValueDataSource>();
            }
        }

        /// <summary>
        /// Two rows: the validity header marked as 'from', then the begin date. A null Begin passes
        /// a null value to the factory; otherwise the date is formatted with the standard short
        /// date pattern 'd' of the current culture.
        /// </summary>
        private IList<IReportValueDataSource> CreateBeginValidity(ITimerValidity timerValidity)
        {
            return new List<IReportValueDataSource>
            {
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersValidity, ReportingResource.TimersValidityFrom, TreeValueDataSourceLevel.First),
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersValidityFrom, timerValidity.Begin?.ToString("d"), TreeValueDataSourceLevel.First),
            };
        }

        /// <summary>
        /// Three rows: header, begin date and end date. The end row appends the end-of-day text
        /// after a space, so a null End still produces that text with a leading space, because
        /// concatenating null gives an empty string.
        /// </summary>
        private IList<IReportValueDataSource> CreateBeginToEndValidity(ITimerValidity timerValidity)
        {
            return new List<IReportValueDataSource>
            {
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersValidity, ReportingResource.TimersValidityFromTo, TreeValueDataSourceLevel.First),
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersValidityFrom, timerValidity.Begin?.ToString("d"), TreeValueDataSourceLevel.First),
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersValidityTo, timerValidity.End?.ToString("d") + " " + ReportingResource.TimersValidityAt2359, TreeValueDataSourceLevel.First)
            };
        }

        /// <summary>
        /// Two rows: the header marked as 'to', then the end date followed by the end-of-day text,
        /// built the same way as in the begin-to-end case.
        /// </summary>
        private IList<IReportValueDataSource> CreateEndValidity(ITimerValidity timerValidity)
        {
            return new List<IReportValueDataSource>
            {
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersValidity, ReportingResource.TimersValidityTo, TreeValueDataSourceLevel.First),
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersValidityTo, timerValidity.End?.ToString("d") + " " + ReportingResource.TimersValidityAt2359, TreeValueDataSourceLevel.First),
            };
        }

        /// <summary>
        /// Two rows: the header marked as occurrences, then the occurrence count converted with
        /// ToString.
        /// </summary>
        private IList<IReportValueDataSource> CreateOccurrencesValidity(ITimerValidity timerValidity)
        {
            return new List<IReportValueDataSource>
            {
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersValidity, ReportingResource.TimersValidityOccurrences, TreeValueDataSourceLevel.First),
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersValidityOccurrences, timerValidity.Occurrences.ToString(), TreeValueDataSourceLevel.First),
            };
        }
    }
}
