using System;
using System.Linq;
using log4net;
using Selsatia.Sollemex.Core.EndUserDoc.Report.Sections;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    /// <summary>
    /// Puts the end-user report together from the sections that can be shown, in the order of
    /// <see cref="EndUserSectionReportType"/>, renders it, saves it as PDF and opens the file.
    /// </summary>
    public class EndUserDocumentation : IEndUserDocumentation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(EndUserDocumentation));

        private readonly IEndUserReportService endUserReportService;
        private readonly IEndUserSubReportInformationFactory subReportInformationFactory;

        public EndUserDocumentation(IEndUserReportService endUserReportService, IEndUserSubReportInformationFactory subReportInformationFactory)
        {
            this.endUserReportService = endUserReportService;
            this.subReportInformationFactory = subReportInformationFactory;
        }

        public void Generate()
        {
            var subReports = Enum.GetValues(typeof(EndUserSectionReportType))
                                 .Cast<EndUserSectionReportType>()
                                 .Where(reportType => reportType != EndUserSectionReportType.Main && subReportInformationFactory.CanShowSubReport(reportType))
                                 .Select(reportType => subReportInformationFactory.Create(reportType).GetReport())
                                 .ToList();
            endUserReportService.AddSubReports(subReports);

            var renderingResult = endUserReportService.RenderReport(endUserReportService.CreateInstanceReportSource());
            var saveResult = endUserReportService.SaveAsPdf(renderingResult);
            if (saveResult.Successful)
            {
                endUserReportService.OpenPdf(saveResult.FilePath);
            }
            else if (saveResult.Exception != null)
            {
                Log.Error("Failed to save the end-user documentation.", saveResult.Exception);
            }
        }
    }
}
