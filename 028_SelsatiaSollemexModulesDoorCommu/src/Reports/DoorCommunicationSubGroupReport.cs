/*
 * Lays out a Telerik report that groups rows by SubHeader and repeats a bold header on every page,
 * while each detail row holds a subreport whose source is computed from Fields.Content and the
 * LeftHeader and RightHeader parameters.
 */
namespace Selsatia.Sollemex.Modules.DoorCommunication.Reports
{
    using System.Drawing;
    using System.Drawing.Printing;
    using Telerik.Reporting;
    using Telerik.Reporting.Drawing;

    public class DoorCommunicationSubGroupReport : Telerik.Reporting.Report
    {
        private DetailSection detail;
        private GroupHeaderSection groupHeaderSection;
        private GroupFooterSection groupFooterSection;
        private SubReport subReportValue;
        private TextBox textBoxSubReportHeader;

        public DoorCommunicationSubGroupReport()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            Telerik.Reporting.InstanceReportSource instanceReportSource1 = new Telerik.Reporting.InstanceReportSource();
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter2 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.textBoxSubReportHeader = new Telerik.Reporting.TextBox();
            this.detail = new Telerik.Reporting.DetailSection();
            this.subReportValue = new Telerik.Reporting.SubReport();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.13229171931743622D);
            this.groupFooterSection.Name = "groupFooterSection";
            this.groupFooterSection.Style.Visible = false;
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.4199999570846558D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxSubReportHeader});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.PrintOnEveryPage = true;
            // 
            // textBoxSubReportHeader
            // 
            this.textBoxSubReportHeader.BookmarkId = "";
            this.textBoxSubReportHeader.DocumentMapText = "";
            this.textBoxSubReportHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D), Telerik.Reporting.Drawing.Unit.Cm(0.0001000221527647227D));
            this.textBoxSubReportHeader.Name = "textBoxSubReportHeader";
            this.textBoxSubReportHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.729795455932617D), Telerik.Reporting.Drawing.Unit.Cm(1.419800043106079D));
            this.textBoxSubReportHeader.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxSubReportHeader.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.textBoxSubReportHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxSubReportHeader.Style.Font.Bold = true;
            this.textBoxSubReportHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxSubReportHeader.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxSubReportHeader.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxSubReportHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxSubReportHeader.Value = "=Fields.SubHeader";
            // 
            // detail
            // 
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(0.50019985437393188D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.subReportValue});
            this.detail.KeepTogether = false;
            this.detail.Name = "detail";
            // 
            // subReportValue
            // 
            this.subReportValue.Bindings.Add(new Telerik.Reporting.Binding("ReportSource", "=AlarmSystemReportService.GetReportSource(Fields.Content, Parameters.LeftHeader.Val" +
                        "ue, Parameters.RightHeader.Value)"));
            this.subReportValue.KeepTogether = true;
            this.subReportValue.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.0001998424413613975D));
            this.subReportValue.Name = "subReportValue";
            instanceReportSource1.ReportDocument = null;
            this.subReportValue.ReportSource = instanceReportSource1;
            this.subReportValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.729896545410156D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.subReportValue.Style.Visible = true;
            // 
            // group1
            // 
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Groupings.Add(new Telerik.Reporting.Grouping("=Fields.SubHeader"));
            group1.GroupKeepTogether = Telerik.Reporting.GroupKeepTogether.FirstDetail;
            group1.Name = "group";

            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.detail});
            this.Name = "DoorCommunicationSubGroupReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(24D), Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Mm(7D), Telerik.Reporting.Drawing.Unit.Mm(14.75D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            reportParameter1.Name = "LeftHeader";
            reportParameter2.Name = "RightHeader";
            this.ReportParameters.Add(reportParameter1);
            this.ReportParameters.Add(reportParameter2);
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            styleRule1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1});
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(17.729999542236328D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
