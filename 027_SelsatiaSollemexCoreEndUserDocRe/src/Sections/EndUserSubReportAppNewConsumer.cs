/*
 * Lays out a fixed A4 Telerik subreport: a dashed panel with four text boxes and four images, then
 * an italic placeholder line below it. Text and images come from the class's resources, keyed by
 * control name.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
  public class EndUserSubReportAppNewConsumer : Telerik.Reporting.Report
  {
    private DetailSection detail;
    private PageFooterSection pageFooterSection1;
    private Panel panelAppNewFunction;
    private TextBox textBoxHeader;
    private PictureBox pictureBoxAddFunction;
    private TextBox textBoxIntroduction;
    private PictureBox pictureBoxManageFunctions;
    private PictureBox pictureBoxArrowRight;
    private PageHeaderSection pageHeaderSection1;
    private TextBox adviceText1;
    private TextBox adviceText2;
    private PictureBox pictureBoxSelectNewConsumer;
    private TextBox textBoxEmptyPlaceholder;

    public EndUserSubReportAppNewConsumer()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The placeholder starts at 15.8 cm, where the panel ends, and is 0.7 cm tall, so it fills the
    /// 16.5 cm detail section exactly.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(EndUserSubReportAppNewConsumer));
      var styleRule1 = new Telerik.Reporting.Drawing.StyleRule();

      detail = new Telerik.Reporting.DetailSection();
      panelAppNewFunction = new Telerik.Reporting.Panel();
      textBoxHeader = new Telerik.Reporting.TextBox();
      pictureBoxAddFunction = new Telerik.Reporting.PictureBox();
      textBoxIntroduction = new Telerik.Reporting.TextBox();
      pictureBoxManageFunctions = new Telerik.Reporting.PictureBox();
      pictureBoxArrowRight = new Telerik.Reporting.PictureBox();
      adviceText1 = new Telerik.Reporting.TextBox();
      adviceText2 = new Telerik.Reporting.TextBox();
      pictureBoxSelectNewConsumer = new Telerik.Reporting.PictureBox();
      textBoxEmptyPlaceholder = new Telerik.Reporting.TextBox();
      pageFooterSection1 = new Telerik.Reporting.PageFooterSection();
      pageHeaderSection1 = new Telerik.Reporting.PageHeaderSection();
      ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
      //
      // detail
      //
      detail.Height = Telerik.Reporting.Drawing.Unit.Cm(16.5D);
      detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            panelAppNewFunction,
            textBoxEmptyPlaceholder});
      detail.Name = "detail";
      //
      // panelAppNewFunction
      //
      panelAppNewFunction.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            textBoxHeader,
            pictureBoxAddFunction,
            textBoxIntroduction,
            pictureBoxManageFunctions,
            pictureBoxArrowRight,
            adviceText1,
            adviceText2,
            pictureBoxSelectNewConsumer});
      panelAppNewFunction.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(0D));
      panelAppNewFunction.Name = "panelAppNewFunction";
      panelAppNewFunction.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(17D), Unit.Cm(15.8D));
      panelAppNewFunction.Style.BackgroundColor = System.Drawing.Color.Transparent;
      panelAppNewFunction.Style.BorderStyle.Default = Telerik.Reporting.Drawing.BorderType.Dashed;
      panelAppNewFunction.Style.Padding.Bottom = Unit.Cm(0D);
      panelAppNewFunction.Style.Padding.Left = Unit.Cm(0.5D);
      panelAppNewFunction.Style.Padding.Right = Unit.Cm(0D);
      panelAppNewFunction.Style.Padding.Top = Unit.Cm(0.5D);
      panelAppNewFunction.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
      //
      // textBoxHeader
      //
      textBoxHeader.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(0D));
      textBoxHeader.Name = "textBoxHeader";
      textBoxHeader.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(16D), Unit.Cm(0.968D));
      textBoxHeader.Style.Font.Bold = true;
      textBoxHeader.Style.Font.Size = Unit.Point(10D);
      resources.ApplyResources(this.textBoxHeader, "textBoxHeader");
      //
      // pictureBoxAddFunction
      //
      pictureBoxAddFunction.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(10.239D), Unit.Cm(0.768D));
      pictureBoxAddFunction.MimeType = "image/png";
      pictureBoxAddFunction.Name = "pictureBoxAddFunction";
      pictureBoxAddFunction.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(5.5D), Unit.Cm(5.632D));
      pictureBoxAddFunction.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
      pictureBoxAddFunction.Style.LineStyle = Telerik.Reporting.Drawing.LineStyle.Solid;
      pictureBoxAddFunction.Value = resources.GetObject("pictureBoxAddFunction.Value");
      //
      // textBoxIntroduction
      //
      textBoxIntroduction.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(1.068D));
      textBoxIntroduction.Name = "textBoxIntroduction";
      textBoxIntroduction.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(16D), Unit.Cm(0.5D));
      this.textBoxIntroduction.StyleName = "";
      resources.ApplyResources(this.textBoxIntroduction, "textBoxIntroduction");
      //
      // pictureBoxManageFunctions
      //
      pictureBoxManageFunctions.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(4.4D), Unit.Cm(0.668D));
      pictureBoxManageFunctions.MimeType = "image/png";
      pictureBoxManageFunctions.Name = "pictureBoxManageFunctions";
      pictureBoxManageFunctions.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(5.5D), Unit.Cm(5.632D));
      pictureBoxManageFunctions.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
      pictureBoxManageFunctions.Style.LineStyle = Telerik.Reporting.Drawing.LineStyle.Solid;
      pictureBoxManageFunctions.Value = resources.GetObject("pictureBoxManageFunctions.Value");
      //
      // pictureBoxArrowRight
      //
      pictureBoxArrowRight.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(9.144D), Unit.Cm(2.768D));
      pictureBoxArrowRight.MimeType = "";
      pictureBoxArrowRight.Name = "pictureBoxArrowRight";
      pictureBoxArrowRight.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(2D), Unit.Cm(2D));
      pictureBoxArrowRight.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
      pictureBoxArrowRight.Value = resources.GetString("pictureBoxArrowRight.Value");
      //
      // adviceText1
      //
      adviceText1.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(1.668D));
      adviceText1.Name = "adviceText1";
      adviceText1.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(4.7D), Unit.Cm(1D));
      this.adviceText1.StyleName = "";
      resources.ApplyResources(this.adviceText1, "adviceText1");
      //
      // adviceText2
      //
      adviceText2.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(7.068D));
      adviceText2.Name = "adviceText2";
      adviceText2.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(10.7D), Unit.Cm(0.9D));
      this.adviceText2.StyleName = "";
      resources.ApplyResources(this.adviceText2, "adviceText2");
      //
      // pictureBoxSelectNewConsumer
      //
      pictureBoxSelectNewConsumer.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(9.5D), Unit.Cm(6.3D));
      pictureBoxSelectNewConsumer.MimeType = "image/png";
      pictureBoxSelectNewConsumer.Name = "pictureBoxSelectNewConsumer";
      pictureBoxSelectNewConsumer.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(7D), Unit.Cm(9D));
      pictureBoxSelectNewConsumer.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
      pictureBoxSelectNewConsumer.Style.LineStyle = Telerik.Reporting.Drawing.LineStyle.Solid;
      pictureBoxSelectNewConsumer.Value = resources.GetObject("pictureBoxSelectNewConsumer.Value");
      //
      // textBoxEmptyPlaceholder
      //
      textBoxEmptyPlaceholder.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(15.8D));
      textBoxEmptyPlaceholder.Name = "textBoxEmptyPlaceholder";
      textBoxEmptyPlaceholder.Size = new Telerik.Reporting.Drawing.SizeU(Unit.Cm(17D), Unit.Cm(0.7D));
      textBoxEmptyPlaceholder.Style.Font.Italic = true;
      this.textBoxEmptyPlaceholder.StyleName = "";
      resources.ApplyResources(this.textBoxEmptyPlaceholder, "textBoxEmptyPlaceholder");
      //
      // pageFooterSection1
      //
      pageFooterSection1.Height = Unit.Cm(0.132D);
      pageFooterSection1.Name = "pageFooterSection1";
      //
      // pageHeaderSection1
      //
      pageHeaderSection1.Height = Unit.Cm(0.132D);
      pageHeaderSection1.Name = "pageHeaderSection1";
      //
      // EndUserSubReportAppNewConsumer
      //
      Culture = new System.Globalization.CultureInfo("");
      Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            pageHeaderSection1,
            detail,
            pageFooterSection1});
      Name = "EndUserSubReportAppNewConsumer";
      PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Unit.Mm(20D), Unit.Mm(20D), Unit.Mm(20D), Unit.Mm(20D));
      PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
      Style.Font.Size = Unit.Point(9D);
      styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
      styleRule1.Style.Padding.Left = Unit.Point(2D);
      styleRule1.Style.Padding.Right = Unit.Point(2D);
      StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1});
      Width = Unit.Cm(17D);
      ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

    }
  }
}
