/*
 * Report that groups rows by SubHeader and prints each heading in bold on every page. It renders
 * each row's Content through a subreport whose source comes from
 * AlarmSystemReportService.GetReportSource, with LeftHeader and RightHeader passed on.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Reports
{
    using System.Drawing;
    using Telerik.Reporting;
    using Telerik.Reporting.Drawing;

    public class AlarmSystemSubGroupReport : Telerik.Reporting.Report
    {
        /// <summary>
        /// Report's detail section.
        /// </summary>
        private DetailSection detail;

        /// <summary>
        /// Report's group header section.
        /// </summary>
        private GroupHeaderSection groupHeaderSection;

        /// <summary>
        /// Report's group footer section.
        /// </summary>
        private GroupFooterSection groupFooterSection;

        /// <summary>
        /// Value
        /// </summary>
        private SubReport subReportValue;

        /// <summary>
        /// Value
        /// </summary>
        private TextBox textBoxSubReportHeader;

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmSystemSubGroupReport"/> class.
        /// </summary>
        public AlarmSystemSubGroupReport()
        {
            // Declares the LeftHeader and RightHeader parameters, which GetReportSource sets after
            // construction.
            this.InitializeComponent();
        }

        #region Component Designer generated code

        /// <summary>Required method for Telerik Reporting designer support.</summary>
        private void InitializeComponent()
        {
            var instanceReportSource1 = new InstanceReportSource();
            var group1 = new Group();
            var reportParameter1 = new ReportParameter();
            var reportParameter2 = new ReportParameter();
            var styleRule1 = new StyleRule();
            this.groupFooterSection = new GroupFooterSection();
            this.groupHeaderSection = new GroupHeaderSection();
            this.textBoxSubReportHeader = new Telerik.Reporting.TextBox();
            this.detail = new DetailSection();
            this.subReportValue = new Telerik.Reporting.SubReport();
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
            this.groupHeaderSection.Height = Unit.Cm(1.4199999570846558D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxSubReportHeader});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.PrintOnEveryPage = true;
            // 
            // textBoxSubReportHeader
            // 
            this.textBoxSubReportHeader.BookmarkId = "";
            this.textBoxSubReportHeader.DocumentMapText = "";
            this.textBoxSubReportHeader.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0.00010012308484874666D), Unit.Cm(0.0001000221527647227D));
            this.textBoxSubReportHeader.Name = "textBoxSubReportHeader";
            this.textBoxSubReportHeader.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(17.729795455932617D), Unit.Cm(1.419800043106079D));
            this.textBoxSubReportHeader.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxSubReportHeader.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.textBoxSubReportHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxSubReportHeader.Style.Font.Bold = true;
            this.textBoxSubReportHeader.Style.Font.Size = Unit.Point(8);
            this.textBoxSubReportHeader.Style.Padding.Bottom = Unit.Point(0);
            this.textBoxSubReportHeader.Style.Padding.Top = Unit.Point(0);
            this.textBoxSubReportHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Bottom;
            this.textBoxSubReportHeader.Value = "=Fields.SubHeader";
            // 
            // detail
            // 
            this.detail.Height = Unit.Cm(0.5001998543739319D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.subReportValue});
            this.detail.KeepTogether = false;
            this.detail.Name = "detail";
            // 
            // subReportValue
            // 
            this.subReportValue.Bindings.Add(new Telerik.Reporting.Binding("ReportSource", "=AlarmSystemReportService.GetReportSource(Fields.Content, Parameters.LeftHeader.Va" +
                            "lue, Parameters.RightHeader.Value)"));
            this.subReportValue.KeepTogether = true;
            this.subReportValue.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(0.0001998424413613975D));
            this.subReportValue.Name = "subReportValue";
            instanceReportSource1.ReportDocument = null;
            this.subReportValue.ReportSource = instanceReportSource1;
            this.subReportValue.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(17.729896545410156D), Unit.Cm(0.5D));
            this.subReportValue.Style.Visible = true;
            // 
            // group1
            // 
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Groupings.Add(new Grouping("=Fields.SubHeader"));
            group1.GroupKeepTogether = GroupKeepTogether.FirstDetail;
            group1.Name = "group";
            // 
            // AlarmSystemSubGroupReport
            // 
            this.Groups.AddRange(new Group[] {
            group1});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.detail});
            this.Name = "AlarmSystemSubGroupReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Unit.Mm(24D), Unit.Cm(0D), Unit.Mm(7D), Unit.Mm(14.75D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            reportParameter1.Name = "LeftHeader";
            reportParameter2.Name = "RightHeader";
            this.ReportParameters.Add(reportParameter1);
            this.ReportParameters.Add(reportParameter2);
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule1.Style.Padding.Left = Unit.Point(2D);
            styleRule1.Style.Padding.Right = Unit.Point(2D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1});
            this.Width = Unit.Cm(17.729999542236328D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion
    }
}
