/*
 * Builds the end-user report wrapper for the currently opened project. Create hands a new
 * EndUserReport, a lazily built ReportData and the Main section type to the injected createReport
 * delegate, whose result is returned. The lazy data holds an empty parameter dictionary and a data
 * source whose ProjectName joins a resource caption with the project's entity name.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Resources;
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Ui.Reports;
using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    public class EndUserReportInformationFactory : IEndUserReportInformationFactory
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly Func<Telerik.Reporting.Report, Lazy<IReportData>, EndUserSectionReportType, IReportInformationEndUserReport> createReport;


        public EndUserReportInformationFactory(ICurrentProjectProvider currentProjectProvider, Func<Telerik.Reporting.Report, Lazy<IReportData>, EndUserSectionReportType, IReportInformationEndUserReport> createReport)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.createReport = createReport;
        }

        public IReportInformationEndUserReport Create()
        { 
            // The project is read only when the lazy value is first requested, not when Create
            // runs.
            return createReport.Invoke(new EndUserReport(), new Lazy<IReportData>(() => new ReportData((IDictionary<string, object>)new Dictionary<string, object>(), CreateMainReportDataSource()!)), EndUserSectionReportType.Main);
        }

        private IEndUserReportDataSource CreateMainReportDataSource()
        {
            var projectModel = currentProjectProvider.GetCurrentOpenedProject()!;

            // For example, caption "Project:" and entity name "Bridge" give ProjectName "Project:
            // Bridge".
            return new EndUserReportDataSource
            {
                ProjectName = Resources_EndUserReport.EndUserReportProjectNameText + " " + projectModel.EntityName!
            };
        }
    }
}
