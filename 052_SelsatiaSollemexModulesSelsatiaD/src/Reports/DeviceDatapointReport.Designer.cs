namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Reports {
    /// <summary>
    /// Summary description for DeviceDatapointReport.
    /// </summary>
    public partial class DeviceDatapointReport : Telerik.Reporting.Report {
        
        private void InitializeComponent() {
            Telerik.Reporting.TableGroup tableGroup11 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.TableGroup tableGroup12 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.Drawing.FormattingRule formattingRule2 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceDatapointReport));
            Telerik.Reporting.TableGroup tableGroup13 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.Drawing.FormattingRule formattingRule3 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule4 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.TableGroup tableGroup14 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.Drawing.FormattingRule formattingRule1 = new Telerik.Reporting.Drawing.FormattingRule();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.panel3 = new Telerik.Reporting.Panel();
            this.textBox3 = new Telerik.Reporting.TextBox();
            this.panel4 = new Telerik.Reporting.Panel();
            this.textBox4 = new Telerik.Reporting.TextBox();
            this.detailTable = new Telerik.Reporting.DetailSection();
            this.panel1 = new Telerik.Reporting.Panel();
            this.listDatapointLeft = new Telerik.Reporting.List();
            this.panelNames = new Telerik.Reporting.Panel();
            this.textBoxDatapointNames = new Telerik.Reporting.TextBox();
            this.panel2 = new Telerik.Reporting.Panel();
            this.listDatapointRight = new Telerik.Reporting.List();
            this.panelProperties = new Telerik.Reporting.Panel();
            this.textBoxValueOnly = new Telerik.Reporting.TextBox();
            this.panelKeyValues = new Telerik.Reporting.Panel();
            this.textBoxValueText = new Telerik.Reporting.TextBox();
            this.textBoxValue2 = new Telerik.Reporting.TextBox();
            this.reportHeaderSection = new Telerik.Reporting.ReportHeaderSection();
            this.pictureBoxDatapointIcon = new Telerik.Reporting.PictureBox();
            this.textBoxReportHeader = new Telerik.Reporting.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.13229170441627502D);
            this.groupFooterSection.Name = "groupFooterSection";
            this.groupFooterSection.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.groupFooterSection.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dashed;
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.40020036697387695D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panel3,
            this.panel4});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.PrintOnEveryPage = true;
            // 
            // panel3
            // 
            this.panel3.Docking = Telerik.Reporting.DockingStyle.Left;
            this.panel3.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBox3});
            this.panel3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.panel3.Name = "panel3";
            this.panel3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0.40020036697387695D));
            this.panel3.Style.BorderColor.Bottom = System.Drawing.Color.Gray;
            this.panel3.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.panel3.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dashed;
            this.panel3.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dashed;
            // 
            // textBox3
            // 
            this.textBox3.DocumentMapText = "";
            this.textBox3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00473054638132453D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.900000095367432D), Telerik.Reporting.Drawing.Unit.Cm(0.4000000059604645D));
            this.textBox3.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBox3.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBox3.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBox3.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBox3.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBox3.Style.Font.Bold = false;
            this.textBox3.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBox3.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBox3.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBox3.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBox3.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBox3.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBox3.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBox3.Value = "=Resources.DeviceDatapointReportName()";
            // 
            // panel4
            // 
            this.panel4.Docking = Telerik.Reporting.DockingStyle.Left;
            this.panel4.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBox4});
            this.panel4.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.panel4.Name = "panel4";
            this.panel4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.72446060180664D), Telerik.Reporting.Drawing.Unit.Cm(0.40020036697387695D));
            this.panel4.Style.BorderColor.Bottom = System.Drawing.Color.Gray;
            this.panel4.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dashed;
            // 
            // textBox4
            // 
            this.textBox4.DocumentMapText = "";
            this.textBox4.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.709080696105957D), Telerik.Reporting.Drawing.Unit.Cm(0.4000000059604645D));
            this.textBox4.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBox4.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBox4.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBox4.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBox4.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBox4.Style.Font.Bold = false;
            this.textBox4.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBox4.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBox4.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBox4.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBox4.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBox4.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBox4.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBox4.Value = "=Resources.DeviceDatapointReportProperties()";
            // 
            // detailTable
            // 
            formattingRule1.Filters.Add(new Telerik.Reporting.Filter("= (RowNumber()+1)%2", Telerik.Reporting.FilterOperator.Equal, "0"));
            formattingRule1.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.detailTable.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule1});
            this.detailTable.Height = Telerik.Reporting.Drawing.Unit.Cm(0.350301057100296D);
            this.detailTable.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panel1,
            this.panel2});
            this.detailTable.KeepTogether = true;
            this.detailTable.Name = "detailTable";
            this.detailTable.Style.BorderColor.Bottom = System.Drawing.Color.Gray;
            // 
            // panel1
            // 
            this.panel1.Docking = Telerik.Reporting.DockingStyle.Left;
            this.panel1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.listDatapointLeft});
            this.panel1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.panel1.Name = "panel1";
            this.panel1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0.350301057100296D));
            this.panel1.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.panel1.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dashed;
            this.panel1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.panel1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(0D);
            // 
            // listDatapointLeft
            // 
            this.listDatapointLeft.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.Left"));
            this.listDatapointLeft.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(5.989999771118164D)));
            this.listDatapointLeft.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D)));
            this.listDatapointLeft.Body.SetCellContent(0, 0, this.panelNames);
            tableGroup11.Name = "ColumnGroup";
            this.listDatapointLeft.ColumnGroups.Add(tableGroup11);
            this.listDatapointLeft.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelNames});
            this.listDatapointLeft.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00473054638132453D), Telerik.Reporting.Drawing.Unit.Cm(0.0005022303084842861D));
            this.listDatapointLeft.Name = "listDatapointLeft";
            tableGroup12.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup12.Name = "DetailGroup";
            this.listDatapointLeft.RowGroups.Add(tableGroup12);
            this.listDatapointLeft.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.989999771118164D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            // 
            // panelNames
            // 
            this.panelNames.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxDatapointNames});
            this.panelNames.Name = "panelNames";
            this.panelNames.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.989999771118164D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            // 
            // textBoxDatapointNames
            // 
            this.textBoxDatapointNames.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00473054638132453D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBoxDatapointNames.Name = "textBoxDatapointNames";
            this.textBoxDatapointNames.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.985169887542725D), Telerik.Reporting.Drawing.Unit.Cm(0.3498997688293457D));
            this.textBoxDatapointNames.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxDatapointNames.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxDatapointNames.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxDatapointNames.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxDatapointNames.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxDatapointNames.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxDatapointNames.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxDatapointNames.Value = "=Fields.Value";
            // 
            // panel2
            // 
            this.panel2.Docking = Telerik.Reporting.DockingStyle.Left;
            this.panel2.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.listDatapointRight});
            this.panel2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.999990940093994D), Telerik.Reporting.Drawing.Unit.Cm(0.0002010536118177697D));
            this.panel2.Name = "panel2";
            this.panel2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.729808807373047D), Telerik.Reporting.Drawing.Unit.Cm(0.350301057100296D));
            // 
            // listDatapointRight
            // 
            this.listDatapointRight.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.Right"));
            this.listDatapointRight.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(11.720000267028809D)));
            this.listDatapointRight.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D)));
            this.listDatapointRight.Body.SetCellContent(0, 0, this.panelProperties);
            tableGroup13.Name = "ColumnGroup";
            this.listDatapointRight.ColumnGroups.Add(tableGroup13);
            this.listDatapointRight.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelProperties});
            this.listDatapointRight.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.009907878935337067D), Telerik.Reporting.Drawing.Unit.Cm(0.00040129979606717825D));
            this.listDatapointRight.Name = "listDatapointRight";
            tableGroup14.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup14.Name = "DetailGroup";
            this.listDatapointRight.RowGroups.Add(tableGroup14);
            this.listDatapointRight.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.720000267028809D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            // 
            // panelProperties
            // 
            this.panelProperties.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxValueOnly,
            this.panelKeyValues});
            this.panelProperties.Name = "panelProperties";
            this.panelProperties.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.720000267028809D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            this.panelProperties.Style.BorderColor.Left = System.Drawing.Color.Gray;
            this.panelProperties.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            // 
            // textBoxValueOnly
            // 
            formattingRule2.Filters.Add(new Telerik.Reporting.Filter("=ReportItem.DataObject.RawData.IsNull(Fields.Value2)", Telerik.Reporting.FilterOperator.Equal, "= False"));
            formattingRule2.Style.Visible = false;
            this.textBoxValueOnly.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule2});
            this.textBoxValueOnly.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBoxValueOnly.Name = "textBoxValueOnly";
            this.textBoxValueOnly.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.719900131225586D), Telerik.Reporting.Drawing.Unit.Cm(0.34989985823631287D));
            this.textBoxValueOnly.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxValueOnly.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxValueOnly.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxValueOnly.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValueOnly.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(0D);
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
            this.panelKeyValues.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.panelKeyValues.Name = "panelKeyValues";
            this.panelKeyValues.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.729398727416992D), Telerik.Reporting.Drawing.Unit.Cm(0.34989985823631287D));
            // 
            // textBoxValueText
            // 
            formattingRule4.Filters.Add(new Telerik.Reporting.Filter("=Fields.IsGroup", Telerik.Reporting.FilterOperator.Equal, "= True"));
            formattingRule4.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxValueText.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule4});
            this.textBoxValueText.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00010066138202091679D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxValueText.Name = "textBoxValueText";
            this.textBoxValueText.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            this.textBoxValueText.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxValueText.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxValueText.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxValueText.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValueText.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValueText.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValueText.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxValueText.Value = "=IIf(ReportItem.DataObject.RawData.IsNull(Fields.Value), Fields.Value, Fields.Val" +
                "ue + \":\")";
            // 
            // textBoxValue2
            // 
            this.textBoxValue2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4.000301361083984D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBoxValue2.Name = "textBoxValue2";
            this.textBoxValue2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.728998184204102D), Telerik.Reporting.Drawing.Unit.Cm(0.3498997688293457D));
            this.textBoxValue2.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxValue2.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxValue2.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxValue2.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValue2.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValue2.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValue2.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxValue2.Value = "=Fields.Value2";
            // 
            // reportHeaderSection
            // 
            this.reportHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.4200998544692993D);
            this.reportHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pictureBoxDatapointIcon,
            this.textBoxReportHeader});
            this.reportHeaderSection.Name = "reportHeaderSection";
            this.reportHeaderSection.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            // 
            // pictureBoxDatapointIcon
            // 
            this.pictureBoxDatapointIcon.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(16.27989959716797D), Telerik.Reporting.Drawing.Unit.Cm(9.992122068069875E-05D));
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
            this.textBoxReportHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(9.98539399006404E-05D));
            this.textBoxReportHeader.Name = "textBoxReportHeader";
            this.textBoxReportHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(16.279699325561523D), Telerik.Reporting.Drawing.Unit.Cm(1.4197998046875D));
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
            this.reportHeaderSection});
            this.Name = "InternalDatapointReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D));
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
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(17.729990005493164D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
    }
}
