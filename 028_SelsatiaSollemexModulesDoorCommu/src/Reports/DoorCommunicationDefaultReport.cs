/*
 * Defines a Telerik report that prints one two-column row per data item. The left list, bound to
 * Fields.Left, shows each entry's Value. The right list, bound to Fields.Right, shows either Value
 * alone or Value beside Value2, depending on whether Value2 is null. A group on the constant "=
 * True" gives a single header, repeated on every page. Detail rows where RowNumber() is odd get a
 * gray background.
 */
namespace Selsatia.Sollemex.Modules.DoorCommunication.Reports
{
    /// <summary>
    /// Summary description for DoorCommunicationDefaultReport.
    /// </summary>
    public class DoorCommunicationDefaultReport : Telerik.Reporting.Report
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Telerik.Reporting.DetailSection detail;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection;
        private Telerik.Reporting.GroupFooterSection groupFooterSection;
        /// <summary>
        /// Shows the LeftHeader parameter at 6 cm wide, matching panelLeft so the header lines up
        /// with the columns below.
        /// </summary>
        private Telerik.Reporting.TextBox textBoxLeftHeader;
        private Telerik.Reporting.TextBox textBoxRightHeader;
        private Telerik.Reporting.Panel panelLeft;
        private Telerik.Reporting.List listLeft;
        private Telerik.Reporting.Panel panelLeftValue;
        private Telerik.Reporting.TextBox textBox5;
        private Telerik.Reporting.Panel panelRight;
        private Telerik.Reporting.List listRight;
        private Telerik.Reporting.Panel panelRightValue;
        /// <summary>
        /// Hidden when Value2 is non-null; StopIfTrue then skips the IsGroup indent rule.
        /// </summary>
        private Telerik.Reporting.TextBox textBoxObjectName;
        /// <summary>
        /// Shares position (0,0) with textBoxObjectName and is hidden when Value2 is null, so only
        /// one of the two shows.
        /// </summary>
        private Telerik.Reporting.Panel panelObjectValue;
        /// <summary>
        /// Appends ":" only when Value is non-null, e.g. "Speed" becomes "Speed:".
        /// </summary>
        private Telerik.Reporting.TextBox textBoxPropertyName;
        private Telerik.Reporting.TextBox textBoxPropertyValue;
        public DoorCommunicationDefaultReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for telerik Reporting designer support 
        /// - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule1 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Filter filter1 = new Telerik.Reporting.Filter();
            Telerik.Reporting.TableGroup tableGroup1 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup2 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup5 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup6 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.Drawing.FormattingRule formattingRule2 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Filter filter2 = new Telerik.Reporting.Filter();
            Telerik.Reporting.Drawing.FormattingRule formattingRule3 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Filter filter3 = new Telerik.Reporting.Filter();
            Telerik.Reporting.Drawing.FormattingRule formattingRule4 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Filter filter4 = new Telerik.Reporting.Filter();
            Telerik.Reporting.Drawing.FormattingRule formattingRule5 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Filter filter5 = new Telerik.Reporting.Filter();
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.Grouping grouping1 = new Telerik.Reporting.Grouping();
            Telerik.Reporting.ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter2 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.Grouping grouping2 = new Telerik.Reporting.Grouping();
            Telerik.Reporting.Grouping grouping3 = new Telerik.Reporting.Grouping();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.textBoxLeftHeader = new Telerik.Reporting.TextBox();
            this.textBoxRightHeader = new Telerik.Reporting.TextBox();
            this.detail = new Telerik.Reporting.DetailSection();
            this.panelLeft = new Telerik.Reporting.Panel();
            this.listLeft = new Telerik.Reporting.List();
            this.panelLeftValue = new Telerik.Reporting.Panel();
            this.textBox5 = new Telerik.Reporting.TextBox();
            this.panelRight = new Telerik.Reporting.Panel();
            this.listRight = new Telerik.Reporting.List();
            this.panelRightValue = new Telerik.Reporting.Panel();
            this.textBoxObjectName = new Telerik.Reporting.TextBox();
            this.panelObjectValue = new Telerik.Reporting.Panel();
            this.textBoxPropertyName = new Telerik.Reporting.TextBox();
            this.textBoxPropertyValue = new Telerik.Reporting.TextBox();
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
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxLeftHeader,
            this.textBoxRightHeader});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.PrintOnEveryPage = true;
            // 
            // textBoxLeftHeader
            // 
            this.textBoxLeftHeader.Docking = Telerik.Reporting.DockingStyle.Left;
            this.textBoxLeftHeader.DocumentMapText = "";
            this.textBoxLeftHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxLeftHeader.Name = "textBoxLeftHeader";
            this.textBoxLeftHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0.49989980459213257D));
            this.textBoxLeftHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxLeftHeader.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxLeftHeader.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dashed;
            this.textBoxLeftHeader.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dashed;
            this.textBoxLeftHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxLeftHeader.Style.Font.Bold = false;
            this.textBoxLeftHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxLeftHeader.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxLeftHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxLeftHeader.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxLeftHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxLeftHeader.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxLeftHeader.Value = "= Parameters.LeftHeader.Value";
            // 
            // textBoxRightHeader
            // 
            this.textBoxRightHeader.Docking = Telerik.Reporting.DockingStyle.Left;
            this.textBoxRightHeader.DocumentMapText = "";
            this.textBoxRightHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxRightHeader.Name = "textBoxRightHeader";
            this.textBoxRightHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.709080696105957D), Telerik.Reporting.Drawing.Unit.Cm(0.49989980459213257D));
            this.textBoxRightHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxRightHeader.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxRightHeader.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Dashed;
            this.textBoxRightHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxRightHeader.Style.Font.Bold = false;
            this.textBoxRightHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxRightHeader.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxRightHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxRightHeader.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxRightHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxRightHeader.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxRightHeader.Value = "= Parameters.RightHeader.Value";
            // 
            // detail
            // 
            filter1.Expression = "=(RowNumber()+1)%2";
            filter1.Operator = Telerik.Reporting.FilterOperator.Equal;
            filter1.Value = "= 0";
            formattingRule1.Filters.Add(filter1);
            formattingRule1.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.detail.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule1});
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(0.35010066628456116D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelLeft,
            this.panelRight});
            this.detail.Name = "detail";
            // 
            // panelLeft
            // 
            this.panelLeft.Docking = Telerik.Reporting.DockingStyle.Left;
            this.panelLeft.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.listLeft});
            this.panelLeft.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0.35010066628456116D));
            this.panelLeft.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.panelLeft.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Dashed;
            // 
            // listLeft
            // 
            this.listLeft.Bindings.AddRange(new Telerik.Reporting.Binding[] {
            new Telerik.Reporting.Binding("DataSource", "=Fields.Left")});
            tableGroup1.Name = "ColumnGroup";
            // 
            // listLeft.Body
            // 
            this.listLeft.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(5.999899864196777D)));
            this.listLeft.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.3499000668525696D)));
            this.listLeft.Body.SetCellContent(0, 0, this.panelLeftValue);
            this.listLeft.ColumnGroups.Add(tableGroup1);
            this.listLeft.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelLeftValue});
            this.listLeft.KeepTogether = false;
            this.listLeft.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0002005153219215572D), Telerik.Reporting.Drawing.Unit.Cm(0.0002005153219215572D));
            this.listLeft.Name = "listLeft";
            grouping1.Expression = null;
            tableGroup2.Groupings.Add(grouping1);
            tableGroup2.Name = "DetailGroup";
            this.listLeft.RowGroups.Add(tableGroup2);
            this.listLeft.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.999899864196777D), Telerik.Reporting.Drawing.Unit.Cm(0.3499000668525696D));
            this.listLeft.Style.BorderColor.Right = System.Drawing.Color.Gray;
            this.listLeft.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Solid;
            // 
            // panelLeftValue
            // 
            this.panelLeftValue.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBox5});
            this.panelLeftValue.Name = "panelLeftValue";
            this.panelLeftValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.999899864196777D), Telerik.Reporting.Drawing.Unit.Cm(0.3499000668525696D));
            // 
            // textBox5
            // 
            this.textBox5.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(9.992122068069875E-05D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.textBox5.Name = "textBox5";
            this.textBox5.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.99970006942749D), Telerik.Reporting.Drawing.Unit.Cm(0.349498987197876D));
            this.textBox5.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBox5.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBox5.Style.Font.Bold = false;
            this.textBox5.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBox5.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBox5.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBox5.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBox5.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBox5.Value = "=Fields.Value";
            // 
            // panelRight
            // 
            this.panelRight.Docking = Telerik.Reporting.DockingStyle.Left;
            this.panelRight.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.listRight});
            this.panelRight.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.710000038146973D), Telerik.Reporting.Drawing.Unit.Cm(0.35010066628456116D));
            this.panelRight.Style.BorderColor.Left = System.Drawing.Color.Gray;
            this.panelRight.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Dashed;
            // 
            // listRight
            // 
            this.listRight.Bindings.AddRange(new Telerik.Reporting.Binding[] {
            new Telerik.Reporting.Binding("DataSource", "=Fields.Right")});
            tableGroup5.Name = "ColumnGroup";
            // 
            // listRight.Body
            // 
            this.listRight.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(11.708579063415527D)));
            this.listRight.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.3499000668525696D)));
            this.listRight.Body.SetCellContent(0, 0, this.panelRightValue);
            this.listRight.ColumnGroups.Add(tableGroup5);
            this.listRight.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panelRightValue});
            this.listRight.KeepTogether = false;
            this.listRight.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0015201483620330691D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.listRight.Name = "listRight";
            grouping2.Expression = null;
            tableGroup6.Groupings.Add(grouping2);
            tableGroup6.Name = "DetailGroup";
            this.listRight.RowGroups.Add(tableGroup6);
            this.listRight.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.708579063415527D), Telerik.Reporting.Drawing.Unit.Cm(0.3499000668525696D));
            this.listRight.Style.BorderColor.Left = System.Drawing.Color.Gray;
            this.listRight.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            // 
            // panelRightValue
            // 
            this.panelRightValue.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxObjectName,
            this.panelObjectValue});
            this.panelRightValue.Name = "panelRightValue";
            this.panelRightValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.708579063415527D), Telerik.Reporting.Drawing.Unit.Cm(0.3499000668525696D));
            this.panelRightValue.Style.BorderColor.Left = System.Drawing.Color.Gray;
            this.panelRightValue.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            // 
            // textBoxObjectName
            // 
            filter2.Expression = "=ReportItem.DataObject.RawData.IsNull(Fields.Value2)";
            filter2.Operator = Telerik.Reporting.FilterOperator.Equal;
            filter2.Value = "= False";
            formattingRule3.Filters.Add(filter2);
            formattingRule3.StopIfTrue = true;
            formattingRule3.Style.Visible = false;
            filter3.Expression = "=Fields.IsGroup";
            filter3.Operator = Telerik.Reporting.FilterOperator.Equal;
            filter3.Value = "= True";
            formattingRule4.Filters.Add(filter3);
            formattingRule4.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxObjectName.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule3,
            formattingRule4});
            this.textBoxObjectName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxObjectName.Name = "textBoxObjectName";
            this.textBoxObjectName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.68878173828125D), Telerik.Reporting.Drawing.Unit.Cm(0.3496992290019989D));
            this.textBoxObjectName.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxObjectName.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxObjectName.Style.Font.Bold = false;
            this.textBoxObjectName.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxObjectName.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxObjectName.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxObjectName.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxObjectName.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxObjectName.Value = "=Fields.Value";
            // 
            // panelObjectValue
            // 
            filter4.Expression = "=ReportItem.DataObject.RawData.IsNull(Fields.Value2)";
            filter4.Operator = Telerik.Reporting.FilterOperator.Equal;
            filter4.Value = "= True";
            formattingRule5.Filters.Add(filter4);
            formattingRule5.Style.Visible = false;
            this.panelObjectValue.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule5});
            this.panelObjectValue.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxPropertyName,
            this.textBoxPropertyValue});
            this.panelObjectValue.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.panelObjectValue.Name = "panelObjectValue";
            this.panelObjectValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(11.688480377197266D), Telerik.Reporting.Drawing.Unit.Cm(0.3496992588043213D));
            // 
            // textBoxPropertyName
            // 
            filter5.Expression = "=Fields.IsGroup";
            filter5.Operator = Telerik.Reporting.FilterOperator.Equal;
            filter5.Value = "= True";
            formattingRule2.Filters.Add(filter5);
            formattingRule2.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxPropertyName.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule2});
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
            this.textBoxPropertyName.Value = "=IIf(ReportItem.DataObject.RawData.IsNull(Fields.Value),Fields.Value,Fields.Value" +
    " + \":\")";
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
            // group1
            // 
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            grouping3.Expression = "= True";
            group1.Groupings.Add(grouping3);
            group1.Name = "group";
            // 
            // DoorCommunicationDefaultReport
            // 
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.detail});
            this.Name = "DoorCommunicationDefaultReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(24D), Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Mm(7D), Telerik.Reporting.Drawing.Unit.Mm(14.75D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            reportParameter1.AllowNull = true;
            reportParameter1.AutoRefresh = true;
            reportParameter1.Name = "LeftHeader";
            reportParameter1.Value = "LeftHeader";
            reportParameter2.AllowNull = true;
            reportParameter2.AutoRefresh = true;
            reportParameter2.Name = "RightHeader";
            reportParameter2.Value = "RightHeader";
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
        #endregion
    }
}
