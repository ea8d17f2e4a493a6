/*
 * Supplies the main report's captions from localized resources, plus the name of the currently
 * opened project. Only ProjectName, and Bookmark through it, query the project provider, and they
 * do so on every read, so they reflect whichever project is open at that moment.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Interfaces.Reports;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Reports.ReportDataSources
{
    public class MainReportDataSource : IMainReportDataSource
    {
        private readonly ICurrentProjectProvider projectProvider;

        public MainReportDataSource(ICurrentProjectProvider projectProvider)
        {
            this.projectProvider = projectProvider;
        }

        public string ProjectName
        {
            get
            {
                var currentOpenedProject = projectProvider.GetCurrentOpenedProject();
                return currentOpenedProject.EntityName;
            }
        }

        public string PrintDate
        {
            get { return Resources.Resources.ReportingPrintDate; }
        }

        public string Side
        {
            get { return Resources.Resources.ReportingSide; }
        }

        public string Documentation
        {
            get { return Resources.Resources.ReportingDocumentation; }
        }

        public string Project
        {
            get { return Resources.Resources.ReportingProject; }
        }

        public string ReportHeader 
        {
            get { return Resources.Resources.MainReportHeader; }
        }

        public string Bookmark
        {
            // Joins the documentation caption and the project name with one space: caption D and
            // project P give "D P".
            get { return string.Format("{0} {1}", Documentation, ProjectName); }
        }
    }
}
