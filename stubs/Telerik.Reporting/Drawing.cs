// Stand-in for Telerik Reporting's drawing types (units, sizes, styles, selectors, shapes): plain
// values the report definitions set; nothing is drawn.
using System;
using System.Drawing;

namespace Telerik.Reporting.Drawing
{
	public enum UnitType
	{
		Pixel,
		Point,
		Mm,
		Cm
	}

	public struct Unit
	{
		public Unit(double value, UnitType type)
		{
			Value = value;
			Type = type;
		}

		public double Value { get; }

		public UnitType Type { get; }

		public static Unit Cm(double value) => new Unit(value, UnitType.Cm);

		public static Unit Mm(double value) => new Unit(value, UnitType.Mm);

		public static Unit Point(double value) => new Unit(value, UnitType.Point);

		public static Unit Pixel(double value) => new Unit(value, UnitType.Pixel);
	}

	public struct SizeU
	{
		public SizeU(Unit width, Unit height)
		{
			Width = width;
			Height = height;
		}

		public Unit Width { get; set; }

		public Unit Height { get; set; }
	}

	public struct PointU
	{
		public PointU(Unit x, Unit y)
		{
			X = x;
			Y = y;
		}

		public Unit X { get; set; }

		public Unit Y { get; set; }
	}

	public struct MarginsU
	{
		public MarginsU(Unit left, Unit right, Unit top, Unit bottom)
		{
			Left = left;
			Right = right;
			Top = top;
			Bottom = bottom;
		}

		public Unit Left { get; set; }

		public Unit Right { get; set; }

		public Unit Top { get; set; }

		public Unit Bottom { get; set; }
	}

	public enum BorderType
	{
		None,
		Solid,
		Dotted,
		Dashed,
		Double
	}

	public enum VerticalAlign
	{
		Top,
		Middle,
		Bottom
	}

	public enum HorizontalAlign
	{
		Left,
		Center,
		Right,
		Justify
	}

	public enum ImageSizeMode
	{
		AutoSize,
		Stretch,
		Center,
		Normal,
		ScaleProportional
	}

	public enum LineStyle
	{
		Solid,
		Dashed,
		Dotted
	}

	public enum BackgroundRepeat
	{
		Repeat,
		RepeatX,
		RepeatY,
		NoRepeat
	}

	/// <summary>A value per side of a box, with a default for the sides not set.</summary>
	public class SideValues<T>
	{
		public T Default { get; set; }

		public T Top { get; set; }

		public T Bottom { get; set; }

		public T Left { get; set; }

		public T Right { get; set; }
	}

	public class Font
	{
		public Unit Size { get; set; }

		public bool Bold { get; set; }

		public bool Italic { get; set; }
	}

	public class BackgroundImage
	{
		public object ImageData { get; set; }

		public string MimeType { get; set; }

		public BackgroundRepeat Repeat { get; set; }
	}

	public class Style
	{
		public SideValues<Color> BorderColor { get; } = new SideValues<Color>();

		public SideValues<BorderType> BorderStyle { get; } = new SideValues<BorderType>();

		public SideValues<Unit> BorderWidth { get; } = new SideValues<Unit>();

		public SideValues<Unit> Padding { get; } = new SideValues<Unit>();

		public Font Font { get; } = new Font();

		public BackgroundImage BackgroundImage { get; } = new BackgroundImage();

		public Color BackgroundColor { get; set; }

		public Color Color { get; set; }

		public VerticalAlign VerticalAlign { get; set; }

		public HorizontalAlign TextAlign { get; set; }

		public LineStyle LineStyle { get; set; }

		public bool Visible { get; set; } = true;
	}

	public interface ISelector
	{
	}

	/// <summary>Selects the report items of one type.</summary>
	public class TypeSelector : ISelector
	{
		public TypeSelector(Type type)
		{
			Type = type;
		}

		public Type Type { get; }
	}

	public class StyleRule
	{
		public ReportCollection<ISelector> Selectors { get; } = new ReportCollection<ISelector>();

		public Style Style { get; } = new Style();
	}

	public class FormattingRule
	{
		public ReportCollection<Filter> Filters { get; } = new ReportCollection<Filter>();

		public Style Style { get; } = new Style();

		public bool StopIfTrue { get; set; }
	}
}

namespace Telerik.Reporting.Drawing.Shapes
{
	public enum LineDirection
	{
		NS,
		EW,
		NE,
		NW
	}

	public interface IShapeType
	{
	}

	public class LineShape : IShapeType
	{
		public LineShape(LineDirection direction)
		{
			Direction = direction;
		}

		public LineDirection Direction { get; }
	}
}
