namespace Sollemex.LogicModule.Editor.Reports
{
    using System.Windows;
    using System.Windows.Threading;
    using global::Selsatia.Sollemex.Core.Contracts.Reports;
    using global::Selsatia.Sollemex.Universal.Helper;
    using Sollemex.LogicModule.Editor.Controller;
    using Sollemex.LogicModule.Editor.Contracts.Public;
    using Sollemex.LogicModule.Editor.Models;
    using Sollemex.LogicModule.Editor.ViewModels;

    using Mindscape.WpfDiagramming;

    public partial class LogicReport
        : Telerik.Reporting.Report
    {
        /// <summary>
        /// Telerik report that groups rows by DeviceName and fills each group's detail with a
        /// sub-report built from that row's LogicPages.
        /// </summary>
        public LogicReport()
        {
            // Builds the sections, group, Header parameter and style sheet declared in the
            // designer file.
            this.InitializeComponent();
        }
    }
}
