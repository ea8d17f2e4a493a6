/*
 * Holds the data for the general report. Label properties carry localized captions and their
 * partner properties carry project data; NtpStatusBool holds the raw flag behind NtpStatus.
 * ReportHeader and Bookmark have only getters and no initializer, so they stay null.
 */
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources
{
    public class GeneralReportDataSource : IReportSource
    {
        public string ReportHeader { get; }
        public string Bookmark { get; }
        public string LatitudeLongitude { get; set; }
        public string LatitudeLongitudeLabel { get; set; }
        public string TimeZone { get; set; }
        public string TimeZoneLabel { get; set; }
        public string ProjectName { get; set; }
        public string ProjectLabel { get; set; }
        public string GeoInformationLabel { get; set; }
        public string DateAndTimeSettingsLabel { get; set; }
        public string NtpStatusLabel { get; set; }
        public string NtpServerAddressLabel { get; set; }
        public string NtpStatus { get; set; }
        public string NtpServerAddress { get; set; }
        public bool NtpStatusBool { get; set; }
    }
}
