// Stand-in for the diagram model of Mindscape WPF Diagrams (assembly Mindscape.WpfDiagramming.Foundation),
// which no registry serves. Written from the logic editor's callers: a diagram holds nodes and connections,
// a connection joins two connection points and is registered with them while it is in a diagram, a segment
// knows its length, a snap specifier rounds to its interval. Routing and layout belong to the drawn surface
// and are not rebuilt.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Mindscape.WpfDiagramming.Foundation;

namespace Mindscape.WpfDiagramming
{
	/// <summary>Side of a connectable that a connection point sits on.</summary>
	public enum Edge
	{
		Left,
		Right
	}

	/// <summary>Direction in which connections leave a connection point.</summary>
	public enum ConnectionPointDirection
	{
		Left,
		Right
	}

	/// <summary>A diagram: its nodes, and its connections, which are registered with their connection points while they are in it.</summary>
	public class Diagram : IDiagramModel
	{
		public ICollection<IDiagramNode> Nodes { get; } = new ObservableCollection<IDiagramNode>();

		public ICollection<IDiagramConnection> Connections { get; } = new ConnectionCollection();

		/// <summary>Builds the connection a user draws between two points.</summary>
		public IDiagramConnectionBuilder DefaultConnectionBuilder { get; set; }

		/// <summary>Decides whether a connection's end may be moved to another point.</summary>
		public DefaultDiagramConnectionRelocator ConnectionRelocator { get; set; }

		/// <summary>Registers a connection with its points before the change is announced, and unregisters it before a removal is announced.</summary>
		private sealed class ConnectionCollection : ObservableCollection<IDiagramConnection>
		{
			protected override void InsertItem(int index, IDiagramConnection item)
			{
				(item as IDiagramMember)?.Attach();
				base.InsertItem(index, item);
			}

			protected override void SetItem(int index, IDiagramConnection item)
			{
				(this[index] as IDiagramMember)?.Detach();
				(item as IDiagramMember)?.Attach();
				base.SetItem(index, item);
			}

			protected override void RemoveItem(int index)
			{
				(this[index] as IDiagramMember)?.Detach();
				base.RemoveItem(index);
			}

			protected override void ClearItems()
			{
				foreach (var item in this.OfType<IDiagramMember>())
				{
					item.Detach();
				}

				base.ClearItems();
			}
		}
	}

	/// <summary>A point on a connectable where connections start or end.</summary>
	public class DiagramConnectionPoint : IDiagramConnectionPoint
	{
		private readonly List<IDiagramConnection> connections = new List<IDiagramConnection>();

		public DiagramConnectionPoint(IDiagramConnectable connectable, Edge edge)
			: this(connectable, edge, 0)
		{
		}

		public DiagramConnectionPoint(IDiagramConnectable connectable, Edge edge, int index)
		{
			Connectable = connectable;
			Edge = edge;
			Index = index;
		}

		public DiagramConnectionPoint(IDiagramConnectable connectable, Edge edge, ConnectionPointDirection direction)
			: this(connectable, edge, 0)
		{
			Direction = direction;
		}

		public IDiagramConnectable Connectable { get; }

		public Edge Edge { get; }

		public int Index { get; }

		public ConnectionPointDirection Direction { get; }

		public object Data { get; set; }

		/// <summary>The connections of the diagram that end at this point.</summary>
		public ReadOnlyCollection<IDiagramConnection> Connections => connections.AsReadOnly();

		public virtual void AddConnection(IDiagramConnection connection)
		{
			if (!connections.Contains(connection))
			{
				connections.Add(connection);
			}
		}

		public virtual void RemoveConnection(IDiagramConnection connection)
		{
			connections.Remove(connection);
		}
	}
}

namespace Mindscape.WpfDiagramming.Foundation
{
	/// <summary>Nodes and connections of one diagram.</summary>
	public interface IDiagramModel
	{
		ICollection<IDiagramNode> Nodes { get; }

		ICollection<IDiagramConnection> Connections { get; }
	}

	/// <summary>Something that connections attach to through its connection points.</summary>
	public interface IDiagramConnectable
	{
		IEnumerable<IDiagramConnectionPoint> ConnectionPoints { get; }
	}

	public interface IDiagramNode : IDiagramConnectable
	{
		object Data { get; }
	}

	public interface IDiagramConnectionPoint
	{
		IDiagramConnectable Connectable { get; }

		Edge Edge { get; }

		object Data { get; }
	}

	public interface IDiagramConnection
	{
		IDiagramConnectionPoint FromConnectionPoint { get; }

		IDiagramConnectionPoint ToConnectionPoint { get; }

		object Data { get; }
	}

	/// <summary>Joins a connection to the points it ends at while it is in a diagram.</summary>
	internal interface IDiagramMember
	{
		void Attach();

		void Detach();
	}

	/// <summary>Finds a route for a connection on the drawn surface.</summary>
	public interface IPathfinder
	{
	}

	/// <summary>Routes connections on a grid of the given cell size; the route itself is drawn by the surface.</summary>
	public class AStarPathfinder : IPathfinder
	{
		public AStarPathfinder(double cellSize)
		{
			CellSize = cellSize;
		}

		public double CellSize { get; }
	}

	/// <summary>
	/// A connection between two connection points, with its segments. While it is in a diagram it is
	/// registered with both of its points, and moving an end moves that registration.
	/// </summary>
	public abstract class DiagramConnectionBase<TFrom, TTo, TPoint> : IDiagramConnection, IDiagramConnectable, INotifyPropertyChanged, IDiagramMember
		where TFrom : class, IDiagramConnectionPoint
		where TTo : class, IDiagramConnectionPoint
		where TPoint : IDiagramConnectionPoint
	{
		private TFrom fromConnectionPoint;
		private TTo toConnectionPoint;
		private double zOrder;
		private bool isAttached;

		protected DiagramConnectionBase(TFrom fromConnectionPoint, TTo toConnectionPoint)
			: this(fromConnectionPoint, toConnectionPoint, null)
		{
		}

		protected DiagramConnectionBase(TFrom fromConnectionPoint, TTo toConnectionPoint, IList<DiagramConnectionSegment> segments)
		{
			this.fromConnectionPoint = fromConnectionPoint;
			this.toConnectionPoint = toConnectionPoint;
			Segments = segments == null ? new ObservableCollection<DiagramConnectionSegment>() : new ObservableCollection<DiagramConnectionSegment>(segments);
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public object Data { get; set; }

		public TFrom FromConnectionPoint
		{
			get { return fromConnectionPoint; }
			set
			{
				if (fromConnectionPoint == value)
				{
					return;
				}

				Move(fromConnectionPoint, value);
				fromConnectionPoint = value;
				OnPropertyChanged(nameof(FromConnectionPoint));
			}
		}

		public TTo ToConnectionPoint
		{
			get { return toConnectionPoint; }
			set
			{
				if (toConnectionPoint == value)
				{
					return;
				}

				Move(toConnectionPoint, value);
				toConnectionPoint = value;
				OnPropertyChanged(nameof(ToConnectionPoint));
			}
		}

		IDiagramConnectionPoint IDiagramConnection.FromConnectionPoint => FromConnectionPoint;

		IDiagramConnectionPoint IDiagramConnection.ToConnectionPoint => ToConnectionPoint;

		/// <summary>A connection holds no connection points of its own here.</summary>
		public IEnumerable<IDiagramConnectionPoint> ConnectionPoints => Enumerable.Empty<IDiagramConnectionPoint>();

		public virtual bool CanReceiveNewConnections => true;

		public bool IsUserModified { get; set; }

		public virtual IPathfinder Pathfinder => null;

		public ObservableCollection<DiagramConnectionSegment> Segments { get; }

		public double ZOrder
		{
			get { return zOrder; }
			set
			{
				if (zOrder.Equals(value))
				{
					return;
				}

				zOrder = value;
				OnPropertyChanged(nameof(ZOrder));
			}
		}

		/// <summary>Routing is the drawn surface's work; the stand-in keeps the segments as they are.</summary>
		public void ApplyPathfinding()
		{
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		void IDiagramMember.Attach()
		{
			isAttached = true;
			Move(null, fromConnectionPoint);
			Move(null, toConnectionPoint);
		}

		void IDiagramMember.Detach()
		{
			Move(fromConnectionPoint, null);
			Move(toConnectionPoint, null);
			isAttached = false;
		}

		private void Move(IDiagramConnectionPoint oldPoint, IDiagramConnectionPoint newPoint)
		{
			if (!isAttached)
			{
				return;
			}

			(oldPoint as DiagramConnectionPoint)?.RemoveConnection(this);
			(newPoint as DiagramConnectionPoint)?.AddConnection(this);
		}
	}

	/// <summary>One straight piece of a connection's route, ending at EndPoint.</summary>
	public class DiagramConnectionSegment
	{
		public DiagramConnectionSegment(Point endPoint)
		{
			EndPoint = endPoint;
		}

		public Point EndPoint { get; }

		public DiagramConnectionSegment PreviousSegment { get; set; }

		/// <summary>Distance from the previous segment's end; the first segment, which starts at the connection point, counts 0.</summary>
		public double Length => PreviousSegment == null ? 0 : (EndPoint - PreviousSegment.EndPoint).Length;
	}

	/// <summary>A segment the user may drag.</summary>
	public class MovableDiagramConnectionSegment : DiagramConnectionSegment
	{
		public MovableDiagramConnectionSegment(Point endPoint)
			: base(endPoint)
		{
		}
	}

	public interface ISnapSpecifier
	{
		IEnumerable<double> GetGuidelines(double startValue, double endValue);

		double GetSnappedValue(double value);
	}

	/// <summary>Snaps to the nearest multiple of Interval and draws a guideline at each multiple; an interval of 0 snaps nothing.</summary>
	public class SnapToIntervalSnapSpecifier : ISnapSpecifier
	{
		public double Interval { get; set; }

		public IEnumerable<double> GetGuidelines(double startValue, double endValue)
		{
			var step = Math.Abs(Interval);
			if (step.Equals(0))
			{
				yield break;
			}

			for (var index = Math.Ceiling(startValue / step); index * step <= endValue; index++)
			{
				yield return index * step;
			}
		}

		public double GetSnappedValue(double value)
		{
			var step = Math.Abs(Interval);
			return step.Equals(0) ? value : Math.Round(value / step) * step;
		}
	}

	/// <summary>Where a dragged connection end is dropped: the connectable and, if any, its connection point.</summary>
	public class ConnectionDropTarget
	{
		public ConnectionDropTarget(IDiagramConnectable connectable, IDiagramConnectionPoint connectionPoint)
		{
			Connectable = connectable;
			ConnectionPoint = connectionPoint;
		}

		public IDiagramConnectable Connectable { get; }

		public IDiagramConnectionPoint ConnectionPoint { get; }
	}

	/// <summary>Creates the node dropped on the surface.</summary>
	public interface IDiagramNodeBuilder
	{
		void CreateNode(IDiagramModel diagram, Rect bounds);
	}

	/// <summary>Decides whether a connection may be drawn, and creates it.</summary>
	public interface IDiagramConnectionBuilder
	{
		bool CanCreateConnection(IDiagramModel diagram, IDiagramConnectionPoint fromConnectionPoint, ConnectionDropTarget dropTarget);

		void CreateConnection(IDiagramModel diagram, IDiagramConnectionPoint fromConnectionPoint, IDiagramConnectionPoint toConnectionPoint);
	}

	/// <summary>Decides whether a connection end may be moved onto a drop target: by default onto any connection point.</summary>
	public class DefaultDiagramConnectionRelocator
	{
		public virtual bool CanRelocateConnection(IDiagramModel diagram, IDiagramConnection connection, IDiagramConnectionPoint connectionPoint, ConnectionDropTarget dropTarget)
		{
			return dropTarget?.ConnectionPoint != null;
		}
	}
}
