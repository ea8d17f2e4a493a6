namespace Selsatia.Sollemex.Core.Licensing.Report
{
    public partial class LicenseReport
    {
        private Telerik.Reporting.DetailSection detail;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection;
        private Telerik.Reporting.TextBox textBoxReportHeader;
        private Telerik.Reporting.PictureBox pictureBoxReportIcon;
        private Telerik.Reporting.ObjectDataSource objectDataSource1;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection;
        private Telerik.Reporting.GroupFooterSection groupFooterSection;
        private Telerik.Reporting.Panel panelTableHeaders;
        private Telerik.Reporting.TextBox textBoxNameHeader;
        private Telerik.Reporting.TextBox textBoxAuthorHeader;
        private Telerik.Reporting.TextBox textBoxValidityHeader;
        private Telerik.Reporting.TextBox textBoxStatusHeader;
        private Telerik.Reporting.Panel panel1;
        private Telerik.Reporting.TextBox textBox4;
        private Telerik.Reporting.Panel panelValueMain;
        private Telerik.Reporting.List listNames;
        private Telerik.Reporting.Panel panelInListNames;
        private Telerik.Reporting.TextBox textBoxName;
        private Telerik.Reporting.List listAuthors;
        private Telerik.Reporting.Panel panelInListAuthors;
        private Telerik.Reporting.TextBox textBoxAuthor;
        private Telerik.Reporting.List listValidity;
        private Telerik.Reporting.Panel panelInListValidity;
        private Telerik.Reporting.TextBox textBoxValidity;
        private Telerik.Reporting.List listStatus;
        private Telerik.Reporting.Panel panelInListStatus;
        private Telerik.Reporting.TextBox textBoxStatus;

        #region Component Designer generated code

        /// <summary>
        /// Required method for telerik Reporting designer support
        /// - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.Reporting.TableGroup tableGroup1 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup2 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.Drawing.FormattingRule formattingRule1 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.TableGroup tableGroup3 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup4 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.Drawing.FormattingRule formattingRule2 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.TableGroup tableGroup5 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup6 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.Drawing.FormattingRule formattingRule3 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.TableGroup tableGroup7 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup8 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.Drawing.FormattingRule formattingRule4 = new Telerik.Reporting.Drawing.FormattingRule();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseReport));
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.panelTableHeaders = new Telerik.Reporting.Panel();
            this.textBoxNameHeader = new Telerik.Reporting.TextBox();
            this.textBoxAuthorHeader = new Telerik.Reporting.TextBox();
            this.textBoxValidityHeader = new Telerik.Reporting.TextBox();
            this.textBoxStatusHeader = new Telerik.Reporting.TextBox();
            this.panel1 = new Telerik.Reporting.Panel();
            this.textBox4 = new Telerik.Reporting.TextBox();
            this.detail = new Telerik.Reporting.DetailSection();
            this.panelValueMain = new Telerik.Reporting.Panel();
            this.listNames = new Telerik.Reporting.List();
            this.panelInListNames = new Telerik.Reporting.Panel();
            this.textBoxName = new Telerik.Reporting.TextBox();
            this.listStatus = new Telerik.Reporting.List();
            this.panelInListStatus = new Telerik.Reporting.Panel();
            this.textBoxStatus = new Telerik.Reporting.TextBox();
            this.listAuthors = new Telerik.Reporting.List();
            this.panelInListAuthors = new Telerik.Reporting.Panel();
            this.textBoxAuthor = new Telerik.Reporting.TextBox();
            this.listValidity = new Telerik.Reporting.List();
            this.panelInListValidity = new Telerik.Reporting.Panel();
            this.textBoxValidity = new Telerik.Reporting.TextBox();
            this.reportHeaderSection = new Telerik.Reporting.ReportHeaderSection();
            this.pictureBoxReportIcon = new Telerik.Reporting.PictureBox();
            this.textBoxReportHeader = new Telerik.Reporting.TextBox();
            this.objectDataSource1 = new Telerik.Reporting.ObjectDataSource();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.2869280278682709D);
            this.groupFooterSection.Name = "groupFooterSection";
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.4108809232711792D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelTableHeaders,
            this.panel1});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.StyleName = "";
            // 
            // panelTableHeaders
            // 
            this.panelTableHeaders.Anchoring = Telerik.Reporting.AnchoringStyles.Bottom;
            this.panelTableHeaders.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxNameHeader,
            this.textBoxAuthorHeader,
            this.textBoxValidityHeader,
            this.textBoxStatusHeader});
            this.panelTableHeaders.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(9.998850873671472E-05D), Telerik.Reporting.Drawing.Unit.Cm(0.8360422849655151D));
            this.panelTableHeaders.Name = "panelTableHeaders";
            this.panelTableHeaders.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.729501724243164D), Telerik.Reporting.Drawing.Unit.Cm(0.5748386383056641D));
            // 
            // textBoxNameHeader
            // 
            this.textBoxNameHeader.DocumentMapText = "";
            this.textBoxNameHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.014938795007765293D));
            this.textBoxNameHeader.Name = "textBoxNameHeader";
            this.textBoxNameHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.5001001358032227D), Telerik.Reporting.Drawing.Unit.Cm(0.56000000238418579D));
            this.textBoxNameHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxNameHeader.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxNameHeader.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxNameHeader.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxNameHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxNameHeader.Style.Font.Bold = false;
            this.textBoxNameHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxNameHeader.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxNameHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxNameHeader.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxNameHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxNameHeader.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxNameHeader.Value = "=Resources.NameHeader()";
            // 
            // textBoxAuthorHeader
            // 
            this.textBoxAuthorHeader.DocumentMapText = "";
            this.textBoxAuthorHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.5D), Telerik.Reporting.Drawing.Unit.Cm(0.014938795007765293D));
            this.textBoxAuthorHeader.Name = "textBoxAuthorHeader";
            this.textBoxAuthorHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.000101089477539D), Telerik.Reporting.Drawing.Unit.Cm(0.56000000238418579D));
            this.textBoxAuthorHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxAuthorHeader.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxAuthorHeader.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxAuthorHeader.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxAuthorHeader.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxAuthorHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxAuthorHeader.Style.Font.Bold = false;
            this.textBoxAuthorHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxAuthorHeader.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxAuthorHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxAuthorHeader.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxAuthorHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxAuthorHeader.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxAuthorHeader.Value = "=Resources.AuthorHeader()";
            // 
            // textBoxValidityHeader
            // 
            this.textBoxValidityHeader.DocumentMapText = "";
            this.textBoxValidityHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(10.500200271606445D), Telerik.Reporting.Drawing.Unit.Cm(0.014938795007765293D));
            this.textBoxValidityHeader.Name = "textBoxValidityHeader";
            this.textBoxValidityHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.5001001358032227D), Telerik.Reporting.Drawing.Unit.Cm(0.56000000238418579D));
            this.textBoxValidityHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxValidityHeader.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxValidityHeader.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxValidityHeader.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxValidityHeader.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxValidityHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxValidityHeader.Style.Font.Bold = false;
            this.textBoxValidityHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxValidityHeader.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValidityHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxValidityHeader.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValidityHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxValidityHeader.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxValidityHeader.Value = "=Resources.ValidityHeader()";
            // 
            // textBoxStatusHeader
            // 
            this.textBoxStatusHeader.DocumentMapText = "";
            this.textBoxStatusHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(12.999601364135742D), Telerik.Reporting.Drawing.Unit.Cm(0.014938795007765293D));
            this.textBoxStatusHeader.Name = "textBoxStatusHeader";
            this.textBoxStatusHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.729900360107422D), Telerik.Reporting.Drawing.Unit.Cm(0.56000000238418579D));
            this.textBoxStatusHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxStatusHeader.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxStatusHeader.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxStatusHeader.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxStatusHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxStatusHeader.Style.Font.Bold = false;
            this.textBoxStatusHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxStatusHeader.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxStatusHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxStatusHeader.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxStatusHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxStatusHeader.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxStatusHeader.Value = "=Resources.StatusHeader()";
            // 
            // panel1
            // 
            this.panel1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBox4});
            this.panel1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.00010039222979685292D));
            this.panel1.Name = "panel1";
            this.panel1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.729799270629883D), Telerik.Reporting.Drawing.Unit.Cm(0.8357416391372681D));
            // 
            // textBox4
            // 
            this.textBox4.Docking = Telerik.Reporting.DockingStyle.Top;
            this.textBox4.DocumentMapText = "";
            this.textBox4.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.72979736328125D), Telerik.Reporting.Drawing.Unit.Cm(0.8357416391372681D));
            this.textBox4.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBox4.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBox4.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBox4.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBox4.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBox4.Style.Font.Bold = false;
            this.textBox4.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBox4.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBox4.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBox4.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBox4.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBox4.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBox4.Value = "=Fields.GroupingHeader";
            // 
            // detail
            // 
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(0.5820913314819336D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelValueMain});
            this.detail.Name = "detail";
            this.detail.Style.BorderColor.Bottom = System.Drawing.Color.Gray;
            this.detail.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dotted;
            // 
            // panelValueMain
            // 
            this.panelValueMain.Docking = Telerik.Reporting.DockingStyle.Top;
            this.panelValueMain.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.listNames,
            this.listStatus,
            this.listAuthors,
            this.listValidity});
            this.panelValueMain.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.panelValueMain.Name = "panelValueMain";
            this.panelValueMain.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.72970199584961D), Telerik.Reporting.Drawing.Unit.Cm(0.5820913314819336D));
            this.panelValueMain.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.panelValueMain.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            // 
            // listNames
            // 
            this.listNames.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.LicenseItemsDataSources"));
            tableGroup1.Name = "ColumnGroup";
            this.listNames.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(5.500000476837158D)));
            this.listNames.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.5817910432815552D)));
            this.listNames.Body.SetCellContent(0, 0, this.panelInListNames);
            this.listNames.ColumnGroups.Add(tableGroup1);
            this.listNames.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelInListNames});
            this.listNames.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00019997701747342944D), Telerik.Reporting.Drawing.Unit.Cm(0.00020024616969749331D));
            this.listNames.Name = "listNames";
            tableGroup2.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup2.Name = "DetailGroup";
            this.listNames.RowGroups.Add(tableGroup2);
            this.listNames.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.500000476837158D), Telerik.Reporting.Drawing.Unit.Cm(0.5817910432815552D));
            this.listNames.Style.BorderColor.Bottom = System.Drawing.Color.Gray;
            this.listNames.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.listNames.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.listNames.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            // 
            // panelInListNames
            // 
            this.panelInListNames.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxName});
            this.panelInListNames.Name = "panelInListNames";
            this.panelInListNames.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.500000476837158D), Telerik.Reporting.Drawing.Unit.Cm(0.5817910432815552D));
            // 
            // textBoxName
            // 
            formattingRule1.Filters.Add(new Telerik.Reporting.Filter("(RowNumber()+1)%2", Telerik.Reporting.FilterOperator.Equal, "= 0"));
            formattingRule1.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            formattingRule1.Style.BorderColor.Right = System.Drawing.Color.Gray;
            formattingRule1.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxName.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule1});
            this.textBoxName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0001000018892227672D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.499800205230713D), Telerik.Reporting.Drawing.Unit.Cm(0.5814905166625977D));
            this.textBoxName.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.textBoxName.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxName.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxName.Value = "=Fields.Name";
            // 
            // listStatus
            // 
            this.listStatus.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.LicenseItemsDataSources"));
            tableGroup3.Name = "ColumnGroup";
            this.listStatus.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(4.729099750518799D)));
            this.listStatus.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.5817910432815552D)));
            this.listStatus.Body.SetCellContent(0, 0, this.panelInListStatus);
            this.listStatus.ColumnGroups.Add(tableGroup3);
            this.listStatus.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelInListStatus});
            this.listStatus.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.000601768493652D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.listStatus.Name = "listStatus";
            tableGroup4.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup4.Name = "DetailGroup";
            this.listStatus.RowGroups.Add(tableGroup4);
            this.listStatus.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.729099750518799D), Telerik.Reporting.Drawing.Unit.Cm(0.5817910432815552D));
            this.listStatus.Style.BorderColor.Bottom = System.Drawing.Color.Gray;
            this.listStatus.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.listStatus.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.listStatus.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            // 
            // panelInListStatus
            // 
            this.panelInListStatus.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxStatus});
            this.panelInListStatus.Name = "panelInListStatus";
            this.panelInListStatus.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.729099750518799D), Telerik.Reporting.Drawing.Unit.Cm(0.5817910432815552D));
            // 
            // textBoxStatus
            // 
            formattingRule2.Filters.Add(new Telerik.Reporting.Filter("(RowNumber()+1)%2", Telerik.Reporting.FilterOperator.Equal, "= 0"));
            formattingRule2.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.textBoxStatus.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule2});
            this.textBoxStatus.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBoxStatus.Name = "textBoxStatus";
            this.textBoxStatus.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.72890043258667D), Telerik.Reporting.Drawing.Unit.Cm(0.5815907716751099D));
            this.textBoxStatus.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.textBoxStatus.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxStatus.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxStatus.Value = "=Fields.Status";
            // 
            // listAuthors
            // 
            this.listAuthors.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.LicenseItemsDataSources"));
            tableGroup5.Name = "ColumnGroup";
            this.listAuthors.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(5.000100612640381D)));
            this.listAuthors.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.5817910432815552D)));
            this.listAuthors.Body.SetCellContent(0, 0, this.panelInListAuthors);
            this.listAuthors.ColumnGroups.Add(tableGroup5);
            this.listAuthors.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelInListAuthors});
            this.listAuthors.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(5.500400543212891D), Telerik.Reporting.Drawing.Unit.Cm(0.00020024616969749331D));
            this.listAuthors.Name = "listAuthors";
            tableGroup6.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup6.Name = "DetailGroup";
            this.listAuthors.RowGroups.Add(tableGroup6);
            this.listAuthors.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.000100612640381D), Telerik.Reporting.Drawing.Unit.Cm(0.5817910432815552D));
            this.listAuthors.Style.BorderColor.Bottom = System.Drawing.Color.Gray;
            this.listAuthors.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.listAuthors.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.listAuthors.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            // 
            // panelInListAuthors
            // 
            this.panelInListAuthors.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxAuthor});
            this.panelInListAuthors.Name = "panelInListAuthors";
            this.panelInListAuthors.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.000100612640381D), Telerik.Reporting.Drawing.Unit.Cm(0.5817910432815552D));
            this.panelInListAuthors.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.panelInListAuthors.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            // 
            // textBoxAuthor
            // 
            formattingRule3.Filters.Add(new Telerik.Reporting.Filter("(RowNumber()+1)%2", Telerik.Reporting.FilterOperator.Equal, "= 0"));
            formattingRule3.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            formattingRule3.Style.BorderColor.Left = System.Drawing.Color.Gray;
            formattingRule3.Style.BorderColor.Right = System.Drawing.Color.Gray;
            formattingRule3.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            formattingRule3.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            formattingRule3.Style.BorderWidth.Right = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.textBoxAuthor.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule3});
            this.textBoxAuthor.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0001001263881335035D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBoxAuthor.Name = "textBoxAuthor";
            this.textBoxAuthor.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.999599456787109D), Telerik.Reporting.Drawing.Unit.Cm(0.5814906358718872D));
            this.textBoxAuthor.Style.BorderColor.Left = System.Drawing.Color.Gray;
            this.textBoxAuthor.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.textBoxAuthor.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxAuthor.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxAuthor.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxAuthor.Value = "=Fields.Author";
            // 
            // listValidity
            // 
            this.listValidity.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.LicenseItemsDataSources"));
            tableGroup7.Name = "ColumnGroup";
            this.listValidity.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(2.499800205230713D)));
            this.listValidity.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.5817910432815552D)));
            this.listValidity.Body.SetCellContent(0, 0, this.panelInListValidity);
            this.listValidity.ColumnGroups.Add(tableGroup7);
            this.listValidity.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelInListValidity});
            this.listValidity.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(10.500600814819336D), Telerik.Reporting.Drawing.Unit.Cm(0.00020024616969749331D));
            this.listValidity.Name = "listValidity";
            tableGroup8.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup8.Name = "DetailGroup";
            this.listValidity.RowGroups.Add(tableGroup8);
            this.listValidity.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.499800205230713D), Telerik.Reporting.Drawing.Unit.Cm(0.5817910432815552D));
            this.listValidity.Style.BorderColor.Bottom = System.Drawing.Color.Gray;
            this.listValidity.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.listValidity.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.listValidity.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dotted;
            // 
            // panelInListValidity
            // 
            this.panelInListValidity.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxValidity});
            this.panelInListValidity.Name = "panelInListValidity";
            this.panelInListValidity.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.499800205230713D), Telerik.Reporting.Drawing.Unit.Cm(0.5817910432815552D));
            // 
            // textBoxValidity
            // 
            formattingRule4.Filters.Add(new Telerik.Reporting.Filter("(RowNumber()+1)%2", Telerik.Reporting.FilterOperator.Equal, "= 0"));
            formattingRule4.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            formattingRule4.Style.BorderColor.Left = System.Drawing.Color.Gray;
            formattingRule4.Style.BorderColor.Right = System.Drawing.Color.Gray;
            formattingRule4.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            formattingRule4.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxValidity.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule4});
            this.textBoxValidity.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBoxValidity.Name = "textBoxValidity";
            this.textBoxValidity.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.499699831008911D), Telerik.Reporting.Drawing.Unit.Cm(0.5814906358718872D));
            this.textBoxValidity.Style.BorderColor.Left = System.Drawing.Color.Gray;
            this.textBoxValidity.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.textBoxValidity.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxValidity.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxValidity.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxValidity.Value = "=Fields.Validity";
            // 
            // reportHeaderSection
            // 
            this.reportHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.4200998544692993D);
            this.reportHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pictureBoxReportIcon,
            this.textBoxReportHeader});
            this.reportHeaderSection.Name = "reportHeaderSection";
            this.reportHeaderSection.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            // 
            // pictureBoxReportIcon
            // 
            this.pictureBoxReportIcon.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(16.599803924560547D), Telerik.Reporting.Drawing.Unit.Cm(0.29999998211860657D));
            this.pictureBoxReportIcon.MimeType = "image/png";
            this.pictureBoxReportIcon.Name = "pictureBoxReportIcon";
            this.pictureBoxReportIcon.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.1297980546951294D), Telerik.Reporting.Drawing.Unit.Cm(0.9199999570846558D));
            this.pictureBoxReportIcon.Style.BackgroundImage.MimeType = "";
            this.pictureBoxReportIcon.Style.BackgroundImage.Repeat = Telerik.Reporting.Drawing.BackgroundRepeat.NoRepeat;
            this.pictureBoxReportIcon.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Cm(0D);
            this.pictureBoxReportIcon.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Cm(0D);
            this.pictureBoxReportIcon.Value = ((object)(resources.GetObject("pictureBoxReportIcon.Value")));
            // 
            // textBoxReportHeader
            // 
            this.textBoxReportHeader.BookmarkId = "=Factory.NewGuid()";
            this.textBoxReportHeader.DocumentMapText = "= Parameters.Header.Value";
            this.textBoxReportHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxReportHeader.Name = "textBoxReportHeader";
            this.textBoxReportHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(16.299999237060547D), Telerik.Reporting.Drawing.Unit.Cm(1.4198999404907227D));
            this.textBoxReportHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxReportHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Dotted;
            this.textBoxReportHeader.Style.Font.Bold = true;
            this.textBoxReportHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxReportHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxReportHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxReportHeader.StyleName = "SelsatiaTextBoxHeadline2";
            this.textBoxReportHeader.Value = "= Parameters.Header.Value";
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataSource = typeof(LicenseItemReportDataSource);
            this.objectDataSource1.Name = "objectDataSource1";
            // 
            // group
            // 
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Groupings.Add(new Telerik.Reporting.Grouping(null));
            group1.Name = "group";
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1});
            // 
            // LicenseReport
            // 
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
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(17.729799270629883D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion
    }
}
