namespace Sollemex.LogicModule.Editor.Reports {
    using global::System;
    using global::System.Collections.Generic;


    using global::System.Drawing.Printing;
    using global::Telerik.Reporting;
    using global::Telerik.Reporting.Drawing;
    
    /// <summary>
    /// Logic diagram
    /// </summary>
    partial class LogicReport {
        
        #region Component Designer generated code
        
        private DetailSection detail;
        
        private GroupHeaderSection groupHeaderSection;
        
        private GroupFooterSection groupFooterSection;
        
        private TextBox textBoxDeviceName;
        
        private SubReport subReport1;
        
        private ReportHeaderSection reportHeaderSection1;
        
        private PictureBox pictureBox2;
        
        private TextBox textBoxReportHeader;

        /// <summary>
        /// Required method for telerik Reporting designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            global::Telerik.Reporting.InstanceReportSource instanceReportSource2 = new global::Telerik.Reporting.InstanceReportSource();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogicReport));
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.textBoxDeviceName = new Telerik.Reporting.TextBox();
            this.detail = new Telerik.Reporting.DetailSection();
            this.subReport1 = new Telerik.Reporting.SubReport();
            this.reportHeaderSection1 = new Telerik.Reporting.ReportHeaderSection();
            this.pictureBox2 = new Telerik.Reporting.PictureBox();
            this.textBoxReportHeader = new Telerik.Reporting.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Unit.Cm(0.13229165971279144D);
            this.groupFooterSection.Name = "groupFooterSection";
            this.groupFooterSection.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.groupFooterSection.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dashed;
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Unit.Cm(0.8000000715255737D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxDeviceName});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.PageBreak = Telerik.Reporting.PageBreak.None;
            this.groupHeaderSection.PrintOnEveryPage = true;
            // 
            // textBoxDeviceName
            // 
            this.textBoxDeviceName.BookmarkId = "=Factory.NewGuid()";
            this.textBoxDeviceName.DocumentMapText = "=Fields.DeviceName";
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
            this.textBoxDeviceName.Value = "=Fields.DeviceName";
            // 
            // detail
            // 
            this.detail.Height = Unit.Cm(0.5002005100250244D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.subReport1});
            this.detail.KeepTogether = false;
            this.detail.Name = "detail";
            this.detail.PageBreak = Telerik.Reporting.PageBreak.None;
            // 
            // subReport1
            // 
            this.subReport1.Bindings.Add(new Telerik.Reporting.Binding("ReportSource", "=LogicModuleReportService.GetLogicDiagramReport(Fields.LogicPages)"));
            this.subReport1.KeepTogether = false;
            this.subReport1.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0.00010012308484874666D), Unit.Cm(0.00020024616969749331D));
            this.subReport1.Name = "subReport1";
            instanceReportSource2.ReportDocument = null;
            this.subReport1.ReportSource = instanceReportSource2;
            this.subReport1.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(17.729799270629883D), Unit.Cm(0.5D));
            // 
            // reportHeaderSection1
            // 
            this.reportHeaderSection1.Height = Unit.Cm(1.4200000762939453D);
            this.reportHeaderSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pictureBox2,
            this.textBoxReportHeader});
            this.reportHeaderSection1.Name = "reportHeaderSection1";
            this.reportHeaderSection1.PageBreak = Telerik.Reporting.PageBreak.None;
            this.reportHeaderSection1.Style.Padding.Top = Unit.Cm(0.5D);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(16.200199127197266D), Unit.Cm(0D));
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(1.5296990871429443D), Unit.Cm(1.4199999570846558D));
            this.pictureBox2.Style.BackgroundImage.ImageData = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Style.BackgroundImage.ImageData")));
            this.pictureBox2.Style.BackgroundImage.MimeType = "image/png";
            this.pictureBox2.Style.BackgroundImage.Repeat = Telerik.Reporting.Drawing.BackgroundRepeat.NoRepeat;
            // 
            // textBoxReportHeader
            // 
            this.textBoxReportHeader.BookmarkId = "=Factory.NewGuid()";
            this.textBoxReportHeader.DocumentMapText = "= Parameters.Header.Value";
            this.textBoxReportHeader.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(0D));
            this.textBoxReportHeader.Name = "textBoxReportHeader";
            this.textBoxReportHeader.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(16.20009994506836D), Unit.Cm(1.4198001623153687D));
            this.textBoxReportHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxReportHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxReportHeader.Style.Font.Bold = true;
            this.textBoxReportHeader.Style.Font.Size = Unit.Point(8D);
            this.textBoxReportHeader.Style.Padding.Left = Unit.Point(2D);
            this.textBoxReportHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxReportHeader.StyleName = "SelsatiaTextBoxHeadline2";
            this.textBoxReportHeader.Value = "= Parameters.Header.Value";
            // 
            // group1
            // 
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Groupings.Add(new Telerik.Reporting.Grouping("=Fields.DeviceName"));
            group1.GroupKeepTogether = Telerik.Reporting.GroupKeepTogether.FirstDetail;
            group1.Name = "group";
            // 
            // LogicReport
            // 
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.detail,
            this.reportHeaderSection1});

            this.Name = "LogicReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Unit.Mm(25.399999618530273D), Unit.Mm(0D), Unit.Mm(7D), Unit.Mm(14.75D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            reportParameter1.AllowBlank = false;
            reportParameter1.Name = "Header";
            this.ReportParameters.Add(reportParameter1);
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
                        new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
                        new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            styleRule1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
                        styleRule1});
            this.Width = Unit.Cm(17.729999542236328D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        
        #endregion
    }
}
