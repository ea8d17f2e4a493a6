/*
 * Builds a Telerik A4 report whose detail row holds two side-by-side lists. The left list binds to
 * Fields.Left and prints each item's Value. The right list binds to Fields.Right and prints each
 * item either as Value alone or as a "Value:" label beside Value2. The required Header parameter
 * fills the report header and the document map.
 */
namespace Selsatia.Sollemex.Core.Ui.Reports
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;

    using Telerik.Reporting;
    using Telerik.Reporting.Drawing;

    /// <summary>
    ///     Summary description for InternalDatapointReport.
    /// </summary>
    public class InternalDatapointReport : Telerik.Reporting.Report
    {
        #region Constructors and Destructors

        public InternalDatapointReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            this.InitializeComponent();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for telerik Reporting designer support.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.Reporting.Drawing.FormattingRule formattingRule1 = new Telerik.Reporting.Drawing.FormattingRule();
            TableGroup tableGroup1 = new TableGroup();
            TableGroup tableGroup2 = new TableGroup();
            TableGroup tableGroup3 = new TableGroup();
            TableGroup tableGroup4 = new TableGroup();
            Telerik.Reporting.Drawing.FormattingRule formattingRule2 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule3 = new Telerik.Reporting.Drawing.FormattingRule();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InternalDatapointReport));
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            StyleRule styleRule2 = new StyleRule();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.textBoxDatapointDescriptionHeader = new Telerik.Reporting.TextBox();
            this.textBoxDatapointPropertiesHeader = new Telerik.Reporting.TextBox();
            this.detailTable = new Telerik.Reporting.DetailSection();
            this.listDatapointLeft = new Telerik.Reporting.List();
            this.panelNames = new Telerik.Reporting.Panel();
            this.textBoxDatapointNames = new Telerik.Reporting.TextBox();
            this.listDatapointRight = new Telerik.Reporting.List();
            this.panelProperties = new Telerik.Reporting.Panel();
            this.textBoxValueOnly = new Telerik.Reporting.TextBox();
            this.panelKeyValues = new Telerik.Reporting.Panel();
            this.textBoxValueText = new Telerik.Reporting.TextBox();
            this.textBoxValue2 = new Telerik.Reporting.TextBox();
            this.reportHeaderSectionDatapoint = new Telerik.Reporting.ReportHeaderSection();
            this.pictureBoxDatapointIcon = new Telerik.Reporting.PictureBox();
            this.textBoxReportHeader = new Telerik.Reporting.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.27999991178512573D);
            this.groupFooterSection.Name = "groupFooterSection";
            this.groupFooterSection.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.groupFooterSection.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dashed;
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.4000000059604645D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxDatapointDescriptionHeader,
            this.textBoxDatapointPropertiesHeader});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.PrintOnEveryPage = true;
            // 
            // textBoxDatapointDescriptionHeader
            // 
            this.textBoxDatapointDescriptionHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxDatapointDescriptionHeader.Name = "textBoxDatapointDescriptionHeader";
            this.textBoxDatapointDescriptionHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0.4000000059604645D));
            this.textBoxDatapointDescriptionHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxDatapointDescriptionHeader.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dashed;
            this.textBoxDatapointDescriptionHeader.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dashed;
            this.textBoxDatapointDescriptionHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxDatapointDescriptionHeader.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxDatapointDescriptionHeader.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxDatapointDescriptionHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxDatapointDescriptionHeader.Value = "=Resources.InternalDatapointReportName()";
            // 
            // textBoxDatapointPropertiesHeader
            // 
            this.textBoxDatapointPropertiesHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.9999918937683105D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxDatapointPropertiesHeader.Name = "textBoxDatapointPropertiesHeader";
            this.textBoxDatapointPropertiesHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.729907989501953D), Telerik.Reporting.Drawing.Unit.Cm(0.3996994197368622D));
            this.textBoxDatapointPropertiesHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxDatapointPropertiesHeader.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dashed;
            this.textBoxDatapointPropertiesHeader.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Dashed;
            this.textBoxDatapointPropertiesHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxDatapointPropertiesHeader.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxDatapointPropertiesHeader.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxDatapointPropertiesHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxDatapointPropertiesHeader.Value = "=Resources.InternalDatapointReportProperties()";
            // 
            // detailTable
            // 
            formattingRule1.Filters.Add(new Telerik.Reporting.Filter("= (RowNumber()+1)%2", Telerik.Reporting.FilterOperator.Equal, "0"));
            formattingRule1.Style.BackgroundColor = System.Drawing.Color.FromArgb(236, 236, 236);
            this.detailTable.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule1});
            this.detailTable.Height = Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D);
            this.detailTable.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.listDatapointLeft,
            this.listDatapointRight});
            this.detailTable.KeepTogether = true;
            this.detailTable.Name = "detailTable";
            this.detailTable.Style.BorderColor.Bottom = System.Drawing.Color.Gray;
            // 
            // listDatapointLeft
            // 
            this.listDatapointLeft.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(6)));
            this.listDatapointLeft.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D)));
            this.listDatapointLeft.Body.SetCellContent(0, 0, this.panelNames);
            this.listDatapointLeft.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.Left"));
            tableGroup1.Name = "ColumnGroup";
            this.listDatapointLeft.ColumnGroups.Add(tableGroup1);
            this.listDatapointLeft.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelNames});
            this.listDatapointLeft.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0002998309500981122D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.listDatapointLeft.Name = "listDatapointLeft";
            this.listDatapointLeft.RowGroups.Add(tableGroup2);
            this.listDatapointLeft.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            tableGroup2.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup2.Name = "DetailGroup";
            // 
            // panelNames
            // 
            this.panelNames.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxDatapointNames});
            this.panelNames.Name = "panelNames";
            this.panelNames.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            this.panelNames.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.panelNames.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dashed;
            // 
            // textBoxDatapointNames
            // 
            this.textBoxDatapointNames.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxDatapointNames.Name = "textBoxDatapointNames";
            this.textBoxDatapointNames.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.99970006942749D), Telerik.Reporting.Drawing.Unit.Cm(0.3498997688293457D));
            this.textBoxDatapointNames.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxDatapointNames.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxDatapointNames.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxDatapointNames.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxDatapointNames.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxDatapointNames.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxDatapointNames.Value = "=Fields.Value";
            // 
            // listDatapointRight
            // 
            this.listDatapointRight.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(11.729999542236328D)));
            this.listDatapointRight.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D)));
            this.listDatapointRight.Body.SetCellContent(0, 0, this.panelProperties);
            this.listDatapointRight.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.Right"));
            tableGroup3.Name = "ColumnGroup";
            this.listDatapointRight.ColumnGroups.Add(tableGroup3);
            this.listDatapointRight.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelProperties});
            this.listDatapointRight.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6.000697135925293D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.listDatapointRight.Name = "listDatapointRight";
            this.listDatapointRight.RowGroups.Add(tableGroup4);
            this.listDatapointRight.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.729999542236328D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            tableGroup4.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup4.Name = "DetailGroup";
            // 
            // panelProperties
            // 
            this.panelProperties.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxValueOnly,
            this.panelKeyValues});
            this.panelProperties.Name = "panelProperties";
            this.panelProperties.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.729999542236328D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            this.panelProperties.Style.BorderColor.Left = System.Drawing.Color.Gray;
            this.panelProperties.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            // 
            // textBoxValueOnly
            // 
            formattingRule2.Filters.Add(new Telerik.Reporting.Filter("=ReportItem.DataObject.RawData.IsNull(Fields.Value2)", Telerik.Reporting.FilterOperator.Equal, "= False"));
            formattingRule2.Style.Visible = false;
            this.textBoxValueOnly.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule2});
            this.textBoxValueOnly.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxValueOnly.Name = "textBoxValueOnly";
            this.textBoxValueOnly.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.729998588562012D), Telerik.Reporting.Drawing.Unit.Cm(0.34989985823631287D));
            this.textBoxValueOnly.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxValueOnly.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxValueOnly.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxValueOnly.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValueOnly.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValueOnly.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxValueOnly.Value = "=Fields.Value";
            // 
            // panelKeyValues
            // 
            formattingRule3.Filters.Add(new Telerik.Reporting.Filter("=ReportItem.DataObject.RawData.IsNull(Fields.Value2)", Telerik.Reporting.FilterOperator.Equal, "= True"));
            formattingRule3.Style.Visible = false;
            this.panelKeyValues.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule3});
            this.panelKeyValues.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxValueText,
            this.textBoxValue2});
            this.panelKeyValues.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.panelKeyValues.Name = "panelKeyValues";
            this.panelKeyValues.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.729999542236328D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            // 
            // textBoxValueText
            // 
            this.textBoxValueText.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxValueText.Name = "textBoxValueText";
            this.textBoxValueText.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            this.textBoxValueText.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxValueText.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxValueText.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxValueText.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValueText.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValueText.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxValueText.Value = "=IIf(ReportItem.DataObject.RawData.IsNull(Fields.Value), Fields.Value, Fields.Val" +
                "ue + \":\")";
            // 
            // textBoxValue2
            // 
            this.textBoxValue2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4.000300407409668D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxValue2.Name = "textBoxValue2";
            this.textBoxValue2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.728901386260986D), Telerik.Reporting.Drawing.Unit.Cm(0.3498997688293457D));
            this.textBoxValue2.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxValue2.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxValue2.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxValue2.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValue2.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValue2.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxValue2.Value = "=Fields.Value2";
            // 
            // reportHeaderSectionDatapoint
            // 
            this.reportHeaderSectionDatapoint.Height = Telerik.Reporting.Drawing.Unit.Cm(1.4200000762939453D);
            this.reportHeaderSectionDatapoint.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pictureBoxDatapointIcon,
            this.textBoxReportHeader});
            this.reportHeaderSectionDatapoint.Name = "reportHeaderSectionDatapoint";
            this.reportHeaderSectionDatapoint.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            // 
            // pictureBoxDatapointIcon
            // 
            this.pictureBoxDatapointIcon.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(16.27989959716797D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.pictureBoxDatapointIcon.Name = "pictureBoxDatapointIcon";
            this.pictureBoxDatapointIcon.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.4500000476837158D), Telerik.Reporting.Drawing.Unit.Cm(1.4199999570846558D));
            this.pictureBoxDatapointIcon.Style.BackgroundImage.ImageData = ((System.Drawing.Image)(resources.GetObject("pictureBoxDatapointIcon.Style.BackgroundImage.ImageData")));
            this.pictureBoxDatapointIcon.Style.BackgroundImage.MimeType = "image/png";
            this.pictureBoxDatapointIcon.Style.BackgroundImage.Repeat = Telerik.Reporting.Drawing.BackgroundRepeat.NoRepeat;
            // 
            // textBoxReportHeader
            // 
            this.textBoxReportHeader.BookmarkId = "=Factory.NewGuid()";
            this.textBoxReportHeader.DocumentMapText = "= Parameters.Header.Value";
            this.textBoxReportHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxReportHeader.Name = "textBoxReportHeader";
            this.textBoxReportHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(16.27969741821289D), Telerik.Reporting.Drawing.Unit.Cm(1.4197998046875D));
            this.textBoxReportHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxReportHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxReportHeader.Style.Font.Bold = true;
            this.textBoxReportHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxReportHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxReportHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxReportHeader.StyleName = "SelsatiaTextBoxHeadline2";
            this.textBoxReportHeader.Value = "= Parameters.Header.Value";
            // 
            // group1
            // 
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Name = "group";
            // 
            // InternalDatapointReport
            // 
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.detailTable,
            this.reportHeaderSectionDatapoint});
            this.Name = "InternalDatapointReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            reportParameter1.AllowBlank = false;
            reportParameter1.Name = "Header";
            this.ReportParameters.Add(reportParameter1);
            styleRule2.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule2.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            styleRule2.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule2});
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(17.730697631835938D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        #region Fields

        /// <summary>
        /// Alternate rows are shaded: the row where RowNumber() is 1 passes, since (1+1)%2 = 0.
        /// </summary>
        private DetailSection detailTable;

        private GroupFooterSection groupFooterSection;

        private GroupHeaderSection groupHeaderSection;

        private List listDatapointLeft;

        private List listDatapointRight;

        private PictureBox pictureBoxDatapointIcon;

        private Panel panelKeyValues;

        private Panel panelNames;

        private Panel panelProperties;

        private ReportHeaderSection reportHeaderSectionDatapoint;

        private TextBox textBoxDatapointDescriptionHeader;

        private TextBox textBoxDatapointNames;

        private TextBox textBoxDatapointPropertiesHeader;

        /// <summary>
        /// Hidden whenever Value2 is not null, while panelKeyValues is hidden when it is, so each
        /// item shows one of the two.
        /// </summary>
        private TextBox textBoxValueOnly;

        private TextBox textBoxValueText;

        private TextBox textBoxValue2;

        private TextBox textBoxReportHeader;

        #endregion
    }
}
