/*
 * Forwards each Create overload to the matching ReportValueDataSource constructor. The
 * four-argument overload turns a null alternativeValue2 into "" first. A blank value2 then yields
 * "" as Value2 rather than null.
 */
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories
{
    public class ReportValueDataSourceFactory : IReportValueDataSourceFactory
    {
        public IReportValueDataSource Create() => new ReportValueDataSource();

        public IReportValueDataSource Create(string value, int groupLevel = 0) =>
            new ReportValueDataSource(value, groupLevel: groupLevel);

        /// <summary>
        /// The three-argument constructor uses its default alternative of "", so a whitespace
        /// value2 becomes "".
        /// </summary>
        public IReportValueDataSource Create(string value, string value2, int groupLevel = 0) =>
            new ReportValueDataSource(value, value2, groupLevel);

        public IReportValueDataSource Create(string value, string value2, string alternativeValue2,
            int groupLevel = 0)
        {
            return new ReportValueDataSource(value, value2, groupLevel, alternativeValue2 ?? string.Empty);
        }
    }
}
