/*
 * Telerik report layout that groups rows by Fields.Header, sorted ascending by Fields.Order, with
 * each group printing its header text and icon, while the report header shows the required Header
 * parameter beside an embedded PNG.
 */
using System.ComponentModel;
using System.Drawing;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;


namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    /// <summary>
    /// Contains the AlarmSystem overview report.
    /// </summary>
    public class AlarmSystemOverviewReport : Report
    {
        public AlarmSystemOverviewReport()
        {
            InitializeComponent();
        }

        private DetailSection detail;
        private ReportHeaderSection reportHeaderSection;
        private GroupHeaderSection groupHeaderSection;
        private GroupFooterSection groupFooterSection;
        private TextBox textBoxReportHeader;
        private TextBox textBoxGroupHeader;
        /// <summary>
        /// Each detail row rebinds its ReportSource through
        /// AlarmSystemReportService.GetReportSource, using Content, LeftHeader and RightHeader.
        /// </summary>
        private SubReport subReportSection;
        private PictureBox pictureBoxGroupIcon;
        private PictureBox pictureBoxReportIcon;


        private void InitializeComponent()
        {
            InstanceReportSource instanceReportSource1 = new Telerik.Reporting.InstanceReportSource();
            ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(AlarmSystemOverviewReport));
            Group group1 = new global::Telerik.Reporting.Group();
            ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.Drawing.StyleRule styleRule3 = new Telerik.Reporting.Drawing.StyleRule();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.textBoxGroupHeader = new Telerik.Reporting.TextBox();
            this.pictureBoxGroupIcon = new Telerik.Reporting.PictureBox();
            this.detail = new Telerik.Reporting.DetailSection();
            this.subReportSection = new Telerik.Reporting.SubReport();
            this.reportHeaderSection = new Telerik.Reporting.ReportHeaderSection();
            this.textBoxReportHeader = new Telerik.Reporting.TextBox();
            this.pictureBoxReportIcon = new Telerik.Reporting.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.10000000149011612d);
            this.groupFooterSection.Name = "groupFooterSection";
            this.groupFooterSection.Style.BorderColor.Bottom = System.Drawing.Color.Empty;
            this.groupFooterSection.Style.BorderColor.Top = Color.Gray;
            this.groupFooterSection.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dashed;
            this.groupFooterSection.Style.Visible = true;
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.4201998710632324d);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxGroupHeader,
            this.pictureBoxGroupIcon});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.PrintOnEveryPage = true;
            this.groupHeaderSection.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Cm(0.5d);
            // 
            // textBoxGroupHeader
            // 
            this.textBoxGroupHeader.BookmarkId = "=Factory.NewGuid()";
            this.textBoxGroupHeader.DocumentMapText = "=Fields.Header";
            this.textBoxGroupHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666d), Telerik.Reporting.Drawing.Unit.Cm(0.0001998424413613975d));
            this.textBoxGroupHeader.Name = "textBoxGroupHeader";
            this.textBoxGroupHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(16.30959701538086d), Telerik.Reporting.Drawing.Unit.Cm(1.4199001789093018d));
            this.textBoxGroupHeader.Style.BorderColor.Default = Color.LightGray;
            this.textBoxGroupHeader.Style.BorderColor.Top = Color.LightGray;
            this.textBoxGroupHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxGroupHeader.Style.Font.Bold = true;
            this.textBoxGroupHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8.0d);
            this.textBoxGroupHeader.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0.0d);
            this.textBoxGroupHeader.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0.0d);
            this.textBoxGroupHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxGroupHeader.Value = "=Fields.Header";
            // 
            // pictureBoxGroupIcon
            // 
            this.pictureBoxGroupIcon.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(16.309898376464844d), Telerik.Reporting.Drawing.Unit.Cm(0.0001998424413613975d));
            this.pictureBoxGroupIcon.MimeType = "";
            this.pictureBoxGroupIcon.Name = "pictureBoxGroupIcon";
            this.pictureBoxGroupIcon.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.4199999570846558d), Telerik.Reporting.Drawing.Unit.Cm(1.4199999570846558d));
            this.pictureBoxGroupIcon.Value = "= Fields.HeaderImage";
            // 
            // detail
            // 
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(0.5001001954078674d);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.subReportSection});
            this.detail.KeepTogether = false;
            this.detail.Name = "detail";
            // 
            // subReportSection
            // 
            this.subReportSection.Bindings.AddRange(new Telerik.Reporting.Binding[] {
            new Telerik.Reporting.Binding("ReportSource", "=AlarmSystemReportService.GetReportSource(Fields.Content, Fields.LeftHeader, Fields" +
                    ".RightHeader)")});
            this.subReportSection.KeepTogether = false;
            this.subReportSection.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0d), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666d));
            this.subReportSection.Name = "subReportSection";
            instanceReportSource1.ReportDocument = null;
            this.subReportSection.ReportSource = instanceReportSource1;
            this.subReportSection.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.729896545410156d), Telerik.Reporting.Drawing.Unit.Cm(0.5d));
            this.subReportSection.Style.Visible = true;
            // 
            // reportHeaderSection
            // 
            this.reportHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.4200000762939453d);
            this.reportHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxReportHeader,
            this.pictureBoxReportIcon});
            this.reportHeaderSection.Name = "reportHeaderSection";
            this.reportHeaderSection.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Cm(0.5d);
            // 
            // textBoxReportHeader
            // 
            this.textBoxReportHeader.BookmarkId = "=Factory.NewGuid()";
            this.textBoxReportHeader.DocumentMapText = "= Parameters.Header.Value";
            this.textBoxReportHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0d), Telerik.Reporting.Drawing.Unit.Cm(0.0d));
            this.textBoxReportHeader.Name = "textBoxReportHeader";
            this.textBoxReportHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(16.3096981048584d), Telerik.Reporting.Drawing.Unit.Cm(1.4199001789093018d));
            this.textBoxReportHeader.Style.BorderColor.Default = Color.Gray;
            this.textBoxReportHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxReportHeader.Style.Font.Bold = true;
            this.textBoxReportHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8.0d);
            this.textBoxReportHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2.0d);
            this.textBoxReportHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxReportHeader.Value = "= Parameters.Header.Value";
            this.textBoxReportHeader.StyleName = "SelsatiaTextBoxHeadline2";
            // 
            // pictureBoxReportIcon
            // 
            this.pictureBoxReportIcon.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(16.309894561767578d), Telerik.Reporting.Drawing.Unit.Cm(0.0d));
            this.pictureBoxReportIcon.MimeType = "image/png";
            this.pictureBoxReportIcon.Name = "pictureBoxReportIcon";
            this.pictureBoxReportIcon.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.4199999570846558d), Telerik.Reporting.Drawing.Unit.Cm(1.4199999570846558d));
            this.pictureBoxReportIcon.Value = ((object)(resources.GetObject("pictureBoxReportIcon.Value")));
            // 
            // group1
            // 
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Groupings.AddRange(new Telerik.Reporting.Grouping[] {
            new Telerik.Reporting.Grouping("=Fields.Header")});
            group1.GroupKeepTogether = Telerik.Reporting.GroupKeepTogether.FirstDetail;
            group1.Name = "group";
            group1.Sortings.AddRange(new Telerik.Reporting.Sorting[] {
            new Telerik.Reporting.Sorting("=Fields.Order", Telerik.Reporting.SortDirection.Asc)});
            // 
            // AlarmSystemOverviewReport
            // 
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.detail,
            this.reportHeaderSection});
            this.Name = "AlarmSystemOverviewReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(24.0d), Telerik.Reporting.Drawing.Unit.Mm(0.0d), Telerik.Reporting.Drawing.Unit.Mm(7.0d), Telerik.Reporting.Drawing.Unit.Mm(14.75d));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            reportParameter1.AllowBlank = false;
            reportParameter1.Name = "Header";
            this.ReportParameters.Add(reportParameter1);
            styleRule3.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule3.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2.0d);
            styleRule3.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(2.0d);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule3});
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(17.729999542236328d);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
