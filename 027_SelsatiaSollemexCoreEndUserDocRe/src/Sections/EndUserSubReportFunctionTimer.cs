/*
 * Lays out a static A4 function-timer page for the end-user report. It holds a header,
 * introduction and advice texts, and screenshots, all loaded from this class's resources. A
 * placeholder text box sits below the panel.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    public class EndUserSubReportFunctionTimer : global::Telerik.Reporting.Report
    {
        private Telerik.Reporting.PageHeaderSection pageHeaderSection1;
        private Telerik.Reporting.DetailSection detail;
        private Telerik.Reporting.PageFooterSection pageFooterSection1;
        /// <summary>
        /// Dashed-border panel holding the header, all advice texts and the four pictures; the
        /// placeholder lies outside it in the detail section.
        /// </summary>
        private Panel panelFunctionsTimersReport;
        private TextBox textBoxHeader;
        private TextBox textBoxIntroduction;
        private TextBox textBoxAdvice;
        private TextBox textBoxAdvice1;
        private TextBox textBoxAdvice2;
        private PictureBox pictureBoxOpenFunctionTimerConfiguration;
        private PictureBox pictureBoxInstallerAccess;
        private PictureBox pictureBoxOpenFunctionTimerSettings;
        private PictureBox pictureBoxArrowRight;
        private TextBox textBoxEmptyPlaceholder;

        #region Constructors and Destructors

        /// <summary>
        /// The layout depends on resource keys passed as literal item names, so those strings must
        /// match entries in this class's resource file.
        /// </summary>
        public EndUserSubReportFunctionTimer()
        {
            //
            // Required for telerik Reporting designer support
            //
            this.InitializeComponent();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for telerik Reporting designer support
        /// - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EndUserSubReportFunctionTimer));
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            this.pageHeaderSection1 = new Telerik.Reporting.PageHeaderSection();
            this.detail = new Telerik.Reporting.DetailSection();
            this.panelFunctionsTimersReport = new Telerik.Reporting.Panel();
            this.textBoxHeader = new Telerik.Reporting.TextBox();
            this.textBoxIntroduction = new Telerik.Reporting.TextBox();
            this.textBoxAdvice = new Telerik.Reporting.TextBox();
            this.textBoxAdvice1 = new Telerik.Reporting.TextBox();
            this.textBoxAdvice2 = new Telerik.Reporting.TextBox();
            this.pictureBoxOpenFunctionTimerConfiguration = new Telerik.Reporting.PictureBox();
            this.pictureBoxInstallerAccess = new Telerik.Reporting.PictureBox();
            this.pictureBoxOpenFunctionTimerSettings = new Telerik.Reporting.PictureBox();
            this.pictureBoxArrowRight = new Telerik.Reporting.PictureBox();
            this.textBoxEmptyPlaceholder = new Telerik.Reporting.TextBox();
            this.pageFooterSection1 = new Telerik.Reporting.PageFooterSection();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            //// 
            //// pageHeaderSection1
            //// 
            this.pageHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0.132D);
            this.pageHeaderSection1.Name = "pageHeaderSection1";
            //// 
            //// detail
            //// 
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(19.969D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelFunctionsTimersReport,
            this.textBoxEmptyPlaceholder});
            this.detail.Name = "detail";
            //// 
            //// panelFunctionsTimersReport
            //// 
            this.panelFunctionsTimersReport.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxHeader,
            this.textBoxIntroduction,
            this.textBoxAdvice,
            this.textBoxAdvice1,
            this.textBoxAdvice2,
            this.pictureBoxOpenFunctionTimerConfiguration,
            this.pictureBoxInstallerAccess,
            this.pictureBoxOpenFunctionTimerSettings,
            this.pictureBoxArrowRight});
            this.panelFunctionsTimersReport.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0D), Telerik.Reporting.Drawing.Unit.Cm(0.0D));
            this.panelFunctionsTimersReport.Name = "panelFunctionsTimersReport";
            this.panelFunctionsTimersReport.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.0D), Telerik.Reporting.Drawing.Unit.Cm(19.268D));
            this.panelFunctionsTimersReport.Style.BackgroundColor = System.Drawing.Color.Transparent;
            this.panelFunctionsTimersReport.Style.BorderStyle.Default = Telerik.Reporting.Drawing.BorderType.Dashed;
            this.panelFunctionsTimersReport.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Cm(0.0D);
            this.panelFunctionsTimersReport.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            this.panelFunctionsTimersReport.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            this.panelFunctionsTimersReport.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            this.panelFunctionsTimersReport.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            //// 
            //// textBoxHeader
            //// 
            this.textBoxHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0D), Telerik.Reporting.Drawing.Unit.Cm(0.0D));
            this.textBoxHeader.Name = "textBoxHeader";
            this.textBoxHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(16D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxHeader.Style.Font.Bold = true;
            this.textBoxHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10D);
            resources.ApplyResources(this.textBoxHeader, "textBoxHeader");
            //// 
            //// textBoxIntroduction
            //// 
            this.textBoxIntroduction.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0D), Telerik.Reporting.Drawing.Unit.Cm(0.968D));
            this.textBoxIntroduction.Name = "textBoxIntroduction";
            this.textBoxIntroduction.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(10.4D), Telerik.Reporting.Drawing.Unit.Cm(0.9D));
            this.textBoxIntroduction.StyleName = "";
            resources.ApplyResources(this.textBoxIntroduction, "textBoxIntroduction");
            //// 
            //// textBoxAdvice
            //// 
            this.textBoxAdvice.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0D), Telerik.Reporting.Drawing.Unit.Cm(9.268D));
            this.textBoxAdvice.Name = "textBoxAdvice";
            this.textBoxAdvice.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(16D), Telerik.Reporting.Drawing.Unit.Cm(0.9D));
            this.textBoxAdvice.StyleName = "";
            resources.ApplyResources(this.textBoxAdvice, "textBoxAdvice");
            //// 
            //// textBoxAdvice1
            //// 
            this.textBoxAdvice1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.3D), Telerik.Reporting.Drawing.Unit.Cm(10.468D));
            this.textBoxAdvice1.Name = "textBoxAdvice1";
            this.textBoxAdvice1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.7D), Telerik.Reporting.Drawing.Unit.Cm(1.2D));
            this.textBoxAdvice1.StyleName = "";
            resources.ApplyResources(this.textBoxAdvice1, "textBoxAdvice1");
            //// 
            //// textBoxAdvice2
            //// 
            this.textBoxAdvice2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.3D), Telerik.Reporting.Drawing.Unit.Cm(11.968D));
            this.textBoxAdvice2.Name = "textBoxAdvice2";
            this.textBoxAdvice2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.7D), Telerik.Reporting.Drawing.Unit.Cm(1.2D));
            this.textBoxAdvice2.StyleName = "";
            resources.ApplyResources(this.textBoxAdvice2, "textBoxAdvice2");
            //// 
            //// pictureBoxOpenFunctionTimerConfiguration
            //// 
            this.pictureBoxOpenFunctionTimerConfiguration.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(9.0D), Telerik.Reporting.Drawing.Unit.Cm(0.268D));
            this.pictureBoxOpenFunctionTimerConfiguration.MimeType = "image/png";
            this.pictureBoxOpenFunctionTimerConfiguration.Name = "pictureBoxOpenFunctionTimerConfiguration";
            this.pictureBoxOpenFunctionTimerConfiguration.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7D), Telerik.Reporting.Drawing.Unit.Cm(9D));
            this.pictureBoxOpenFunctionTimerConfiguration.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            this.pictureBoxOpenFunctionTimerConfiguration.Style.LineStyle = Telerik.Reporting.Drawing.LineStyle.Solid;
            this.pictureBoxOpenFunctionTimerConfiguration.Value = resources.GetObject("pictureBoxOpenFunctionTimerConfiguration.Value");
            //// 
            //// pictureBoxInstallerAccess
            //// 
            this.pictureBoxInstallerAccess.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(9.0D), Telerik.Reporting.Drawing.Unit.Cm(9.768D));
            this.pictureBoxInstallerAccess.MimeType = "image/png";
            this.pictureBoxInstallerAccess.Name = "pictureBoxInstallerAccess";
            this.pictureBoxInstallerAccess.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7D), Telerik.Reporting.Drawing.Unit.Cm(9D));
            this.pictureBoxInstallerAccess.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            this.pictureBoxInstallerAccess.Style.LineStyle = Telerik.Reporting.Drawing.LineStyle.Solid;
            this.pictureBoxInstallerAccess.Value = resources.GetObject("pictureBoxInstallerAccess.Value");
            //// 
            //// pictureBoxOpenFunctionTimerSettings
            //// 
            this.pictureBoxOpenFunctionTimerSettings.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(3.7D), Telerik.Reporting.Drawing.Unit.Cm(9.768D));
            this.pictureBoxOpenFunctionTimerSettings.MimeType = "image/png";
            this.pictureBoxOpenFunctionTimerSettings.Name = "pictureBoxOpenFunctionTimerSettings";
            this.pictureBoxOpenFunctionTimerSettings.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7D), Telerik.Reporting.Drawing.Unit.Cm(9D));
            this.pictureBoxOpenFunctionTimerSettings.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            this.pictureBoxOpenFunctionTimerSettings.Style.LineStyle = Telerik.Reporting.Drawing.LineStyle.Solid;
            this.pictureBoxOpenFunctionTimerSettings.Value = resources.GetObject("pictureBoxOpenFunctionTimerSettings.Value");
            //// 
            //// pictureBoxArrowRight
            //// 
            this.pictureBoxArrowRight.Anchoring = Telerik.Reporting.AnchoringStyles.Top;
            this.pictureBoxArrowRight.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.919D), Telerik.Reporting.Drawing.Unit.Cm(12.968D));
            this.pictureBoxArrowRight.MimeType = "";
            this.pictureBoxArrowRight.Name = "pictureBoxArrowRight";
            this.pictureBoxArrowRight.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2D), Telerik.Reporting.Drawing.Unit.Cm(2D));
            this.pictureBoxArrowRight.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            this.pictureBoxArrowRight.Value = resources.GetString("pictureBoxArrowRight.Value");
            //// 
            //// textBoxEmptyPlaceholder
            //// 
            this.textBoxEmptyPlaceholder.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0D), Telerik.Reporting.Drawing.Unit.Cm(19.269D));
            this.textBoxEmptyPlaceholder.Name = "textBoxEmptyPlaceholder";
            this.textBoxEmptyPlaceholder.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17D), Telerik.Reporting.Drawing.Unit.Cm(0.7D));
            this.textBoxEmptyPlaceholder.Style.Font.Italic = true;
            this.textBoxEmptyPlaceholder.StyleName = "";
            resources.ApplyResources(this.textBoxEmptyPlaceholder, "textBoxEmptyPlaceholder");
            //// 
            //// pageFooterSection1
            //// 
            this.pageFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0.132D);
            this.pageFooterSection1.Name = "pageFooterSection1";
            //// 
            //// EndUserSubReportFunctionTimer
            //// 
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pageHeaderSection1,
            this.detail,
            this.pageFooterSection1});
            this.Name = "EndUserSubReportFunctionTimer";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(20D), Telerik.Reporting.Drawing.Unit.Mm(20D), Telerik.Reporting.Drawing.Unit.Mm(20D), Telerik.Reporting.Drawing.Unit.Mm(20D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9D);
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            styleRule1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1});
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(17D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion
    }
}
