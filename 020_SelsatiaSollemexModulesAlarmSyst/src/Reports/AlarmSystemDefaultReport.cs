namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    using Telerik.Reporting;
    using Telerik.Reporting.Drawing;

    /// <summary>
    /// Layout of a chapter's content rows: the settings on the left, their configuration on the right, under the
    /// chapter's two column headers (its layout is not in the sources; this is its plainest form).
    /// </summary>
    public class AlarmSystemDefaultReport : Telerik.Reporting.Report
    {
        private DetailSection detail;

        private TextBox textBoxLeft;

        private TextBox textBoxRight;

        public AlarmSystemDefaultReport()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            var reportParameter1 = new ReportParameter();
            var reportParameter2 = new ReportParameter();
            this.detail = new DetailSection();
            this.textBoxLeft = new Telerik.Reporting.TextBox();
            this.textBoxRight = new Telerik.Reporting.TextBox();
            this.textBoxLeft.Name = "textBoxLeft";
            this.textBoxLeft.Location = new PointU(Unit.Cm(0D), Unit.Cm(0D));
            this.textBoxLeft.Size = new SizeU(Unit.Cm(8.8D), Unit.Cm(0.5D));
            this.textBoxLeft.Value = "=Fields.Left";
            this.textBoxRight.Name = "textBoxRight";
            this.textBoxRight.Location = new PointU(Unit.Cm(8.9D), Unit.Cm(0D));
            this.textBoxRight.Size = new SizeU(Unit.Cm(8.8D), Unit.Cm(0.5D));
            this.textBoxRight.Value = "=Fields.Right";
            this.detail.Height = Unit.Cm(0.5D);
            this.detail.Name = "detail";
            this.detail.Items.AddRange(new ReportItemBase[] { this.textBoxLeft, this.textBoxRight });
            this.Items.AddRange(new ReportItemBase[] { this.detail });
            this.Name = "AlarmSystemDefaultReport";
            reportParameter1.Name = "LeftHeader";
            reportParameter2.Name = "RightHeader";
            this.ReportParameters.Add(reportParameter1);
            this.ReportParameters.Add(reportParameter2);
            this.Width = Unit.Cm(17.73D);
        }
    }
}
