// Stand-in for the flow diagrams of Mindscape WPF Diagrams (assembly Mindscape.WpfDiagramming), which no
// registry serves: the flow connection the logic editor derives from and the layout it starts. Layout is
// the drawn surface's work and is not rebuilt.
using System;
using System.Collections.Generic;
using Mindscape.WpfDiagramming.Foundation;

namespace Mindscape.WpfDiagramming.FlowDiagrams
{
	/// <summary>How a connection's line is drawn.</summary>
	public class LineType
	{
		public static readonly LineType ElbowArrow = new LineType("ElbowArrow");

		public LineType(string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	/// <summary>A connection of a flow diagram, drawn as an elbow arrow unless told otherwise.</summary>
	public class FlowDiagramConnection : DiagramConnectionBase<DiagramConnectionPoint, DiagramConnectionPoint, DiagramConnectionPoint>
	{
		public FlowDiagramConnection(DiagramConnectionPoint fromConnectionPoint, DiagramConnectionPoint toConnectionPoint)
			: base(fromConnectionPoint, toConnectionPoint)
		{
		}

		public FlowDiagramConnection(DiagramConnectionPoint fromConnectionPoint, DiagramConnectionPoint toConnectionPoint, IList<DiagramConnectionSegment> segments)
			: base(fromConnectionPoint, toConnectionPoint, segments)
		{
		}

		public LineType LineType { get; set; } = LineType.ElbowArrow;
	}

	/// <summary>Layout settings for flow diagrams.</summary>
	public class FlowDiagramLayoutAlgorithmInfo
	{
	}

	/// <summary>Lays the nodes of a diagram out on a grid.</summary>
	public class GridLayoutAlgorithm
	{
		public FlowDiagramLayoutAlgorithmInfo Info { get; set; }

		public double HorizontalOffset { get; set; }

		public double VerticalOffset { get; set; }

		/// <summary>Node positions belong to the drawn surface, which the stand-in does not have: the diagram is left as it is.</summary>
		public void Run(IDiagramModel diagram)
		{
			if (diagram == null)
			{
				throw new ArgumentNullException(nameof(diagram));
			}
		}
	}
}
