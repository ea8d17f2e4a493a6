/*
 * Report preview view model around a Telerik Reporting main report, its report settings and a
 * generate command. It is IDisposable, so whoever holds it has to call Dispose.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Universal;
using Telerik.Reporting;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
    public interface IReportPreviewViewModel : IDisposable
    {
        Report MainReport { get; }

        RelayCommand GenerateDocumentationCommand { get; }

        IReportSettings ReportSettings { get; }

        bool ShowGenerationHint { get; set; }
    }
}
