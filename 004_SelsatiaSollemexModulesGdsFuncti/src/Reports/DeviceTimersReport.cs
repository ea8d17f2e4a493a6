/*
 * Defines a report that groups rows by device name and then by entity name, and lays out each
 * row's Settings collection in two columns. The left column shows a single value. The right column
 * shows either the value alone or a name-colon-value pair, depending on whether Value2 is null.
 * The required Header parameter supplies the title and the document-map entry. Rows flagged IsGrey
 * get a light grey background.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    using System.Collections.Generic;
    using Telerik.Reporting;
    using wdf=Telerik.Reporting.Drawing;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Printing;

    /// <summary>
    /// Summary description for DeviceTimersReport.
    /// </summary>
    public class DeviceTimersReport : Telerik.Reporting.Report
    {
        /// <summary>
        /// InitializeComponent builds every section, group, style rule and the Header parameter, so
        /// without this call the report has no layout.
        /// </summary>
        public DeviceTimersReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            this.InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for telerik Reporting designer support - do not modify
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
            Telerik.Reporting.Drawing.FormattingRule formattingRule3 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule4 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule5 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.TableGroup tableGroup5 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup6 = new Telerik.Reporting.TableGroup();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceTimersReport));
            Telerik.Reporting.Group group = new Telerik.Reporting.Group();
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderSectionDevices = new Telerik.Reporting.GroupHeaderSection();
            this.textBoxDeviceName = new Telerik.Reporting.TextBox();
            this.groupFooterSection1 = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.textBoxTimerChannelLogicalName = new Telerik.Reporting.TextBox();
            this.textBoxTimerChannelEntityName = new Telerik.Reporting.TextBox();
            this.textBoxTimerSettingsDescriptionHeader = new Telerik.Reporting.TextBox();
            this.textBoxTimerSettingsPropertiesHeader = new Telerik.Reporting.TextBox();
            this.detail = new Telerik.Reporting.DetailSection();
            this.list4 = new Telerik.Reporting.List();
            this.panel5 = new Telerik.Reporting.Panel();
            this.list3 = new Telerik.Reporting.List();
            this.panel4 = new Telerik.Reporting.Panel();
            this.textBoxValueOnly = new Telerik.Reporting.TextBox();
            this.panel6 = new Telerik.Reporting.Panel();
            this.textBoxPropertyName = new Telerik.Reporting.TextBox();
            this.textBoxPropertyValue = new Telerik.Reporting.TextBox();
            this.list2 = new Telerik.Reporting.List();
            this.panel3 = new Telerik.Reporting.Panel();
            this.textBoxTimerSettingDescription = new Telerik.Reporting.TextBox();
            this.reportHeaderSectionTimers = new Telerik.Reporting.ReportHeaderSection();
            this.textBoxReportHeader = new Telerik.Reporting.TextBox();
            this.pictureBoxTimerIcon = new Telerik.Reporting.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Point(3.75D);
            this.groupFooterSection.KeepTogether = false;
            this.groupFooterSection.Name = "groupFooterSection";
            this.groupFooterSection.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.groupFooterSection.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.groupFooterSection.Style.Visible = true;
            // 
            // groupHeaderSectionDevices
            // 
            this.groupHeaderSectionDevices.Height = Telerik.Reporting.Drawing.Unit.Cm(0.8000999093055725D);
            this.groupHeaderSectionDevices.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxDeviceName});
            this.groupHeaderSectionDevices.KeepTogether = true;
            this.groupHeaderSectionDevices.Name = "groupHeaderSectionDevices";
            this.groupHeaderSectionDevices.PrintOnEveryPage = true;
            this.groupHeaderSectionDevices.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            // 
            // textBoxDeviceName
            // 
            this.textBoxDeviceName.BookmarkId = "";
            this.textBoxDeviceName.DocumentMapText = "";
            this.textBoxDeviceName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0006071980460546911D), Telerik.Reporting.Drawing.Unit.Cm(0.00020024616969749331D));
            this.textBoxDeviceName.Name = "textBoxDeviceName";
            this.textBoxDeviceName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.729999542236328D), Telerik.Reporting.Drawing.Unit.Cm(0.800000011920929D));
            this.textBoxDeviceName.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxDeviceName.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.textBoxDeviceName.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxDeviceName.Style.Font.Bold = true;
            this.textBoxDeviceName.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxDeviceName.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.textBoxDeviceName.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(6D);
            this.textBoxDeviceName.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxDeviceName.Value = "=Fields.DeviceName";
            // 
            // groupFooterSection1
            // 
            this.groupFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(0.13229164481163025D);
            this.groupFooterSection1.Name = "groupFooterSection1";
            this.groupFooterSection1.Style.Visible = false;
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.4007017612457275D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxTimerChannelLogicalName,
            this.textBoxTimerChannelEntityName,
            this.textBoxTimerSettingsDescriptionHeader,
            this.textBoxTimerSettingsPropertiesHeader});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.PrintOnEveryPage = true;
            // 
            // textBoxTimerChannelLogicalName
            // 
            this.textBoxTimerChannelLogicalName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.5005013346672058D));
            this.textBoxTimerChannelLogicalName.Name = "textBoxTimerChannelLogicalName";
            this.textBoxTimerChannelLogicalName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.7307071685791D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxTimerChannelLogicalName.Style.BackgroundColor = System.Drawing.Color.White;
            this.textBoxTimerChannelLogicalName.Style.Color = System.Drawing.Color.Gray;
            this.textBoxTimerChannelLogicalName.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxTimerChannelLogicalName.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxTimerChannelLogicalName.Value = "=Resources.TimersReportLogicalName() + \" \" +  Fields.LogicalName";
            // 
            // textBoxTimerChannelEntityName
            // 
            this.textBoxTimerChannelEntityName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.001690249890089035D), Telerik.Reporting.Drawing.Unit.Cm(0.0003009075589943677D));
            this.textBoxTimerChannelEntityName.Name = "textBoxTimerChannelEntityName";
            this.textBoxTimerChannelEntityName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.7307071685791D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxTimerChannelEntityName.Style.BackgroundColor = System.Drawing.Color.White;
            this.textBoxTimerChannelEntityName.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxTimerChannelEntityName.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxTimerChannelEntityName.Style.Font.Bold = true;
            this.textBoxTimerChannelEntityName.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxTimerChannelEntityName.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.textBoxTimerChannelEntityName.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.textBoxTimerChannelEntityName.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxTimerChannelEntityName.Value = "=Fields.EntityName";
            // 
            // textBoxTimerSettingsDescriptionHeader
            // 
            this.textBoxTimerSettingsDescriptionHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(1.000701665878296D));
            this.textBoxTimerSettingsDescriptionHeader.Name = "textBoxTimerSettingsDescriptionHeader";
            this.textBoxTimerSettingsDescriptionHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3D), Telerik.Reporting.Drawing.Unit.Cm(0.4000000059604645D));
            this.textBoxTimerSettingsDescriptionHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxTimerSettingsDescriptionHeader.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Double;
            this.textBoxTimerSettingsDescriptionHeader.Style.BorderStyle.Right = Telerik.Reporting.Drawing.BorderType.Double;
            this.textBoxTimerSettingsDescriptionHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxTimerSettingsDescriptionHeader.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxTimerSettingsDescriptionHeader.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxTimerSettingsDescriptionHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxTimerSettingsDescriptionHeader.Value = "=Resources.TimersReportHeaderSwitchingTime()";
            // 
            // textBoxTimerSettingsPropertiesHeader
            // 
            this.textBoxTimerSettingsPropertiesHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(3.0002007484436035D), Telerik.Reporting.Drawing.Unit.Cm(1.0010020732879639D));
            this.textBoxTimerSettingsPropertiesHeader.Name = "textBoxTimerSettingsPropertiesHeader";
            this.textBoxTimerSettingsPropertiesHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(14.732196807861328D), Telerik.Reporting.Drawing.Unit.Cm(0.3996994197368622D));
            this.textBoxTimerSettingsPropertiesHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxTimerSettingsPropertiesHeader.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Double;
            this.textBoxTimerSettingsPropertiesHeader.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Double;
            this.textBoxTimerSettingsPropertiesHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxTimerSettingsPropertiesHeader.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxTimerSettingsPropertiesHeader.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxTimerSettingsPropertiesHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxTimerSettingsPropertiesHeader.Value = "=Resources.TimersReportHeaderProperties()";
            // 
            // detail
            // 
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(0.3501998782157898D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.list4});
            this.detail.KeepTogether = false;
            this.detail.Name = "detail";
            this.detail.PageBreak = Telerik.Reporting.PageBreak.None;
            this.detail.Style.BackgroundColor = System.Drawing.Color.Empty;
            this.detail.Style.BorderColor.Bottom = System.Drawing.Color.Gray;
            this.detail.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Double;
            // 
            // list4
            // 
            this.list4.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.Settings"));
            this.list4.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(17.73030662536621D)));
            this.list4.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.3500000238418579D)));
            this.list4.Body.SetCellContent(0, 0, this.panel5);
            tableGroup1.Name = "ColumnGroup";
            this.list4.ColumnGroups.Add(tableGroup1);
            this.list4.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panel5});
            this.list4.KeepTogether = false;
            this.list4.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.0001997078798012808D));
            this.list4.Name = "list4";
            tableGroup2.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup2.Name = "DetailGroup";
            this.list4.RowGroups.Add(tableGroup2);
            this.list4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.73030662536621D), Telerik.Reporting.Drawing.Unit.Cm(0.3500000238418579D));
            // 
            // panel5
            // 
            formattingRule1.Filters.Add(new Telerik.Reporting.Filter("= Fields.IsGrey", Telerik.Reporting.FilterOperator.Equal, "= True"));
            formattingRule1.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.panel5.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule1});
            this.panel5.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.list2,
            this.list3});
            this.panel5.KeepTogether = true;
            this.panel5.Name = "panel5";
            this.panel5.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.73030662536621D), Telerik.Reporting.Drawing.Unit.Cm(0.3503003716468811D));
            // 
            // list3
            // 
            this.list3.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.Right"));
            this.list3.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(14.729999542236328D)));
            this.list3.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D)));
            this.list3.Body.SetCellContent(0, 0, this.panel4);
            tableGroup3.Name = "ColumnGroup";
            this.list3.ColumnGroups.Add(tableGroup3);
            this.list3.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panel4});
            this.list3.KeepTogether = true;
            this.list3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(3.0002005100250244D), Telerik.Reporting.Drawing.Unit.Cm(0.00040049233939498663D));
            this.list3.Name = "list3";
            tableGroup4.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup4.Name = "DetailGroup";
            this.list3.RowGroups.Add(tableGroup4);
            this.list3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(14.729999542236328D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            // 
            // panel4
            // 
            this.panel4.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxValueOnly,
            this.panel6});
            this.panel4.Name = "panel4";
            this.panel4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(14.729999542236328D), Telerik.Reporting.Drawing.Unit.Cm(0.3501001000404358D));
            // 
            // textBoxValueOnly
            // 
            this.textBoxValueOnly.Anchoring = Telerik.Reporting.AnchoringStyles.All;
            formattingRule2.Filters.Add(new Telerik.Reporting.Filter("=ReportItem.DataObject.RawData.IsNull(Fields.Value2)", Telerik.Reporting.FilterOperator.Equal, "= False"));
            formattingRule2.StopIfTrue = true;
            formattingRule2.Style.Visible = false;
            formattingRule3.Filters.Add(new Telerik.Reporting.Filter("=Fields.IsGroup", Telerik.Reporting.FilterOperator.Equal, "= True"));
            formattingRule3.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxValueOnly.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule2,
            formattingRule3});
            this.textBoxValueOnly.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxValueOnly.Name = "textBoxValueOnly";
            this.textBoxValueOnly.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(14.729999542236328D), Telerik.Reporting.Drawing.Unit.Cm(0.3491990566253662D));
            this.textBoxValueOnly.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxValueOnly.Style.BorderColor.Left = System.Drawing.Color.Gray;
            this.textBoxValueOnly.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxValueOnly.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Double;
            this.textBoxValueOnly.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxValueOnly.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValueOnly.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxValueOnly.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxValueOnly.Value = "=Fields.Value";
            // 
            // panel6
            // 
            formattingRule4.Filters.Add(new Telerik.Reporting.Filter("=ReportItem.DataObject.RawData.IsNull(Fields.Value2)", Telerik.Reporting.FilterOperator.Equal, "= True"));
            formattingRule4.Style.Visible = false;
            this.panel6.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule4});
            this.panel6.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxPropertyName,
            this.textBoxPropertyValue});
            this.panel6.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.panel6.Name = "panel6";
            this.panel6.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(14.729999542236328D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            // 
            // textBoxPropertyName
            // 
            formattingRule5.Filters.Add(new Telerik.Reporting.Filter("=Fields.IsGroup", Telerik.Reporting.FilterOperator.Equal, "= True"));
            formattingRule5.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxPropertyName.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule5});
            this.textBoxPropertyName.Docking = Telerik.Reporting.DockingStyle.Left;
            this.textBoxPropertyName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxPropertyName.Name = "textBoxPropertyName";
            this.textBoxPropertyName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.002194404602051D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            this.textBoxPropertyName.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxPropertyName.Style.BorderColor.Left = System.Drawing.Color.Gray;
            this.textBoxPropertyName.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxPropertyName.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Double;
            this.textBoxPropertyName.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxPropertyName.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxPropertyName.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxPropertyName.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxPropertyName.Value = "=Fields.Value + \":\"";
            // 
            // textBoxPropertyValue
            // 
            this.textBoxPropertyValue.Docking = Telerik.Reporting.DockingStyle.Left;
            this.textBoxPropertyValue.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(4.002194404602051D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxPropertyValue.Name = "textBoxPropertyValue";
            this.textBoxPropertyValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(10.727706909179688D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            this.textBoxPropertyValue.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxPropertyValue.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxPropertyValue.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxPropertyValue.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxPropertyValue.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxPropertyValue.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxPropertyValue.Value = "=Fields.Value2";
            // 
            // list2
            // 
            this.list2.Bindings.Add(new Telerik.Reporting.Binding("DataSource", "=Fields.Left"));
            this.list2.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(3D)));
            this.list2.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D)));
            this.list2.Body.SetCellContent(0, 0, this.panel3);
            tableGroup5.Name = "ColumnGroup";
            this.list2.ColumnGroups.Add(tableGroup5);
            this.list2.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.panel3});
            this.list2.KeepTogether = true;
            this.list2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.0006071980460546911D), Telerik.Reporting.Drawing.Unit.Cm(0.00030036925454623997D));
            this.list2.Name = "list2";
            tableGroup6.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup6.Name = "DetailGroup";
            this.list2.RowGroups.Add(tableGroup6);
            this.list2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            // 
            // panel3
            // 
            this.panel3.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxTimerSettingDescription});
            this.panel3.Name = "panel3";
            this.panel3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            // 
            // textBoxTimerSettingDescription
            // 
            this.textBoxTimerSettingDescription.Anchoring = Telerik.Reporting.AnchoringStyles.All;
            this.textBoxTimerSettingDescription.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxTimerSettingDescription.Name = "textBoxTimerSettingDescription";
            this.textBoxTimerSettingDescription.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.9993932247161865D), Telerik.Reporting.Drawing.Unit.Cm(0.3499999940395355D));
            this.textBoxTimerSettingDescription.Style.BorderColor.Default = System.Drawing.Color.LightGray;
            this.textBoxTimerSettingDescription.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.textBoxTimerSettingDescription.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(7D);
            this.textBoxTimerSettingDescription.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxTimerSettingDescription.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxTimerSettingDescription.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxTimerSettingDescription.Value = "=Fields.Value";
            // 
            // reportHeaderSectionTimers
            // 
            this.reportHeaderSectionTimers.Height = Telerik.Reporting.Drawing.Unit.Cm(1.419899821281433D);
            this.reportHeaderSectionTimers.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxReportHeader,
            this.pictureBoxTimerIcon});
            this.reportHeaderSectionTimers.Name = "reportHeaderSectionTimers";
            this.reportHeaderSectionTimers.PageBreak = Telerik.Reporting.PageBreak.None;
            this.reportHeaderSectionTimers.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.reportHeaderSectionTimers.Style.BorderColor.Top = System.Drawing.Color.Gray;
            this.reportHeaderSectionTimers.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.reportHeaderSectionTimers.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            // 
            // textBoxReportHeader
            // 
            this.textBoxReportHeader.BookmarkId = "=Factory.NewGuid()";
            this.textBoxReportHeader.DocumentMapText = "= Parameters.Header.Value";
            this.textBoxReportHeader.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.textBoxReportHeader.Name = "textBoxReportHeader";
            this.textBoxReportHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(16.20009994506836D), Telerik.Reporting.Drawing.Unit.Cm(1.419799566268921D));
            this.textBoxReportHeader.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.textBoxReportHeader.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.textBoxReportHeader.Style.Font.Bold = true;
            this.textBoxReportHeader.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBoxReportHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.textBoxReportHeader.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxReportHeader.StyleName = "SelsatiaTextBoxHeadline2";
            this.textBoxReportHeader.Value = "= Parameters.Header.Value";
            // 
            // pictureBoxTimerIcon
            // 
            this.pictureBoxTimerIcon.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(16.20070457458496D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.pictureBoxTimerIcon.Name = "pictureBoxTimerIcon";
            this.pictureBoxTimerIcon.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.5298993587493896D), Telerik.Reporting.Drawing.Unit.Cm(1.419899821281433D));
            this.pictureBoxTimerIcon.Style.BackgroundImage.ImageData = ((System.Drawing.Image)(resources.GetObject("pictureBoxTimerIcon.Style.BackgroundImage.ImageData")));
            this.pictureBoxTimerIcon.Style.BackgroundImage.MimeType = "image/png";
            this.pictureBoxTimerIcon.Style.BackgroundImage.Repeat = Telerik.Reporting.Drawing.BackgroundRepeat.NoRepeat;
            // 
            // DeviceTimersReport
            // 
            group.GroupFooter = this.groupFooterSection;
            group.GroupHeader = this.groupHeaderSectionDevices;
            group.Groupings.Add(new Telerik.Reporting.Grouping("=Fields.DeviceName"));
            group.GroupKeepTogether = Telerik.Reporting.GroupKeepTogether.FirstDetail;
            group.Name = "group";
            group1.GroupFooter = this.groupFooterSection1;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Groupings.Add(new Telerik.Reporting.Grouping("=Fields.EntityName"));
            group1.GroupKeepTogether = Telerik.Reporting.GroupKeepTogether.FirstDetail;
            group1.Name = "group2";
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group,
            group1});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSectionDevices,
            this.groupFooterSection,
            this.groupHeaderSection,
            this.groupFooterSection1,
            this.detail,
            this.reportHeaderSectionTimers});
            this.Name = "DeviceTimersReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Mm(7D), Telerik.Reporting.Drawing.Unit.Mm(14.75D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            reportParameter1.AllowBlank = false;
            reportParameter1.Name = "Header";
            this.ReportParameters.Add(reportParameter1);
            this.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Pixel(7D);
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            styleRule1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1});
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(17.732397079467773D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        private Telerik.Reporting.DetailSection detail;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSectionTimers;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSectionDevices;
        private Telerik.Reporting.GroupFooterSection groupFooterSection;
        private Telerik.Reporting.TextBox textBoxReportHeader;
        private Telerik.Reporting.TextBox textBoxDeviceName;
        private Telerik.Reporting.PictureBox pictureBoxTimerIcon;
        /// <summary>
        /// This text box is hidden when Value2 is not null, and panel6 is hidden when it is null,
        /// so only one of the two shows in each right-hand item.
        /// </summary>
        private Telerik.Reporting.TextBox textBoxValueOnly;
        private Telerik.Reporting.List list2;
        private Telerik.Reporting.Panel panel3;
        private Telerik.Reporting.TextBox textBoxTimerSettingDescription;
        private Telerik.Reporting.List list3;
        private Telerik.Reporting.Panel panel4;
        private Telerik.Reporting.TextBox textBoxPropertyName;
        private Telerik.Reporting.TextBox textBoxPropertyValue;
        private Telerik.Reporting.TextBox textBoxTimerChannelEntityName;
        private Telerik.Reporting.TextBox textBoxTimerChannelLogicalName;
        private Telerik.Reporting.TextBox textBoxTimerSettingsDescriptionHeader;
        private Telerik.Reporting.TextBox textBoxTimerSettingsPropertiesHeader;
        private Telerik.Reporting.List list4;
        private Telerik.Reporting.Panel panel5;
        private Telerik.Reporting.Panel panel6;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection;
        private Telerik.Reporting.GroupFooterSection groupFooterSection1;
    }
}
