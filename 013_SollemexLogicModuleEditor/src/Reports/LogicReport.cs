/*
 * Telerik report serving as the logic module's main report; its constructor builds the
 * designer-generated layout.
 */
namespace Sollemex.LogicModule.Editor.Reports {
    using System.ComponentModel;

    using Selsatia.Sollemex.Core.Contracts.Reports;

    using Telerik.Reporting;

    public partial class LogicReport {
        public LogicReport() {
            // Required for telerik Reporting designer support
            this.InitializeComponent();
        }
    }
}
