/*
 * Builds the general report entry: Create hands a new GeneralReport, report data wrapped in a
 * Lazy, and ReportType.General to the injected createReport delegate. The Lazy delays all work
 * until the report data is first read. At that point the currently opened project is fetched and
 * its TimeZoneId is turned into a display name. A new GeneralReportDataSource then gets localized
 * labels and project values, and is passed through project.MapProperties. The result of that call
 * becomes the report source.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Ui.Interfaces.Reports.ReportDataSources;
using Selsatia.Sollemex.Universal.Extensions;
using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories
{
    public class GeneralReportInformationFactory : IGeneralReportInformationFactory
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly ITimeZoneProvider timeZoneProvider;
        private readonly Func<Report, Lazy<IReportData>,ReportType, IReportInformation> createReport;

        public GeneralReportInformationFactory(ICurrentProjectProvider currentProjectProvider, ITimeZoneProvider timeZoneProvider, Func<Report, Lazy<IReportData>, ReportType, IReportInformation> createReport)
        {
            this.timeZoneProvider = timeZoneProvider;
            this.createReport = createReport;
            this.currentProjectProvider = currentProjectProvider;
        }

        public IReportInformation Create()
        {
            // The parameter dictionary for this report is empty. CreateGeneralReportSource runs
            // inside the Lazy, so calling Create does not yet read the project or the time zone.
            return createReport.Invoke(new GeneralReport(), new Lazy<IReportData>(() => new ReportData(new Dictionary<string, object>(), CreateGeneralReportSource())), ReportType.General);
        }

        private static void SetValues(GeneralReportDataSource generalReportDataSource, Contracts.Projects.IProjectModel project, string timeZone)
        {
            generalReportDataSource.ProjectName = project.EntityName;
            // Only Latitude is checked. With Latitude "48.1" and Longitude "11.5" the text is
            // "48.1, 11.5". With Latitude null or "" the text is "-,-", whatever Longitude holds.
            generalReportDataSource.LatitudeLongitude = string.IsNullOrEmpty(project.Latitude) ? "-,-" : project.Latitude + ", " + project.Longitude;
            generalReportDataSource.TimeZone = timeZone;
            // Both the localized status text and the raw flag are stored, one in NtpStatus and one
            // in NtpStatusBool.
            generalReportDataSource.NtpStatus = project.NtpActive ? Properties.Resources.ReportingNtpIsActive : Properties.Resources.ReportingNtpIsInactive;
            generalReportDataSource.NtpStatusBool = project.NtpActive;
        }

        private static void SetLabels(GeneralReportDataSource generalReportDataSource)
        {
            generalReportDataSource.ProjectLabel = Properties.Resources.ReportingProjectLabel;
            generalReportDataSource.GeoInformationLabel = Properties.Resources.ReportingGeoInformationLabel;
            generalReportDataSource.LatitudeLongitudeLabel = Properties.Resources.ReportingLatitudeLongitudeLabel;
            generalReportDataSource.TimeZoneLabel = Properties.Resources.ReportingTimezoneLabel;
            generalReportDataSource.DateAndTimeSettingsLabel = Properties.Resources.ReportingDateAndTimeSettingsLabel;
            generalReportDataSource.NtpStatusLabel = Properties.Resources.ReportingNtpStatus;
            generalReportDataSource.NtpServerAddressLabel = Properties.Resources.ReportingNtpServerAddress;
        }

        private IReportSource CreateGeneralReportSource()
        {
            var project = currentProjectProvider.GetCurrentOpenedProject();
            // The time zone text is derived from the project, so the project must be fetched
            // first.
            var timeZone = timeZoneProvider.GetTimeZoneDisplayName(project.TimeZoneId);
            var generalReportDataSource = new GeneralReportDataSource();
            // Labels and values go into separate properties of the same object, so the two calls
            // do not overwrite each other.
            SetLabels(generalReportDataSource);
            SetValues(generalReportDataSource, project, timeZone);
            // The returned source is whatever MapProperties gives back for the filled object.
            return project.MapProperties(generalReportDataSource);
        }
    }
}
