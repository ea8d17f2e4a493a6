namespace Sollemex.LogicModule.Editor.Reports {
    using System.ComponentModel;

    using Selsatia.Sollemex.Core.Contracts.Reports;
    using Selsatia.Sollemex.Core.Reporting;

    using Telerik.Reporting;

    [AnalysisReportCategory("Logic Modul")]
    public partial class LogicReport : TelerikReport, IReportGroup {
        /// <summary>
        /// Top-level analysis report for the logic module; sub-reports are pulled in through the
        /// static Get functions of LogicModuleReportService.
        /// </summary>
        public LogicReport() {
            // Required for telerik Reporting designer support
            this.InitializeComponent();
        }
    }
}
