// Stand-in for the controls of Mindscape WPF Diagrams (assembly Mindscape.WpfDiagramming.Foundation), which no
// registry serves: plain controls derived from WPF controls, with the members the logic editor calls. The
// surface keeps its diagram, selection, zoom and viewport; it draws nothing of its own.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Mindscape.WpfDiagramming.Foundation;

namespace Mindscape.WpfDiagramming
{
	/// <summary>What a mouse drag on the empty surface does.</summary>
	public enum DragAction
	{
		Select,
		Pan
	}

	/// <summary>Whether the mouse wheel zooms the surface.</summary>
	public enum ZoomMode
	{
		Enabled,
		Disabled
	}

	/// <summary>The control that shows a diagram.</summary>
	public class DiagramSurface : Control
	{
		public static readonly DependencyProperty DiagramProperty =
			DependencyProperty.Register("Diagram", typeof(IDiagramModel), typeof(DiagramSurface), new PropertyMetadata(null, OnDiagramChanged));

		public static readonly DependencyProperty SelectedItemProperty =
			DependencyProperty.Register("SelectedItem", typeof(object), typeof(DiagramSurface), new PropertyMetadata(null, OnSelectedItemChanged));

		public static readonly DependencyProperty ZoomProperty =
			DependencyProperty.Register("Zoom", typeof(double), typeof(DiagramSurface), new PropertyMetadata(1.0, OnZoomChanged));

		public static readonly DependencyProperty DragActionProperty =
			DependencyProperty.Register("DragAction", typeof(DragAction), typeof(DiagramSurface), new PropertyMetadata(DragAction.Select));

		private readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
		private Rect viewport;

		public DiagramSurface()
		{
			ScrollViewer = new DiagramScrollViewer(this);
			HorizontalSnapSpecifier = new SnapToIntervalSnapSpecifier();
			VerticalSnapSpecifier = new SnapToIntervalSnapSpecifier();
		}

		/// <summary>Raised when a diagram has been set.</summary>
		public event EventHandler FinishedLoadingDiagram;

		public event EventHandler SelectedItemsChanged;

		public event EventHandler ViewPortChanged;

		public IDiagramModel Diagram
		{
			get { return (IDiagramModel)GetValue(DiagramProperty); }
			set { SetValue(DiagramProperty, value); }
		}

		public DragAction DragAction
		{
			get { return (DragAction)GetValue(DragActionProperty); }
			set { SetValue(DragActionProperty, value); }
		}

		public IDiagramFormatter Formatter { get; set; }

		public ISnapSpecifier HorizontalSnapSpecifier { get; set; }

		public DiagramScrollViewer ScrollViewer { get; }

		/// <summary>Setting an item makes it the only selected one; null clears the selection.</summary>
		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		public IList<object> SelectedItems => selectedItems;

		public ISnapSpecifier VerticalSnapSpecifier { get; set; }

		public double Zoom
		{
			get { return (double)GetValue(ZoomProperty); }
			set { SetValue(ZoomProperty, value); }
		}

		public Rect GetViewport()
		{
			return viewport;
		}

		/// <summary>Adds an item to the selection.</summary>
		public void SelectItem(object item)
		{
			if (item == null || selectedItems.Contains(item))
			{
				return;
			}

			selectedItems.Add(item);
			SelectedItemsChanged?.Invoke(this, EventArgs.Empty);
		}

		public void SetViewport(Rect rect)
		{
			if (viewport == rect)
			{
				return;
			}

			viewport = rect;
			ViewPortChanged?.Invoke(this, EventArgs.Empty);
		}

		private static void OnDiagramChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var surface = (DiagramSurface)d;
			surface.SelectedItem = null;
			surface.FinishedLoadingDiagram?.Invoke(surface, EventArgs.Empty);
		}

		private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var surface = (DiagramSurface)d;
			var items = surface.selectedItems;
			if (e.NewValue == null ? items.Count == 0 : items.Count == 1 && items[0] == e.NewValue)
			{
				return;
			}

			items.Clear();
			if (e.NewValue != null)
			{
				items.Add(e.NewValue);
			}

			surface.SelectedItemsChanged?.Invoke(surface, EventArgs.Empty);
		}

		private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var surface = (DiagramSurface)d;
			surface.ViewPortChanged?.Invoke(surface, EventArgs.Empty);
		}
	}

	/// <summary>The scroll viewer of a diagram surface; it moves the surface's viewport.</summary>
	public class DiagramScrollViewer : ScrollViewer
	{
		private readonly DiagramSurface surface;

		internal DiagramScrollViewer(DiagramSurface surface)
		{
			this.surface = surface;
		}

		public double EffectiveZoom => surface.Zoom;

		/// <summary>The stand-in surface draws nothing, so there is no drawn extent to fit.</summary>
		public void SizeToFit()
		{
		}

		public void TranslateViewport(double x, double y)
		{
			var viewport = surface.GetViewport();
			surface.SetViewport(new Rect(x, y, viewport.Width, viewport.Height));
		}
	}

	/// <summary>Mouse wheel zoom settings of a surface.</summary>
	public static class MouseWheelZoom
	{
		public static readonly DependencyProperty MinimumZoomProperty =
			DependencyProperty.RegisterAttached("MinimumZoom", typeof(double), typeof(MouseWheelZoom), new PropertyMetadata(0.1));

		public static double GetMinimumZoom(DependencyObject element)
		{
			return (double)element.GetValue(MinimumZoomProperty);
		}

		public static void SetMinimumZoom(DependencyObject element, double value)
		{
			element.SetValue(MinimumZoomProperty, value);
		}
	}

	/// <summary>Writes a surface as an image, through WPF's own bitmap rendering.</summary>
	public class DiagramBitmapRenderer
	{
		private DiagramBitmapRenderer()
		{
		}

		public static DiagramBitmapRenderer Png { get; } = new DiagramBitmapRenderer();

		public void Render(DiagramSurface surface, Stream stream)
		{
			surface.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			surface.Arrange(new Rect(surface.DesiredSize));
			var bitmap = new RenderTargetBitmap(Math.Max(1, (int)Math.Ceiling(surface.ActualWidth)), Math.Max(1, (int)Math.Ceiling(surface.ActualHeight)), 96, 96, PixelFormats.Pbgra32);
			bitmap.Render(surface);
			var encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(bitmap));
			encoder.Save(stream);
		}
	}
}

namespace Mindscape.WpfDiagramming.Foundation
{
	/// <summary>Picks the template for an item shown on the surface.</summary>
	public interface IDataTemplateMatcher
	{
		DataTemplate Template { get; }

		bool Matches(object item);
	}

	/// <summary>Gives the surface its templates; the stand-in surface calls none of it.</summary>
	public interface IDiagramFormatter
	{
	}

	/// <summary>The formatter a surface is given as a resource; the stand-in holds no templates.</summary>
	public class DiagramFormatter : IDiagramFormatter
	{
	}

	/// <summary>Which end of a connection is being moved.</summary>
	public enum ConnectionEnd
	{
		Source,
		Destination
	}

	/// <summary>The element that shows a node.</summary>
	public class DiagramNodeElement : ContentControl
	{
		public static readonly DependencyProperty IsSelectedProperty =
			DependencyProperty.Register("IsSelected", typeof(bool), typeof(DiagramNodeElement), new PropertyMetadata(false));

		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}

		public IDiagramNode Node { get; set; }
	}

	/// <summary>The element that shows a connection; raises Selected and Unselected as IsSelected changes.</summary>
	public class DiagramConnectionElement : Control
	{
		public static readonly DependencyProperty IsSelectedProperty =
			DependencyProperty.Register("IsSelected", typeof(bool), typeof(DiagramConnectionElement), new PropertyMetadata(false, OnIsSelectedChanged));

		public event RoutedEventHandler Selected;

		public event RoutedEventHandler Unselected;

		public IDiagramConnection Connection { get; set; }

		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}

		private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var element = (DiagramConnectionElement)d;
			((bool)e.NewValue ? element.Selected : element.Unselected)?.Invoke(element, new RoutedEventArgs());
		}
	}

	/// <summary>The thumb on a connection point from which a new connection is dragged.</summary>
	public class ConnectionPointThumb : Thumb
	{
	}

	/// <summary>The thumb on a connection end that moves it to another point.</summary>
	public class ConnectionRelocatorThumb : Thumb
	{
		public DiagramConnectionElement ConnectionElement { get; set; }

		public ConnectionEnd MovingEnd { get; set; }
	}
}
