namespace Selsatia.Sollemex.Core.Ui.Reports
{
    partial class UsersReport
    {
        #region Component Designer generated code

        /// <summary>
        /// Required method for telerik Reporting designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.Reporting.Drawing.FormattingRule formattingRule1 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.TableGroup tableGroup1 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup3 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup2 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup4 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.Drawing.FormattingRule formattingRule2 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule3 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule4 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule5 = new Telerik.Reporting.Drawing.FormattingRule();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UsersReport));
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.textBoxHeaderLeft = new Telerik.Reporting.TextBox();
            this.textBoxHeaderRight = new Telerik.Reporting.TextBox();
            this.detail = new Telerik.Reporting.DetailSection();
            this.panelValueLeft = new Telerik.Reporting.Panel();
            this.listLeft = new Telerik.Reporting.List();
            this.panelContentLeft = new Telerik.Reporting.Panel();
            this.textBoxContentLeft = new Telerik.Reporting.TextBox();
            this.panelValueRight = new Telerik.Reporting.Panel();
            this.listRight = new Telerik.Reporting.List();
            this.panelContentRight = new Telerik.Reporting.Panel();
            this.textBoxContentName = new Telerik.Reporting.TextBox();
            this.panelConentValue = new Telerik.Reporting.Panel();
            this.textBoxPropertyName = new Telerik.Reporting.TextBox();
            this.textBoxPropertyValue = new Telerik.Reporting.TextBox();
            this.reportHeaderSection = new Telerik.Reporting.ReportHeaderSection();
            this.textBoxReportHeader = new Telerik.Reporting.TextBox();
            this.pictureBoxReportIcon = new Telerik.Reporting.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.10000000149011612D);
            this.groupFooterSection.Name = "groupFooterSection";
            this.groupFooterSection.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.groupFooterSection.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxHeaderLeft,
            this.textBoxHeaderRight});
            this.groupHeaderSection.Name = "groupHeaderSection";
            // 
            // textBoxHeaderLeft
            // 
            this.textBoxHeaderLeft.Docking = Telerik.Reporting.DockingStyle.Left;
            this.textBoxHeaderLeft.DocumentMapText = "";
            this.textBoxHeaderLeft.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxHeaderLeft.Name = "textBoxHeaderLeft";
            this.textBoxHeaderLeft.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxHeaderLeft.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxHeaderLeft.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxHeaderLeft.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxHeaderLeft.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxHeaderLeft.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxHeaderLeft.Style.Font.Bold = false;
            this.textBoxHeaderLeft.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxHeaderLeft.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxHeaderLeft.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxHeaderLeft.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxHeaderLeft.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxHeaderLeft.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxHeaderLeft.Value = "=Resources.UserHeader()";
            // 
            // textBoxHeaderRight
            // 
            this.textBoxHeaderRight.Docking = Telerik.Reporting.DockingStyle.Left;
            this.textBoxHeaderRight.DocumentMapText = "";
            this.textBoxHeaderRight.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxHeaderRight.Name = "textBoxHeaderRight";
            this.textBoxHeaderRight.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.709080696105957D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxHeaderRight.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxHeaderRight.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxHeaderRight.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxHeaderRight.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxHeaderRight.Style.Font.Bold = false;
            this.textBoxHeaderRight.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxHeaderRight.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxHeaderRight.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxHeaderRight.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxHeaderRight.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxHeaderRight.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxHeaderRight.Value = "=Resources.PropertiesHeader()";
            // 
            // detail
            // 
            formattingRule1.Filters.Add(new Telerik.Reporting.Filter("(RowNumber()+1)%2", Telerik.Reporting.FilterOperator.Equal, "= 0"));
            formattingRule1.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.detail.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule1});
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(0.35010066628456116D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelValueLeft,
            this.panelValueRight});
            this.detail.Name = "detail";
            // 
            // panelValueLeft
            // 
            this.panelValueLeft.Docking = Telerik.Reporting.DockingStyle.Left;
            this.panelValueLeft.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.listLeft});
            this.panelValueLeft.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.panelValueLeft.Name = "panelValueLeft";
            this.panelValueLeft.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0.35010066628456116D));
            this.panelValueLeft.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.panelValueLeft.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Solid;
            // 
            // listLeft
            // 
            this.listLeft.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.Left"));
            this.listLeft.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(5.999899864196777D)));
            this.listLeft.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.3499000668525696D)));
            this.listLeft.Body.SetCellContent(0, 0, this.panelContentLeft);
            tableGroup1.Name = "ColumnGroup";
            this.listLeft.ColumnGroups.Add(tableGroup1);
            this.listLeft.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelContentLeft});
            this.listLeft.KeepTogether = false;
            this.listLeft.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0002005153219215572D), Telerik.Reporting.Drawing.Unit.Cm(0.0002005153219215572D));
            this.listLeft.Name = "listLeft";
            tableGroup3.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup3.Name = "DetailGroup";
            this.listLeft.RowGroups.Add(tableGroup3);
            this.listLeft.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.999899864196777D), Telerik.Reporting.Drawing.Unit.Cm(0.3499000668525696D));
            this.listLeft.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.listLeft.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            // 
            // panelContentLeft
            // 
            this.panelContentLeft.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxContentLeft});
            this.panelContentLeft.Name = "panelContentLeft";
            this.panelContentLeft.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.999899864196777D), Telerik.Reporting.Drawing.Unit.Cm(0.3499000668525696D));
            // 
            // textBoxContentLeft
            // 
            this.textBoxContentLeft.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(9.992122068069875e-05D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBoxContentLeft.Name = "textBoxContentLeft";
            this.textBoxContentLeft.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.99970006942749D), Telerik.Reporting.Drawing.Unit.Cm(0.349498987197876D));
            this.textBoxContentLeft.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxContentLeft.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxContentLeft.Style.Font.Bold = false;
            this.textBoxContentLeft.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxContentLeft.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxContentLeft.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxContentLeft.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxContentLeft.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxContentLeft.Value = "=Fields.Value";
            // 
            // panelValueRight
            // 
            this.panelValueRight.Docking = Telerik.Reporting.DockingStyle.Left;
            this.panelValueRight.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.listRight});
            this.panelValueRight.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.panelValueRight.Name = "panelValueRight";
            this.panelValueRight.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.710000038146973D), Telerik.Reporting.Drawing.Unit.Cm(0.35010066628456116D));
            this.panelValueRight.Style.BorderColor.Left = System.Drawing.Color.Gray;
            this.panelValueRight.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            // 
            // listRight
            // 
            this.listRight.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.Right"));
            this.listRight.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(11.708579063415527D)));
            this.listRight.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.3499000668525696D)));
            this.listRight.Body.SetCellContent(0, 0, this.panelContentRight);
            tableGroup2.Name = "ColumnGroup";
            this.listRight.ColumnGroups.Add(tableGroup2);
            this.listRight.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelContentRight});
            this.listRight.KeepTogether = false;
            this.listRight.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0015201483620330691D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.listRight.Name = "listRight";
            tableGroup4.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup4.Name = "DetailGroup";
            this.listRight.RowGroups.Add(tableGroup4);
            this.listRight.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.708579063415527D), Telerik.Reporting.Drawing.Unit.Cm(0.3499000668525696D));
            this.listRight.Style.BorderColor.Left = System.Drawing.Color.Gray;
            this.listRight.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Dotted;
            // 
            // panelContentRight
            // 
            this.panelContentRight.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
                this.textBoxContentName,
                this.panelConentValue});
            this.panelContentRight.Name = "panelContentRight";
            this.panelContentRight.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.708579063415527D), Telerik.Reporting.Drawing.Unit.Cm(0.3499000668525696D));
            this.panelContentRight.Style.BorderColor.Left = System.Drawing.Color.Gray;
            this.panelContentRight.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Dotted;
            // 
            // textBoxContentName
            // 
            formattingRule2.Filters.Add(new Telerik.Reporting.Filter("=ReportItem.DataObject.RawData.IsNull(Fields.Value2)", Telerik.Reporting.FilterOperator.Equal, "= False"));
            formattingRule2.StopIfTrue = true;
            formattingRule2.Style.Visible = false;
            formattingRule3.Filters.Add(new Telerik.Reporting.Filter("=Fields.IsGroup", Telerik.Reporting.FilterOperator.Equal, "= True"));
            formattingRule3.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxContentName.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule2,
            formattingRule3});
            this.textBoxContentName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxContentName.Name = "textBoxContentName";
            this.textBoxContentName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.68878173828125D), Telerik.Reporting.Drawing.Unit.Cm(0.3496992290019989D));
            this.textBoxContentName.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxContentName.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxContentName.Style.Font.Bold = false;
            this.textBoxContentName.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxContentName.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxContentName.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxContentName.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxContentName.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxContentName.Value = "=Fields.Value";
            // 
            // panelConentValue
            // 
            formattingRule4.Filters.Add(new Telerik.Reporting.Filter("=ReportItem.DataObject.RawData.IsNull(Fields.Value2)", Telerik.Reporting.FilterOperator.Equal, "= True"));
            formattingRule4.Style.Visible = false;
            this.panelConentValue.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule4});
            this.panelConentValue.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxPropertyName,
            this.textBoxPropertyValue});
            this.panelConentValue.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.panelConentValue.Name = "panelConentValue";
            this.panelConentValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.688480377197266D), Telerik.Reporting.Drawing.Unit.Cm(0.3496992588043213D));
            // 
            // textBoxPropertyName
            // 
            formattingRule5.Filters.Add(new Telerik.Reporting.Filter("=Fields.IsGroup", Telerik.Reporting.FilterOperator.Equal, "= True"));
            formattingRule5.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxPropertyName.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule5});
            this.textBoxPropertyName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00030036925454623997D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxPropertyName.Name = "textBoxPropertyName";
            this.textBoxPropertyName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(0.3496992290019989D));
            this.textBoxPropertyName.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxPropertyName.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxPropertyName.Style.Font.Bold = false;
            this.textBoxPropertyName.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxPropertyName.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxPropertyName.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxPropertyName.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxPropertyName.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxPropertyName.Value = "=IIf(ReportItem.DataObject.RawData.IsNull(Fields.Value), Fields.Value, Fields.Val" +
    "ue + \":\")";
            // 
            // textBoxPropertyValue
            // 
            this.textBoxPropertyValue.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4.000500679016113D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxPropertyValue.Name = "textBoxPropertyValue";
            this.textBoxPropertyValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.6878814697265625D), Telerik.Reporting.Drawing.Unit.Cm(0.3496992290019989D));
            this.textBoxPropertyValue.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxPropertyValue.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxPropertyValue.Style.Font.Bold = false;
            this.textBoxPropertyValue.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxPropertyValue.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxPropertyValue.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxPropertyValue.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxPropertyValue.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxPropertyValue.Value = "=Fields.Value2";
            // 
            // reportHeaderSection
            // 
            this.reportHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.4200998544692993D);
            this.reportHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxReportHeader,
            this.pictureBoxReportIcon});
            this.reportHeaderSection.Name = "reportHeaderSection";
            this.reportHeaderSection.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            // 
            // textBoxReportHeader
            // 
            this.textBoxReportHeader.BookmarkId = "=Factory.NewGuid()";
            this.textBoxReportHeader.DocumentMapText = "= Parameters.Header.Value";
            this.textBoxReportHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxReportHeader.Name = "textBoxReportHeader";
            this.textBoxReportHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(16.3096981048584D), Telerik.Reporting.Drawing.Unit.Cm(1.4198999404907227D));
            this.textBoxReportHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxReportHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxReportHeader.Style.Font.Bold = true;
            this.textBoxReportHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxReportHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxReportHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxReportHeader.StyleName = "SelsatiaTextBoxHeadline2";
            this.textBoxReportHeader.Value = "= Parameters.Header.Value";
            // 
            // pictureBoxReportIcon
            // 
            this.pictureBoxReportIcon.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(16.30980110168457D), Telerik.Reporting.Drawing.Unit.Cm(9.992122068069875e-05D));
            this.pictureBoxReportIcon.MimeType = "image/png";
            this.pictureBoxReportIcon.Name = "pictureBoxReportIcon";
            this.pictureBoxReportIcon.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.4199999570846558D), Telerik.Reporting.Drawing.Unit.Cm(1.4199999570846558D));
            this.pictureBoxReportIcon.Value = ((object)(resources.GetObject("pictureBoxReportIcon.Value")));
            // 
            // group
            // 
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Groupings.Add(new Telerik.Reporting.Grouping("= True"));
            group1.Name = "group";
            // 
            // UsersReport
            // 
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.detail,
            this.reportHeaderSection});
            this.Name = "UsersReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(24D), Telerik.Reporting.Drawing.Unit.Mm(0D), Telerik.Reporting.Drawing.Unit.Mm(7D), Telerik.Reporting.Drawing.Unit.Mm(14.75D));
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
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(17.72989845275879D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion
        private Telerik.Reporting.DetailSection detail;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection;
        private Telerik.Reporting.GroupFooterSection groupFooterSection;
        private Telerik.Reporting.TextBox textBoxReportHeader;
        private Telerik.Reporting.PictureBox pictureBoxReportIcon;
        private Telerik.Reporting.TextBox textBoxHeaderLeft;
        private Telerik.Reporting.TextBox textBoxHeaderRight;
        private Telerik.Reporting.Panel panelValueLeft;
        private Telerik.Reporting.List listLeft;
        private Telerik.Reporting.Panel panelContentLeft;
        private Telerik.Reporting.TextBox textBoxContentLeft;
        private Telerik.Reporting.Panel panelValueRight;
        private Telerik.Reporting.List listRight;
        private Telerik.Reporting.Panel panelContentRight;
        private Telerik.Reporting.TextBox textBoxContentName;
        private Telerik.Reporting.Panel panelConentValue;
        private Telerik.Reporting.TextBox textBoxPropertyName;
        private Telerik.Reporting.TextBox textBoxPropertyValue;
    }
}
