/*
 * Builds the main report once, on first access, from the report definition the factory returns. It
 * names the report after the currently opened project and keeps only the branding picture that
 * matches the UI language. AddSubReports appends reports to the main report's data source, and
 * reading it loads the report first if that has not happened yet.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Ui.Interfaces.Reports;
using Selsatia.Sollemex.Core.Ui.Interfaces.Reports.ReportDataSources;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources;
using Selsatia.Sollemex.Universal.Helper;
using System;
using System.Collections.Generic;
using System.Globalization;
using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
    public class MainReportService : IMainReportService
    {
        private readonly IMainReportInformationFactory mainReportInformationFactory;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IFileService fileService;
        private readonly Lazy<Report> mainReport;

        public MainReportService(IMainReportInformationFactory mainReportFactory, ICurrentProjectProvider currentProjectProvider, IFileService fileService)
        {
            this.fileService = fileService;
            this.currentProjectProvider = currentProjectProvider;
            mainReportInformationFactory = mainReportFactory;
            // Because loading is deferred, the project name and the UI culture are read at first
            // access rather than at construction.
            mainReport = new Lazy<Report>(Load);
        }

        public Report MainReport => mainReport.Value;

        public void AddSubReports(IEnumerable<Report> subReports)
        {
            // If the data source is some other type, the cast throws; if it is null, the
            // sub-reports are ignored.
            var mainReportDataSource = (MainReportDataSource)mainReport.Value.DataSource;
            if (mainReportDataSource != null)
            {
                foreach (var subReport in subReports)
                {
                    mainReportDataSource.ReportSources.Add(new InstanceReportSource() { ReportDocument = subReport });
                }
            }
        }

        private Report Load()
        {
            Report mainReport = mainReportInformationFactory.Create().GetReport();

            var project = currentProjectProvider.GetCurrentOpenedProject();
            if (project != null)
            {
                // The document name goes through the file service's validation, while the document
                // map text keeps the raw entity name.
                mainReport.DocumentName = fileService.ValidateFileName(project.EntityName);
                mainReport.DocumentMapText = project.EntityName;
            }
            
            // If there is no pageHeader section, both branding pictures keep the visibility set in
            // the definition.
            if (mainReport.Items["pageHeader"] is PageHeaderSection pageHeader)
            {
                var pictureBoxGer = (PictureBox)pageHeader.Items["SelsatiaBrandingAppNameGer"];
                var pictureBoxEng = (PictureBox)pageHeader.Items["SelsatiaBrandingAppNameEngg"];
                // Only cultures whose language code is "de" show the German picture; any other
                // language, such as "fr", shows the English one.
                if (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "de")
                {
                    pictureBoxEng.Visible = false;
                }
                else
                {
                    pictureBoxGer.Visible = false;
                }
            }

            return mainReport;
        }
    }
}
