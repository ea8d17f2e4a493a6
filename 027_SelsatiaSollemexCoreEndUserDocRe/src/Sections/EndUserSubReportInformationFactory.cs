using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Reports;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    /// <summary>
    /// Builds the end-user report's sections, each with its data source filled from the project when
    /// the report is first read. Sections that this program holds no report for are not shown.
    /// </summary>
    public class EndUserSubReportInformationFactory : IEndUserSubReportInformationFactory
    {
        private readonly IEndUserSubReportAppIntroInformationFactory appIntroInformationFactory;
        private readonly IEndUserSubReportUsersInformationFactory usersInformationFactory;
        private readonly IEndUserSubReportEnetInformationFactory enetInformationFactory;
        private readonly Func<Telerik.Reporting.Report, Lazy<IReportData>, EndUserSectionReportType, IReportInformationEndUserReport> createReport;

        public EndUserSubReportInformationFactory(
            IEndUserSubReportAppIntroInformationFactory appIntroInformationFactory,
            IEndUserSubReportUsersInformationFactory usersInformationFactory,
            IEndUserSubReportEnetInformationFactory enetInformationFactory,
            Func<Telerik.Reporting.Report, Lazy<IReportData>, EndUserSectionReportType, IReportInformationEndUserReport> createReport)
        {
            this.appIntroInformationFactory = appIntroInformationFactory;
            this.usersInformationFactory = usersInformationFactory;
            this.enetInformationFactory = enetInformationFactory;
            this.createReport = createReport;
        }

        public IReportInformationEndUserReport Create(EndUserSectionReportType reportType)
        {
            switch (reportType)
            {
                case EndUserSectionReportType.AppIntro:
                    return Create(new EndUserSubReportAppIntro(), () => appIntroInformationFactory.CreateReportSource(), reportType);
                case EndUserSectionReportType.Users:
                    return Create(new EndUserSubReportUsers(), () => usersInformationFactory.CreateReportSource(), reportType);
                case EndUserSectionReportType.AppNewConsumer:
                    return Create(new EndUserSubReportAppNewConsumer(), () => null, reportType);
                case EndUserSectionReportType.Enet:
                    return Create(new EndUserSubReportEnet(), () => enetInformationFactory.CreateReportSource(), reportType);
                case EndUserSectionReportType.FunctionTimer:
                    return Create(new EndUserSubReportFunctionTimer(), () => null, reportType);
                default:
                    throw new ArgumentOutOfRangeException(nameof(reportType), reportType, "No report exists for this section.");
            }
        }

        public bool CanShowSubReport(EndUserSectionReportType reportType)
        {
            switch (reportType)
            {
                case EndUserSectionReportType.AppIntro:
                case EndUserSectionReportType.Users:
                case EndUserSectionReportType.AppNewConsumer:
                case EndUserSectionReportType.FunctionTimer:
                    return true;
                case EndUserSectionReportType.Enet:
                    return enetInformationFactory.CanShowSubReport();
                default:
                    return false;
            }
        }

        private IReportInformationEndUserReport Create(Telerik.Reporting.Report report, Func<object> createDataSource, EndUserSectionReportType reportType)
        {
            // The data source is only built when the report is first read.
            return createReport.Invoke(report, new Lazy<IReportData>(() => new ReportData(new Dictionary<string, object>(), createDataSource())), reportType);
        }
    }
}
