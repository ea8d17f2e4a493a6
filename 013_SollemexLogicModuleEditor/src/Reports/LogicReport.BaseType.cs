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
    }
}
