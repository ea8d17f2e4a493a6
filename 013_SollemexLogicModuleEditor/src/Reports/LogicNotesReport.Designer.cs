namespace Sollemex.LogicModule.Editor.Reports
{
    using Telerik.Reporting;

    /// <summary>
    /// Layout of the notes sub-report: one detail row per node of the page handed in as the data source
    /// (NodeModelReportSource), its Left values beside its Right values and their Value2, as the other report value
    /// lists are laid out.
    /// </summary>
    public partial class LogicNotesReport
    {
        private DetailSection detail;
        private List listLeft;
        private List listRight;

        private void InitializeComponent()
        {
            this.detail = new DetailSection();
            this.listLeft = new List();
            this.listRight = new List();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.listLeft.Name = "listLeft";
            this.listLeft.Bindings.Add(new Binding("DataSource", "=Fields.Left"));
            this.listLeft.Items.Add(new TextBox { Name = "textBoxLeftValue", Value = "=Fields.Value" });
            this.listRight.Name = "listRight";
            this.listRight.Bindings.Add(new Binding("DataSource", "=Fields.Right"));
            this.listRight.Items.AddRange(new ReportItemBase[] { new TextBox { Name = "textBoxRightValue", Value = "=Fields.Value" }, new TextBox { Name = "textBoxRightValue2", Value = "=Fields.Value2" } });
            this.detail.Items.AddRange(new ReportItemBase[] { this.listLeft, this.listRight });
            this.detail.Name = "detail";
            this.Items.AddRange(new ReportItemBase[] { this.detail });
            this.Name = "LogicNotesReport";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
