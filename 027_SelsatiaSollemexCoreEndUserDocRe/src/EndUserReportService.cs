/*
 * Keeps one end-user report per opened project and turns it into a PDF file. The report is built
 * lazily through the information factory and then named. Closing a project swaps in a new lazy, so
 * the next access rebuilds the report. Callers attach sub-reports, wrap the report in an instance
 * source, render it to PDF bytes, save them through a save-file dialog and may open the saved
 * file.
 */
using Selsatia.Sollemex.Core.Ui.Reports;
using Selsatia.Sollemex.Resources;
using Prism.Events;
using System;
using Telerik.Reporting;
using Telerik.Reporting.Processing;
using Selsatia.Sollemex.Universal;
using System.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using System.IO;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    public class EndUserReportService : IEndUserReportService
    {
        private readonly IReportProcessor reportProcessor;
        private readonly IEndUserReportInformationFactory reportInformationFactory;
        private readonly IDialogService dialogService;
        private readonly IProcess process;
        private Lazy<Telerik.Reporting.Report> endUserReport;
        /// <summary>
        /// Kept across saves so the dialog reopens in the last chosen folder.
        /// </summary>
        private string? lastUsedDirectory;

        public Telerik.Reporting.Report EndUserReport => endUserReport.Value;

        public EndUserReportService(
            IReportProcessor reportProcessor,
            IEndUserReportInformationFactory reportInformationFactory,
            IDialogService dialogService,
            IProcess process, 
            IEventAggregator eventAggregator)
        {
            this.reportProcessor = reportProcessor;
            this.reportInformationFactory = reportInformationFactory;
            this.dialogService = dialogService;
            this.process = process;

            endUserReport = new Lazy<Telerik.Reporting.Report>(Load);

            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(OnProjectClosed);
        }

        public void AddSubReports(IEnumerable<Telerik.Reporting.Report> subReports)
        {
            // Reading Value builds the report if needed. Sub-reports are attached only when its
            // data source is an EndUserReportDataSource; otherwise the call does nothing.
            if (endUserReport.Value.DataSource is EndUserReportDataSource dataSource)
            {
                // Clearing first makes each call replace the previous sub-report list instead of
                // appending to it.
                dataSource.ReportSources.Clear();

                foreach (var subReport in subReports)
                {
                    dataSource.ReportSources.Add(new InstanceReportSource
                    {
                        ReportDocument = subReport
                    });
                }
            }
        }

        public InstanceReportSource CreateInstanceReportSource()
        {
            return new InstanceReportSource
            {
                ReportDocument = EndUserReport
            };
        }

        public RenderingResult RenderReport(InstanceReportSource instanceReportSource)
        {
            var deviceInfo = new Hashtable();
            return reportProcessor.RenderReport("PDF", instanceReportSource, deviceInfo);
        }

        public EndUserReportSaveToPdfResult SaveAsPdf(RenderingResult result)
        {
            // For example, a document named "Report" is offered as "Report.pdf" in the dialog.
            var pdfFileName = result.DocumentName + ".pdf";

            var filePath = GetFilePath(pdfFileName);

            if (filePath != null)
            {
                try
                {
                    using (var fileStream = new FileStream(filePath, FileMode.Create))
                    {
                        fileStream.Write(result.DocumentBytes, 0, result.DocumentBytes.Length);
                    }
                    return new EndUserReportSaveToPdfResult(true, filePath);
                }
                catch (Exception ex)
                {
                    return new EndUserReportSaveToPdfResult(ex);
                }
            }
            else
            {
                // A null path means the dialog gave no usable file, so the result is unsuccessful
                // and marked as cancelled by the user.
                return new EndUserReportSaveToPdfResult(false, true);
            }
        }

        public void OpenPdf(string outputFile)
        {
            process.Start(outputFile);
        }

        private string? GetFilePath(string fileName)
        {
            var file = dialogService.ShowSaveFileDialogAsync(
                fileName,
                "*.pdf",
                "PDF (*.pdf)|*.pdf",
                Resources_EndUserReport.SavePdfTitleHeader,
                GetInitialDirectory());

            // A path is accepted only when the dialog task was neither cancelled nor faulted and
            // its result is not blank. Reading Result waits for the task to finish.
            if (file.IsCanceled == false
                && file.IsFaulted == false
                && string.IsNullOrWhiteSpace(file.Result) == false)
            {
                lastUsedDirectory = Path.GetDirectoryName(file.Result);
                return file.Result;
            }

            return null;
        }

        private Telerik.Reporting.Report Load()
        {
            var report = reportInformationFactory.Create().GetReport();
            report.DocumentName = Resources_EndUserReport.EndUserReportDocumentName;
            report.DocumentMapText = GetMainReportDocumentMapText();
            return report;
        }

        private string GetMainReportDocumentMapText()
        {
            // The document map text is looked up using the enum name "Main" as the resource key.
            return Resources_EndUserReport.ResourceManager.GetString(Enum.GetName(typeof(EndUserSectionReportType),EndUserSectionReportType.Main));
        }

        private string GetInitialDirectory()
        {
            // Falls back when no folder has been remembered yet or the remembered folder no longer
            // exists.
            if (lastUsedDirectory != null && Directory.Exists(lastUsedDirectory))
            {
                return lastUsedDirectory;
            }
            // Path.Combine with one argument returns it unchanged, so this is the user's Personal
            // folder.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        private void OnProjectClosed(SelsatiaEventArgs args)
        {
            // The old report and its sub-reports are dropped. The next EndUserReport access runs
            // Load again for whichever project is then current.
            endUserReport = new Lazy<Telerik.Reporting.Report>(Load);
        }
    }
}
