namespace Sollemex.LogicModule.Editor.Reports {
    using Selsatia.Sollemex.Core.Reporting;

    using Telerik.Reporting;

    public partial class LogicNotesReport : TelerikReport {
        /// <summary>
        /// Layout comes from the designer-generated InitializeComponent.
        /// </summary>
        public LogicNotesReport() {
            // Required for telerik Reporting designer support
            this.InitializeComponent();
        }
    }
}
