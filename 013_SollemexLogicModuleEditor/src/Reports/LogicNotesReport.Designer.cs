namespace Sollemex.LogicModule.Editor.Reports
{
    using Telerik.Reporting;

    /// <summary>
    /// Layout of the notes sub-report (its designer layout is not in the sources; plainest form: one detail row per
    /// node of the page handed in as the data source, showing the node's name).
    /// </summary>
    public partial class LogicNotesReport
    {
        private DetailSection detail;
        private TextBox textBoxNodeName;

        private void InitializeComponent()
        {
            this.detail = new DetailSection();
            this.textBoxNodeName = new TextBox();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.textBoxNodeName.Name = "textBoxNodeName";
            this.textBoxNodeName.Value = "= Fields.Name";
            this.detail.Items.AddRange(new ReportItemBase[] { this.textBoxNodeName });
            this.detail.Name = "detail";
            this.Items.AddRange(new ReportItemBase[] { this.detail });
            this.Name = "LogicNotesReport";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
