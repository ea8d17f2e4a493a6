/*
 * Telerik report that groups rows by LogicPageName, repeats that name as a header on every page,
 * and shows each row's Diagram image scaled proportionally above a sub-report whose source is
 * bound to an expression over the row's LogicNodes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using Selsatia.Sollemex.Universal;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace Sollemex.LogicModule.Editor.Reports
{
    public partial class LogicDiagramReport : Report
    {
        private DetailSection detail;
        private GroupHeaderSection groupHeaderSection;
        private GroupFooterSection groupFooterSection;
        private TextBox textBoxDeviceName;
        private PictureBox pictureBox1;
        private SubReport subReport1;

        public LogicDiagramReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            InitializeComponent();
            this.Filters.Clear();
        }

        private void InitializeComponent()
        {
            Telerik.Reporting.InstanceReportSource instanceReportSource = new Telerik.Reporting.InstanceReportSource();
            Group group = new Telerik.Reporting.Group();
            Telerik.Reporting.Drawing.StyleRule styleRule = new Telerik.Reporting.Drawing.StyleRule();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.textBoxDeviceName = new Telerik.Reporting.TextBox();
            this.detail = new Telerik.Reporting.DetailSection();
            this.pictureBox1 = new Telerik.Reporting.PictureBox();
            this.subReport1 = new Telerik.Reporting.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Unit.Cm(0.13229171931743622D);
            this.groupFooterSection.Name = "groupFooterSection";
            this.groupFooterSection.Style.Visible = false;
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Unit.Cm(0.8000000715255737D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxDeviceName});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.PrintOnEveryPage = true;
            // 
            // textBoxDeviceName
            // 
            this.textBoxDeviceName.BookmarkId = "=Factory.NewGuid()";
            this.textBoxDeviceName.DocumentMapText = "= Fields.LogicPageName";
            this.textBoxDeviceName.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(0D));
            this.textBoxDeviceName.Name = "textBoxDeviceName";
            this.textBoxDeviceName.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(17.729999542236328D), Unit.Cm(0.800000011920929D));
            this.textBoxDeviceName.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxDeviceName.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.textBoxDeviceName.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxDeviceName.Style.Font.Bold = true;
            this.textBoxDeviceName.Style.Font.Size = Unit.Point(8D);
            this.textBoxDeviceName.Style.Padding.Bottom = Unit.Point(1D);
            this.textBoxDeviceName.Style.Padding.Top = Unit.Point(6D);
            this.textBoxDeviceName.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxDeviceName.Value = "= Fields.LogicPageName";
            // 
            // detail
            // 
            this.detail.Height = Unit.Cm(9.180399894714355D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pictureBox1,
            this.subReport1});
            this.detail.KeepTogether = false;
            this.detail.Name = "detail";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(0.0001998424413613975D));
            this.pictureBox1.MimeType = "";
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(17.729999542236328D), Unit.Cm(8.680000305175781D));
            this.pictureBox1.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            this.pictureBox1.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.pictureBox1.Value = "= Fields.Diagram";
            // 
            // subReport1
            // 
            this.subReport1.Bindings.Add(new Telerik.Reporting.Binding("ReportSource", "=LogicModuleReportService.GetLogicNotesReport(Fields.LogicNodes)"));
            this.subReport1.KeepTogether = false;
            this.subReport1.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(8.680399894714355D));
            this.subReport1.Name = "subReport1";
            instanceReportSource.ReportDocument = null;
            this.subReport1.ReportSource = instanceReportSource;
            this.subReport1.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(17.729799270629883D), Unit.Cm(0.5D));
            // 
            // group
            // 
            group.GroupFooter = this.groupFooterSection;
            group.GroupHeader = this.groupHeaderSection;
            group.Groupings.Add(new Telerik.Reporting.Grouping("= Fields.LogicPageName"));
            group.GroupKeepTogether = Telerik.Reporting.GroupKeepTogether.FirstDetail;
            group.Name = "group";
            // 
            // LogicDiagramReport
            // 
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.detail});
            this.Name = "LogicDiagramReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Unit.Mm(25.399999618530273D), Unit.Mm(0D), Unit.Mm(7D), Unit.Mm(14.75D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            styleRule.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule.Style.Padding.Left = Unit.Point(2D);
            styleRule.Style.Padding.Right = Unit.Point(2D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule});
            this.Width = Unit.Cm(17.729999542236328D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
