// Stand-in for Telerik Reporting's report object model (reports, sections, items, tables, groups,
// parameters, data sources and report sources): plain classes holding what the report definitions
// set; the rendering engine is not rebuilt.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting
{
	/// <summary>A collection the report definitions fill, one item or an array at a time.</summary>
	public class ReportCollection<T> : Collection<T>
	{
		public void AddRange(IEnumerable<T> items)
		{
			foreach (var item in items)
			{
				Add(item);
			}
		}
	}

	public enum DockingStyle
	{
		None,
		Top,
		Bottom,
		Left,
		Right,
		Fill
	}

	[Flags]
	public enum AnchoringStyles
	{
		None = 0,
		Top = 1,
		Bottom = 2,
		Left = 4,
		Right = 8,
		All = Top | Bottom | Left | Right
	}

	public enum PageBreak
	{
		None,
		Before,
		After,
		BeforeAndAfter
	}

	public enum GroupKeepTogether
	{
		None,
		FirstDetail,
		All
	}

	public enum FilterOperator
	{
		Equal,
		NotEqual,
		GreaterThan,
		LessThan,
		Like,
		In
	}

	public enum SortDirection
	{
		Asc,
		Desc
	}

	public class Binding
	{
		public Binding(string propertyPath, string expression)
		{
			PropertyPath = propertyPath;
			Expression = expression;
		}

		public string PropertyPath { get; }

		public string Expression { get; }
	}

	public class Filter
	{
		public Filter()
		{
		}

		public Filter(string expression, FilterOperator filterOperator, string value)
		{
			Expression = expression;
			Operator = filterOperator;
			Value = value;
		}

		public string Expression { get; set; }

		public FilterOperator Operator { get; set; }

		public string Value { get; set; }
	}

	public class Grouping
	{
		public Grouping()
		{
		}

		public Grouping(string expression)
		{
			Expression = expression;
		}

		public string Expression { get; set; }
	}

	public class Sorting
	{
		public Sorting(string expression, SortDirection direction)
		{
			Expression = expression;
			Direction = direction;
		}

		public string Expression { get; }

		public SortDirection Direction { get; }
	}

	public abstract class ReportItemBase
	{
		public string Name { get; set; }

		public Style Style { get; } = new Style();

		public string StyleName { get; set; }

		public bool Visible { get; set; } = true;

		public ItemCollection Items { get; } = new ItemCollection();

		public ReportCollection<Binding> Bindings { get; } = new ReportCollection<Binding>();

		public ReportCollection<FormattingRule> ConditionalFormatting { get; } = new ReportCollection<FormattingRule>();

		public string DocumentMapText { get; set; }

		public bool KeepTogether { get; set; } = true;

		/// <summary>The child items of a report item, found by name with the string indexer.</summary>
		public class ItemCollection : ReportCollection<ReportItemBase>
		{
			public ReportItemBase this[string name] => this.FirstOrDefault(item => item.Name == name);
		}
	}

	public abstract class ReportItem : ReportItemBase
	{
		public PointU Location { get; set; }

		public SizeU Size { get; set; }

		public DockingStyle Docking { get; set; }

		public AnchoringStyles Anchoring { get; set; }
	}

	public abstract class SectionBase : ReportItemBase
	{
		public Unit Height { get; set; }

		public PageBreak PageBreak { get; set; }
	}

	public class DetailSection : SectionBase
	{
	}

	public class GroupHeaderSection : SectionBase
	{
		public bool PrintOnEveryPage { get; set; }
	}

	public class GroupFooterSection : SectionBase
	{
	}

	public class ReportHeaderSection : SectionBase
	{
	}

	public class PageHeaderSection : SectionBase
	{
	}

	public class PageFooterSection : SectionBase
	{
	}

	public class Panel : ReportItem
	{
	}

	public abstract class TextItemBase : ReportItem
	{
		public string Value { get; set; }

		public bool CanGrow { get; set; } = true;

		public bool CanShrink { get; set; }
	}

	public class TextBox : TextItemBase
	{
		public string BookmarkId { get; set; }

		public bool TextWrap { get; set; } = true;
	}

	public class HtmlTextBox : TextItemBase
	{
	}

	public class PictureBox : ReportItem
	{
		public object Value { get; set; }

		public string MimeType { get; set; }

		public ImageSizeMode Sizing { get; set; }
	}

	public class Shape : ReportItem
	{
		public Drawing.Shapes.IShapeType ShapeType { get; set; }
	}

	public class TableBodyColumn
	{
		public TableBodyColumn(Unit width)
		{
			Width = width;
		}

		public Unit Width { get; set; }
	}

	public class TableBodyRow
	{
		public TableBodyRow(Unit height)
		{
			Height = height;
		}

		public Unit Height { get; set; }
	}

	/// <summary>The cell grid of a table: columns, rows and the item in each cell.</summary>
	public class TableBody
	{
		private readonly Dictionary<Tuple<int, int>, ReportItem> cells = new Dictionary<Tuple<int, int>, ReportItem>();

		public ReportCollection<TableBodyColumn> Columns { get; } = new ReportCollection<TableBodyColumn>();

		public ReportCollection<TableBodyRow> Rows { get; } = new ReportCollection<TableBodyRow>();

		public void SetCellContent(int rowIndex, int columnIndex, ReportItem item)
		{
			cells[Tuple.Create(rowIndex, columnIndex)] = item;
		}

		/// <summary>Puts the item in the cell that spans the given rows and columns from this one.</summary>
		public void SetCellContent(int rowIndex, int columnIndex, ReportItem item, int rowSpan, int columnSpan)
		{
			SetCellContent(rowIndex, columnIndex, item);
		}
	}

	public class TableGroup
	{
		public string Name { get; set; }

		public ReportCollection<Grouping> Groupings { get; } = new ReportCollection<Grouping>();

		public ReportCollection<TableGroup> ChildGroups { get; } = new ReportCollection<TableGroup>();
	}

	public class Table : ReportItem
	{
		public TableBody Body { get; } = new TableBody();

		public ReportCollection<TableGroup> ColumnGroups { get; } = new ReportCollection<TableGroup>();

		public ReportCollection<TableGroup> RowGroups { get; } = new ReportCollection<TableGroup>();

		public object DataSource { get; set; }

		public bool ColumnHeadersPrintOnEveryPage { get; set; }
	}

	public class List : Table
	{
	}

	public class SubReport : ReportItem
	{
		public ReportSource ReportSource { get; set; }
	}

	public class Group
	{
		public string Name { get; set; }

		public GroupHeaderSection GroupHeader { get; set; }

		public GroupFooterSection GroupFooter { get; set; }

		public GroupKeepTogether GroupKeepTogether { get; set; }

		public ReportCollection<Grouping> Groupings { get; } = new ReportCollection<Grouping>();

		public ReportCollection<Sorting> Sortings { get; } = new ReportCollection<Sorting>();
	}

	public class ReportParameter
	{
		public string Name { get; set; }

		public object Value { get; set; }

		public bool AllowBlank { get; set; } = true;

		public bool AllowNull { get; set; }

		public bool AutoRefresh { get; set; }
	}

	/// <summary>The parameters of a report, found by name with the string indexer.</summary>
	public class ReportParameterCollection : ReportCollection<ReportParameter>
	{
		public ReportParameter this[string name] => this.FirstOrDefault(parameter => parameter.Name == name);
	}

	public class PageSettings
	{
		public MarginsU Margins { get; set; }

		public PaperKind PaperKind { get; set; }
	}

	public interface IReportDocument
	{
	}

	public class Report : ReportItemBase, IReportDocument, ISupportInitialize, IDisposable
	{
		public object DataSource { get; set; }

		public string DocumentName { get; set; }

		public System.Globalization.CultureInfo Culture { get; set; }

		public Unit Width { get; set; }

		public PageSettings PageSettings { get; } = new PageSettings();

		public ReportCollection<Group> Groups { get; } = new ReportCollection<Group>();

		public ReportCollection<Filter> Filters { get; } = new ReportCollection<Filter>();

		public ReportParameterCollection ReportParameters { get; } = new ReportParameterCollection();

		public ReportCollection<StyleRule> StyleSheet { get; } = new ReportCollection<StyleRule>();

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		public void Dispose()
		{
		}
	}

	public class ObjectDataSource
	{
		public string Name { get; set; }

		public object DataSource { get; set; }

		public string DataMember { get; set; }
	}

	public abstract class ReportSource
	{
	}

	public class InstanceReportSource : ReportSource
	{
		public IReportDocument ReportDocument { get; set; }
	}
}

namespace Telerik.Reporting.Expressions
{
	/// <summary>Marks a static method as a function that report expressions call by name.</summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class FunctionAttribute : Attribute
	{
		public string Category { get; set; }

		public string Namespace { get; set; }

		public string Description { get; set; }
	}
}

namespace Telerik.Reporting.Processing
{
	using System.Collections;

	/// <summary>The result of rendering a report: the document's name and bytes.</summary>
	public class RenderingResult
	{
		public RenderingResult(string documentName, byte[] documentBytes)
		{
			DocumentName = documentName;
			DocumentBytes = documentBytes;
		}

		public string DocumentName { get; }

		public byte[] DocumentBytes { get; }
	}

	/// <summary>The report renderer is not rebuilt: a rendering names the document and holds no bytes.</summary>
	public class ReportProcessor
	{
		public RenderingResult RenderReport(string format, ReportSource reportSource, Hashtable deviceInfo)
		{
			var report = (reportSource as InstanceReportSource)?.ReportDocument as Report;
			return new RenderingResult(report?.DocumentName ?? report?.Name, new byte[0]);
		}
	}
}
