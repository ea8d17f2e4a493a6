namespace Sollemex.LogicModule.Editor.Reports {

    using Telerik.Reporting;

    public partial class LogicNotesReport : Report {
        /// <summary>
        /// Layout comes from the designer-generated InitializeComponent.
        /// </summary>
        public LogicNotesReport() {
            // Required for telerik Reporting designer support
            this.InitializeComponent();
        }
    }
}
