/*
 * Lays out a Telerik report whose detail section holds a headline, a logo, column headers and a
 * table, all bound to the TimerInformation member of TimersReportDataSource. Each record fills two
 * table rows: the name and data point columns span both rows, while the start, recurrence and end
 * columns split into a top cell and a bottom cell.
 */
using System.Drawing;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using Telerik.Reporting.Drawing.Shapes;
using Filter = Telerik.Reporting.Filter;

namespace Sollemex.GdsChannels.Timer.Reports
{
	public class TimersReport : Report
	{
		public TimersReport()
		{
			//
			// Required for telerik Reporting designer support
			//
			this.InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for telerik Reporting designer support
		/// </summary>
		private void InitializeComponent()
		{
            Telerik.Reporting.Drawing.FormattingRule formattingRule1 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule2 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.TableGroup tableGroup1 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup2 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup3 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup4 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup5 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup6 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup7 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup8 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup11 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup9 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.TableGroup tableGroup10 = new Telerik.Reporting.TableGroup();
            Telerik.Reporting.Drawing.FormattingRule formattingRule3 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule4 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule5 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule6 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule7 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule8 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule9 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule10 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule11 = new Telerik.Reporting.Drawing.FormattingRule();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Sollemex.GdsChannels.Timer.Reports.TimersReport));
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            this.textBoxRecurrence = new Telerik.Reporting.TextBox();
            this.detail = new Telerik.Reporting.DetailSection();
            this.textBoxTimerReportHeader = new Telerik.Reporting.TextBox();
            this.textBoxTimerNameHeader = new Telerik.Reporting.TextBox();
            this.textBoxDeviceNameHeader = new Telerik.Reporting.TextBox();
            this.textBoxChannelNameHeader = new Telerik.Reporting.TextBox();
            this.textBoxPointInTimeHeader = new Telerik.Reporting.TextBox();
            this.textBoxRecurrenceHeader = new Telerik.Reporting.TextBox();
            this.textBoxDataPointNameHeader = new Telerik.Reporting.TextBox();
            this.shapeListStart = new Telerik.Reporting.Shape();
            this.tableList = new Telerik.Reporting.Table();
            this.textBoxStartDate = new Telerik.Reporting.TextBox();
            this.textBoxEndDate = new Telerik.Reporting.TextBox();
            this.textBoxStartTime = new Telerik.Reporting.TextBox();
            this.textBoxRecurrenceDetails = new Telerik.Reporting.TextBox();
            this.textBoxEndTime = new Telerik.Reporting.TextBox();
            this.textBoxTimerName = new Telerik.Reporting.TextBox();
            this.textBoxDeviceName = new Telerik.Reporting.TextBox();
            this.textBoxChannelName = new Telerik.Reporting.TextBox();
            this.textBoxDataPointName = new Telerik.Reporting.TextBox();
            this.textBoxDataPointValue = new Telerik.Reporting.TextBox();
            this.timersReportDataSource = new Telerik.Reporting.ObjectDataSource();
            this.shapeListEnd = new Telerik.Reporting.Shape();
            this.textBoxEndTimeHeader = new Telerik.Reporting.TextBox();
            this.textBoxDataPointValueHeader = new Telerik.Reporting.TextBox();
            this.pictureBox2 = new Telerik.Reporting.PictureBox();
            this.shape1 = new Telerik.Reporting.Shape();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // textBoxRecurrence
            // 
            this.textBoxRecurrence.CanGrow = true;
            this.textBoxRecurrence.CanShrink = true;
            formattingRule1.Filters.Add(new Telerik.Reporting.Filter("=(RowNumber(\"tableList\")+1)%2", Telerik.Reporting.FilterOperator.Equal, "1"));
            formattingRule1.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.textBoxRecurrence.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule1});
            this.textBoxRecurrence.Name = "textBoxRecurrence";
            this.textBoxRecurrence.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.9300000667572021D), Telerik.Reporting.Drawing.Unit.Cm(0.40000000596046448D));
            this.textBoxRecurrence.StyleName = "SelsatiaTextBoxTableTop";
            this.textBoxRecurrence.TextWrap = true;
            this.textBoxRecurrence.Value = "=Fields.Recurrence";
            // 
            // detail
            // 
            formattingRule2.Filters.Add(new Telerik.Reporting.Filter("= (RowNumber()+1)%2", Telerik.Reporting.FilterOperator.Equal, "1"));
            formattingRule2.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.detail.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule2});
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(4.0300002098083496D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxTimerReportHeader,
            this.textBoxTimerNameHeader,
            this.textBoxDeviceNameHeader,
            this.textBoxChannelNameHeader,
            this.textBoxPointInTimeHeader,
            this.textBoxRecurrenceHeader,
            this.textBoxDataPointNameHeader,
            this.shapeListStart,
            this.tableList,
            this.shapeListEnd,
            this.textBoxEndTimeHeader,
            this.textBoxDataPointValueHeader,
            this.pictureBox2,
            this.shape1});
            this.detail.Name = "detail";
            // 
            // textBoxTimerReportHeader
            // 
            this.textBoxTimerReportHeader.DocumentMapText = "=Fields.Bookmark";
            this.textBoxTimerReportHeader.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(0.00010012308484874666D));
            this.textBoxTimerReportHeader.Name = "textBoxTimerReportHeader";
            this.textBoxTimerReportHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6.4000000953674316D), Telerik.Reporting.Drawing.Unit.Cm(0.80000001192092896D));
            this.textBoxTimerReportHeader.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(0D);
            this.textBoxTimerReportHeader.StyleName = "SelsatiaTextBoxHeadline2";
            this.textBoxTimerReportHeader.Value = "=Fields.ReportHeader";
            // 
            // textBoxTimerNameHeader
            // 
            this.textBoxTimerNameHeader.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(2.0899999141693115D));
            this.textBoxTimerNameHeader.Name = "textBoxTimerNameHeader";
            this.textBoxTimerNameHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.9647920131683350D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxTimerNameHeader.StyleName = "SelsatiaTextBoxTableHeader";
            this.textBoxTimerNameHeader.Value = "=Fields.TimerNameHeader";
            // 
            // textBoxDeviceNameHeader
            // 
            this.textBoxDeviceNameHeader.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(2.9650394916534424D), Unit.Cm(2.0899999141693115D));
            this.textBoxDeviceNameHeader.Name = "textBoxDeviceNameHeader";
            this.textBoxDeviceNameHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.2263102531433105D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxDeviceNameHeader.StyleName = "SelsatiaTextBoxTableHeader";
            this.textBoxDeviceNameHeader.Value = "=Fields.DeviceNameHeader";
            // 
            // textBoxChannelNameHeader
            // 
            this.textBoxChannelNameHeader.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(5.1913495063781738D), Unit.Cm(2.0899999141693115D));
            this.textBoxChannelNameHeader.Name = "textBoxChannelNameHeader";
            this.textBoxChannelNameHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.5179386138916016D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxChannelNameHeader.StyleName = "SelsatiaTextBoxTableHeader";
            this.textBoxChannelNameHeader.Value = "=Fields.ChannelNameHeader";
            // 
            // textBoxPointInTimeHeader
            // 
            this.textBoxPointInTimeHeader.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(6.709488391876221D), Unit.Cm(2.0899999141693115D));
            this.textBoxPointInTimeHeader.Name = "textBoxPointInTimeHeader";
            this.textBoxPointInTimeHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.5206263065338135D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxPointInTimeHeader.StyleName = "SelsatiaTextBoxTableHeader";
            this.textBoxPointInTimeHeader.Value = "=Fields.StartTimeHeader";
            // 
            // textBoxRecurrenceHeader
            // 
            this.textBoxRecurrenceHeader.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(8.230315208435059D), Unit.Cm(2.0899999141693115D));
            this.textBoxRecurrenceHeader.Name = "textBoxRecurrenceHeader";
            this.textBoxRecurrenceHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.9298009872436523D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxRecurrenceHeader.StyleName = "SelsatiaTextBoxTableHeader";
            this.textBoxRecurrenceHeader.Value = "=Fields.RecurrenceHeader";
            // 
            // textBoxDataPointNameHeader
            // 
            this.textBoxDataPointNameHeader.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(12.85025691986084D), Unit.Cm(2.0899999141693115D));
            this.textBoxDataPointNameHeader.Name = "textBoxDataPointNameHeader";
            this.textBoxDataPointNameHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3.3997981548309326D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxDataPointNameHeader.StyleName = "SelsatiaTextBoxTableHeader";
            this.textBoxDataPointNameHeader.Value = "=Fields.DataPointNameHeader";
            // 
            // shapeListStart
            // 
            this.shapeListStart.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(2.4000000953674316D));
            this.shapeListStart.Name = "shapeListStart";
            this.shapeListStart.ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW);
            this.shapeListStart.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.729799270629883D), Telerik.Reporting.Drawing.Unit.Cm(0.19980005919933319D));
            this.shapeListStart.StyleName = "SelsatiaTableBorder";
            // 
            // tableList
            // 
            this.tableList.Anchoring = Telerik.Reporting.AnchoringStyles.Left | Telerik.Reporting.AnchoringStyles.Right;
            this.tableList.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(2.965039014816284D)));
            this.tableList.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(2.2263107299804688D)));
            this.tableList.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(1.5179387331008911D)));
            this.tableList.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(1.520826816558838D)));
            this.tableList.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(2.9300003051757812D)));
            this.tableList.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(1.690140724182129D)));
            this.tableList.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(3.3999998569488525D)));
            this.tableList.Body.Columns.Add(new Telerik.Reporting.TableBodyColumn(Telerik.Reporting.Drawing.Unit.Cm(1.4800001382827759D)));
            this.tableList.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.40000000596046448D)));
            this.tableList.Body.Rows.Add(new Telerik.Reporting.TableBodyRow(Telerik.Reporting.Drawing.Unit.Cm(0.40000000596046448D)));
            this.tableList.Body.SetCellContent(0, 4, this.textBoxRecurrence);
            this.tableList.Body.SetCellContent(0, 3, this.textBoxStartDate);
            this.tableList.Body.SetCellContent(0, 5, this.textBoxEndDate);
            this.tableList.Body.SetCellContent(1, 3, this.textBoxStartTime);
            this.tableList.Body.SetCellContent(1, 4, this.textBoxRecurrenceDetails);
            this.tableList.Body.SetCellContent(1, 5, this.textBoxEndTime);
            this.tableList.Body.SetCellContent(0, 0, this.textBoxTimerName, 2, 1);
            this.tableList.Body.SetCellContent(0, 1, this.textBoxDeviceName, 2, 1);
            this.tableList.Body.SetCellContent(0, 2, this.textBoxChannelName, 2, 1);
            this.tableList.Body.SetCellContent(0, 6, this.textBoxDataPointName, 2, 1);
            this.tableList.Body.SetCellContent(0, 7, this.textBoxDataPointValue, 2, 1);
            tableGroup1.Name = "tableGroup";
            tableGroup2.Name = "group2";
            tableGroup3.Name = "group1";
            tableGroup4.Name = "group";
            tableGroup5.Name = "tableGroup1";
            tableGroup6.Name = "group3";
            tableGroup7.Name = "tableGroup2";
            tableGroup8.Name = "group4";
            this.tableList.ColumnGroups.Add(tableGroup1);
            this.tableList.ColumnGroups.Add(tableGroup2);
            this.tableList.ColumnGroups.Add(tableGroup3);
            this.tableList.ColumnGroups.Add(tableGroup4);
            this.tableList.ColumnGroups.Add(tableGroup5);
            this.tableList.ColumnGroups.Add(tableGroup6);
            this.tableList.ColumnGroups.Add(tableGroup7);
            this.tableList.ColumnGroups.Add(tableGroup8);
            this.tableList.ColumnHeadersPrintOnEveryPage = true;
            this.tableList.DataSource = this.timersReportDataSource;
            this.tableList.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.textBoxRecurrence,
            this.textBoxStartDate,
            this.textBoxEndDate,
            this.textBoxStartTime,
            this.textBoxRecurrenceDetails,
            this.textBoxEndTime,
            this.textBoxTimerName,
            this.textBoxDeviceName,
            this.textBoxChannelName,
            this.textBoxDataPointName,
            this.textBoxDataPointValue});
            this.tableList.KeepTogether = false;
            this.tableList.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(2.4700000286102295D));
            this.tableList.Name = "tableList";
            tableGroup9.Name = "group5";
            tableGroup10.Name = "group6";
            tableGroup11.ChildGroups.Add(tableGroup9);
            tableGroup11.ChildGroups.Add(tableGroup10);
            tableGroup11.Groupings.Add(new Telerik.Reporting.Grouping(null));
            tableGroup11.Name = "detailTableGroup";
            this.tableList.RowGroups.Add(tableGroup11);
            this.tableList.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.730257034301758D), Telerik.Reporting.Drawing.Unit.Cm(0.80000001192092896D));
            // 
            // textBoxStartDate
            // 
            this.textBoxStartDate.CanGrow = true;
            this.textBoxStartDate.CanShrink = true;
            formattingRule3.Filters.Add(new Telerik.Reporting.Filter("=(RowNumber(\"tableList\")+1)%2", Telerik.Reporting.FilterOperator.Equal, "1"));
            formattingRule3.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.textBoxStartDate.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule3});
            this.textBoxStartDate.Name = "textBoxStartDate";
            this.textBoxStartDate.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.5208271741867065D), Telerik.Reporting.Drawing.Unit.Cm(0.40000000596046448D));
            this.textBoxStartDate.StyleName = "SelsatiaTextBoxTableTop";
            this.textBoxStartDate.TextWrap = true;
            this.textBoxStartDate.Value = "=Fields.StartDate";
            // 
            // textBoxEndDate
            // 
            this.textBoxEndDate.CanGrow = true;
            this.textBoxEndDate.CanShrink = false;
            formattingRule4.Filters.Add(new Telerik.Reporting.Filter("=(RowNumber(\"tableList\")+1)%2", Telerik.Reporting.FilterOperator.Equal, "1"));
            formattingRule4.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.textBoxEndDate.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule4});
            this.textBoxEndDate.Name = "textBoxEndDate";
            this.textBoxEndDate.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.6901404857635498D), Telerik.Reporting.Drawing.Unit.Cm(0.40000000596046448D));
            this.textBoxEndDate.StyleName = "SelsatiaTextBoxTableTop";
            this.textBoxEndDate.TextWrap = true;
            this.textBoxEndDate.Value = "=Fields.EndDate";
            // 
            // textBoxStartTime
            // 
            this.textBoxStartTime.CanShrink = true;
            formattingRule5.Filters.Add(new Telerik.Reporting.Filter("=(RowNumber(\"tableList\")+1)%2", Telerik.Reporting.FilterOperator.Equal, "1"));
            formattingRule5.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.textBoxStartTime.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule5});
            this.textBoxStartTime.Name = "textBoxStartTime";
            this.textBoxStartTime.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.5208271741867065D), Telerik.Reporting.Drawing.Unit.Cm(0.40000000596046448D));
            this.textBoxStartTime.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxStartTime.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxStartTime.Value = "=Fields.StartTime";
            // 
            // textBoxRecurrenceDetails
            // 
            this.textBoxRecurrenceDetails.CanShrink = true;
            formattingRule6.Filters.Add(new Telerik.Reporting.Filter("=(RowNumber(\"tableList\")+1)%2", Telerik.Reporting.FilterOperator.Equal, "1"));
            formattingRule6.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.textBoxRecurrenceDetails.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule6});
            this.textBoxRecurrenceDetails.Name = "textBoxRecurrenceDetails";
            this.textBoxRecurrenceDetails.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.9300000667572021D), Telerik.Reporting.Drawing.Unit.Cm(0.40000000596046448D));
            this.textBoxRecurrenceDetails.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxRecurrenceDetails.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxRecurrenceDetails.Value = "=Fields.RecurrenceDetails";
            // 
            // textBoxEndTime
            // 
            this.textBoxEndTime.CanShrink = true;
            formattingRule7.Filters.Add(new Telerik.Reporting.Filter("=(RowNumber(\"tableList\")+1)%2", Telerik.Reporting.FilterOperator.Equal, "1"));
            formattingRule7.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.textBoxEndTime.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule7});
            this.textBoxEndTime.Name = "textBoxEndTime";
            this.textBoxEndTime.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.6901404857635498D), Telerik.Reporting.Drawing.Unit.Cm(0.40000000596046448D));
            this.textBoxEndTime.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            this.textBoxEndTime.StyleName = "SelsatiaTextBoxTableDefault";
            this.textBoxEndTime.Value = "=Fields.EndTime";
            // 
            // textBoxTimerName
            // 
            this.textBoxTimerName.CanGrow = true;
            this.textBoxTimerName.CanShrink = true;
            formattingRule8.Filters.Add(new Telerik.Reporting.Filter("=(RowNumber(\"tableList\")+1)%2", Telerik.Reporting.FilterOperator.Equal, "1"));
            formattingRule8.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.textBoxTimerName.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule8});
            this.textBoxTimerName.Name = "textBoxTimerName";
            this.textBoxTimerName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.9650392532348633D), Telerik.Reporting.Drawing.Unit.Cm(0.80000001192092896D));
            this.textBoxTimerName.StyleName = "SelsatiaTextBoxTableTop";
            this.textBoxTimerName.TextWrap = true;
            this.textBoxTimerName.Value = "=Fields.TimerName ";
            // 
            // textBoxDeviceName
            // 
            this.textBoxDeviceName.CanGrow = true;
            this.textBoxDeviceName.CanShrink = true;
            formattingRule9.Filters.Add(new Telerik.Reporting.Filter("=(RowNumber(\"tableList\")+1)%2", Telerik.Reporting.FilterOperator.Equal, "1"));
            formattingRule9.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.textBoxDeviceName.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule9});
            this.textBoxDeviceName.Name = "textBoxDeviceName";
            this.textBoxDeviceName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.2263104915618896D), Telerik.Reporting.Drawing.Unit.Cm(0.80000001192092896D));
            this.textBoxDeviceName.StyleName = "SelsatiaTextBoxTableTop";
            this.textBoxDeviceName.TextWrap = true;
            this.textBoxDeviceName.Value = "=Fields.DeviceName";
            // 
            // textBoxChannelName
            // 
            this.textBoxChannelName.CanGrow = true;
            this.textBoxChannelName.CanShrink = true;
            formattingRule10.Filters.Add(new Telerik.Reporting.Filter("=(RowNumber(\"tableList\")+1)%2", Telerik.Reporting.FilterOperator.Equal, "1"));
            formattingRule10.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.textBoxChannelName.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule10});
            this.textBoxChannelName.Name = "textBoxChannelName";
            this.textBoxChannelName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.5179387331008911D), Telerik.Reporting.Drawing.Unit.Cm(0.80000001192092896D));
            this.textBoxChannelName.StyleName = "SelsatiaTextBoxTableTop";
            this.textBoxChannelName.TextWrap = true;
            this.textBoxChannelName.Value = "=Fields.ChannelName";
            // 
            // textBoxDataPointName
            // 
            this.textBoxDataPointName.CanGrow = true;
            this.textBoxDataPointName.CanShrink = true;
            formattingRule11.Filters.Add(new Telerik.Reporting.Filter("=(RowNumber(\"tableList\")+1)%2", Telerik.Reporting.FilterOperator.Equal, "1"));
            formattingRule11.Style.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(236)))), ((int)(((byte)(236)))));
            this.textBoxDataPointName.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule11});
            this.textBoxDataPointName.Name = "textBoxDataPointName";
            this.textBoxDataPointName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3.4000000953674316D), Telerik.Reporting.Drawing.Unit.Cm(0.80000001192092896D));
            this.textBoxDataPointName.StyleName = "SelsatiaTextBoxTableTop";
            this.textBoxDataPointName.TextWrap = true;
            this.textBoxDataPointName.Value = "=Fields.DataPointName";
            // 
            // textBoxDataPointValue
            // 
            this.textBoxDataPointValue.CanGrow = true;
            this.textBoxDataPointValue.CanShrink = true;
            this.textBoxDataPointValue.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule10});
            this.textBoxDataPointValue.Name = "textBoxDataPointValue";
            this.textBoxDataPointValue.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.4800000190734863D), Telerik.Reporting.Drawing.Unit.Cm(0.80000001192092896D));
            this.textBoxDataPointValue.StyleName = "SelsatiaTextBoxTableTop";
            this.textBoxDataPointValue.TextWrap = true;
            this.textBoxDataPointValue.Value = "=Fields.DataPointValue";
            // 
            // timersReportDataSource
            // 
            this.timersReportDataSource.DataMember = "TimerInformation";
            this.timersReportDataSource.DataSource = typeof(Sollemex.GdsChannels.Timer.Reports.TimersReportDataSource);
            this.timersReportDataSource.Name = "timersReportDataSource";
            // 
            // shapeListEnd
            // 
            this.shapeListEnd.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(3.490000009536743D));
            this.shapeListEnd.Name = "shapeListEnd";
            this.shapeListEnd.ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW);
            this.shapeListEnd.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.729999542236328D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.shapeListEnd.StyleName = "SelsatiaSectionBorder";
            // 
            // textBoxEndTimeHeader
            // 
            this.textBoxEndTimeHeader.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(11.160116195678711D), Unit.Cm(2.0899999141693115D));
            this.textBoxEndTimeHeader.Name = "textBoxEndTimeHeader";
            this.textBoxEndTimeHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.690141201019287D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxEndTimeHeader.StyleName = "SelsatiaTextBoxTableHeader";
            this.textBoxEndTimeHeader.Value = "=Fields.EndTimeHeader";
            // 
            // textBoxDataPointValueHeader
            // 
            this.textBoxDataPointValueHeader.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(16.25025749206543D), Unit.Cm(2.0899999141693115D));
            this.textBoxDataPointValueHeader.Name = "textBoxDataPointValueHeader";
            this.textBoxDataPointValueHeader.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.4795409440994263D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBoxDataPointValueHeader.StyleName = "SelsatiaTextBoxTableHeader";
            this.textBoxDataPointValueHeader.Value = "=Fields.DataPointValueHeader";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(16.280000686645508D), Unit.Cm(0.050000000745058060D));
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.4500000476837158D), Telerik.Reporting.Drawing.Unit.Cm(1.4199999570846558D));
            this.pictureBox2.Style.BackgroundImage.ImageData = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Style.BackgroundImage.ImageData")));
            this.pictureBox2.Style.BackgroundImage.MimeType = "image/png";
            this.pictureBox2.Style.BackgroundImage.Repeat = Telerik.Reporting.Drawing.BackgroundRepeat.Repeat;
            // 
            // shape1
            // 
            this.shape1.Location = new Telerik.Reporting.Drawing.PointU(Unit.Cm(0D), Unit.Cm(1.5D));
            this.shape1.Name = "shape1";
            this.shape1.ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW);
            this.shape1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(17.729999542236328D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.shape1.StyleName = "SelsatiaHeaderBorder";
            // 
            // TimersReport
            // 
            this.DataSource = this.timersReportDataSource;
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.detail});
            this.Name = "TimersReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Unit.Mm(25.399999618530273D), Unit.Mm(25.399999618530273D), Unit.Mm(25.399999618530273D), Unit.Mm(25.399999618530273D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            this.Style.BackgroundColor = System.Drawing.Color.White;
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextItemBase)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.HtmlTextBox))});
            styleRule1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            styleRule1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1});
            this.Width = Unit.Cm(17.731403350830078D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
		#endregion

		private DetailSection detail;
		private ObjectDataSource timersReportDataSource;
		private TextBox textBoxTimerReportHeader;
		private TextBox textBoxTimerNameHeader;
		private TextBox textBoxDeviceNameHeader;
		private TextBox textBoxChannelNameHeader;
		private TextBox textBoxPointInTimeHeader;
		private TextBox textBoxRecurrenceHeader;
		private TextBox textBoxDataPointNameHeader;
		private Shape shapeListStart;
		/// <summary>
		/// The header text boxes sit above this table at x offsets that match its column widths.
		/// For example, the first column is 2.965 cm wide, and the device header starts at 2.965
		/// cm.
		/// </summary>
		private Table tableList;
		private TextBox textBoxTimerName;
		private TextBox textBoxDataPointName;
		private TextBox textBoxStartDate;
		private TextBox textBoxChannelName;
		private TextBox textBoxDeviceName;
		private Shape shapeListEnd;
		private TextBox textBoxEndDate;
		private TextBox textBoxEndTimeHeader;
		private TextBox textBoxDataPointValueHeader;
		private TextBox textBoxDataPointValue;
		private TextBox textBoxRecurrence;
		private TextBox textBoxStartTime;
		private TextBox textBoxRecurrenceDetails;
		private TextBox textBoxEndTime;
		private PictureBox pictureBox2;
		private Shape shape1;
	}
}
