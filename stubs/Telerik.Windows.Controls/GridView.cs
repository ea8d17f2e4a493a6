// Stand-in for the Telerik WPF grid (RadGridView, its columns, cells, rows, commands and event
// arguments): a plain ItemsControl with the members the data point lists and behaviors use. It
// draws no cells; an insert started by BeginInsert ends in RowEditEnded on commit or cancel.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
	public class RadGridView : GridViewDataControl
	{
	}

	public enum GroupRenderMode
	{
		Nested,
		Flat
	}

	public enum SortingState
	{
		None,
		Ascending,
		Descending
	}

	public enum GridViewEditAction
	{
		Commit,
		Cancel
	}

	public enum GridViewEditOperationType
	{
		None,
		Insert,
		Edit
	}

	public enum GridViewLengthUnitType
	{
		Auto,
		Pixel,
		SizeToCells,
		SizeToHeader,
		Star
	}

	/// <summary>A column width: a number of pixels, "Auto" or a star share ("2*").</summary>
	[TypeConverter(typeof(GridViewLengthConverter))]
	public struct GridViewLength
	{
		public GridViewLength(double value) : this(value, GridViewLengthUnitType.Pixel)
		{
		}

		public GridViewLength(double value, GridViewLengthUnitType unitType)
		{
			Value = value;
			UnitType = unitType;
			DesiredValue = unitType == GridViewLengthUnitType.Pixel ? value : 0;
		}

		public double Value { get; }

		public GridViewLengthUnitType UnitType { get; }

		public double DesiredValue { get; }

		public bool IsAuto => UnitType == GridViewLengthUnitType.Auto;

		public bool IsSizeToCells => UnitType == GridViewLengthUnitType.SizeToCells;

		public bool IsSizeToHeader => UnitType == GridViewLengthUnitType.SizeToHeader;

		public bool IsStar => UnitType == GridViewLengthUnitType.Star;
	}

	public class GridViewLengthConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			var text = ((string)value).Trim();
			if (text.Equals("Auto", StringComparison.OrdinalIgnoreCase))
			{
				return new GridViewLength(1, GridViewLengthUnitType.Auto);
			}

			if (text.EndsWith("*"))
			{
				var share = text.TrimEnd('*');
				return new GridViewLength(share.Length == 0 ? 1 : double.Parse(share, CultureInfo.InvariantCulture), GridViewLengthUnitType.Star);
			}

			return new GridViewLength(double.Parse(text, CultureInfo.InvariantCulture));
		}
	}

	public class GridViewColumn : FrameworkContentElement
	{
		public static readonly DependencyProperty IsVisibleProperty =
			DependencyProperty.Register("IsVisible", typeof(bool), typeof(GridViewColumn), new PropertyMetadata(true));

		public bool IsVisible
		{
			get { return (bool)GetValue(IsVisibleProperty); }
			set { SetValue(IsVisibleProperty, value); }
		}

		public object Header { get; set; }

		public GridViewLength Width { get; set; } = new GridViewLength(1, GridViewLengthUnitType.Auto);

		public double MinWidth { get; set; }

		public double MaxWidth { get; set; } = double.PositiveInfinity;

		public int DisplayIndex { get; set; }

		public DataTemplate CellTemplate { get; set; }

		public Style HeaderCellStyle { get; set; }

		public SortingState SortingState { get; set; }

		public virtual string UniqueName { get; set; }
	}

	public class GridViewBoundColumnBase : GridViewColumn
	{
		private string uniqueName;

		public Binding DataMemberBinding { get; set; }

		public string DataFormatString { get; set; }

		/// <summary>The name given, else the path of <see cref="DataMemberBinding"/>.</summary>
		public override string UniqueName
		{
			get { return uniqueName ?? DataMemberBinding?.Path?.Path; }
			set { uniqueName = value; }
		}
	}

	public class GridViewDataColumn : GridViewBoundColumnBase
	{
	}

	public class GridViewCheckBoxColumn : GridViewBoundColumnBase
	{
	}

	public class GridViewComboBoxColumn : GridViewBoundColumnBase
	{
	}

	public class GridViewColumnCollection : ObservableCollection<GridViewColumn>
	{
	}

	public class GridViewCellInfo
	{
		public GridViewCellInfo(object item, GridViewColumn column)
		{
			Item = item;
			Column = column;
		}

		public object Item { get; }

		public GridViewColumn Column { get; }
	}

	public static class RadGridViewCommands
	{
		public static ICommand BeginEdit { get; } = new RoutedUICommand("BeginEdit", "BeginEdit", typeof(RadGridViewCommands));

		public static ICommand CancelRowEdit { get; } = new RoutedUICommand("CancelRowEdit", "CancelRowEdit", typeof(RadGridViewCommands));

		public static ICommand CancelCellEdit { get; } = new RoutedUICommand("CancelCellEdit", "CancelCellEdit", typeof(RadGridViewCommands));
	}

	public class SelectionChangeEventArgs : RadRoutedEventArgs
	{
	}

	public class GridViewBeginningEditRoutedEventArgs : RadRoutedEventArgs
	{
		public GridViewBeginningEditRoutedEventArgs(GridViewRow row, GridViewCell cell)
		{
			Row = row;
			Cell = cell;
		}

		public GridViewRow Row { get; }

		public GridViewCell Cell { get; }
	}

	public class GridViewCellEditEndedEventArgs : RadRoutedEventArgs
	{
		public GridViewCellEditEndedEventArgs(GridViewCell cell, GridViewEditAction editAction)
		{
			Cell = cell;
			EditAction = editAction;
		}

		public GridViewCell Cell { get; }

		public GridViewEditAction EditAction { get; }
	}

	public class GridViewPreparingCellForEditEventArgs : RadRoutedEventArgs
	{
	}

	public class GridViewRowEditEndedEventArgs : RadRoutedEventArgs
	{
		public GridViewRowEditEndedEventArgs(object newData, GridViewEditAction editAction, GridViewEditOperationType editOperationType)
		{
			NewData = newData;
			EditAction = editAction;
			EditOperationType = editOperationType;
		}

		public object NewData { get; }

		public GridViewEditAction EditAction { get; }

		public GridViewEditOperationType EditOperationType { get; }
	}

	public class GridViewAddingNewEventArgs : CancelEventArgs
	{
		public object NewObject { get; set; }
	}

	public class GridViewDeletingEventArgs : CancelEventArgs
	{
	}

	public class GridViewColumnEventArgs : EventArgs
	{
		public GridViewColumnEventArgs(GridViewColumn column)
		{
			Column = column;
		}

		public GridViewColumn Column { get; }
	}

	public class GridViewSortedEventArgs : GridViewColumnEventArgs
	{
		public GridViewSortedEventArgs(GridViewColumn column) : base(column)
		{
		}
	}

	public class ColumnWidthChangedEventArgs : GridViewColumnEventArgs
	{
		public ColumnWidthChangedEventArgs(GridViewColumn column) : base(column)
		{
		}
	}

	public class ColumnWidthChangingEventArgs : GridViewColumnEventArgs
	{
		public ColumnWidthChangingEventArgs(GridViewColumn column, GridViewLength originalWidth) : base(column)
		{
			OriginalWidth = originalWidth;
		}

		public GridViewLength OriginalWidth { get; }
	}
}

namespace Telerik.Windows.Controls.GridView
{
	[ContentProperty("Columns")]
	public class GridViewDataControl : ItemsControl
	{
		private DataItemCollection items;
		private object insertedItem;

		public new DataItemCollection Items => items ?? (items = new DataItemCollection(base.Items));

		public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

		public object CurrentItem => base.Items.CurrentItem;

		public GridViewCellInfo CurrentCellInfo { get; set; }

		public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();

		public GroupDescriptorCollection GroupDescriptors { get; } = new GroupDescriptorCollection();

		public SortDescriptorCollection SortDescriptors { get; } = new SortDescriptorCollection();

		public IKeyboardCommandProvider KeyboardCommandProvider { get; set; }

		public bool AutoGenerateColumns { get; set; } = true;

		public bool CanUserResizeColumns { get; set; } = true;

		public bool CanUserResizeRows { get; set; }

		public GroupRenderMode GroupRenderMode { get; set; }

		public bool IsFilteringAllowed { get; set; } = true;

		public bool IsFilteringVisible { get; set; }

		public bool IsReadOnly { get; set; }

		public bool? IsSynchronizedWithCurrentItem { get; set; }

		public bool IsThreeStateKeySortingEnabled { get; set; }

		public Visibility RowIndicatorVisibility { get; set; }

		public bool ShowColumnHeaders { get; set; } = true;

		public event EventHandler<SelectionChangeEventArgs> SelectionChanged;

		public event EventHandler<ColumnWidthChangedEventArgs> ColumnWidthChanged;

		public event EventHandler<ColumnWidthChangingEventArgs> ColumnWidthChanging;

		public event EventHandler<GridViewColumnEventArgs> ColumnReordered;

		public event EventHandler<GridViewAddingNewEventArgs> AddingNewDataItem;

		public event EventHandler<GridViewBeginningEditRoutedEventArgs> BeginningEdit;

		public event EventHandler<GridViewCellEditEndedEventArgs> CellEditEnded;

		public event EventHandler<GridViewPreparingCellForEditEventArgs> PreparingCellForEdit;

		public event EventHandler<GridViewRowEditEndedEventArgs> RowEditEnded;

		public event EventHandler<GridViewDeletingEventArgs> Deleting;

		public event EventHandler<GridViewSortedEventArgs> Sorted;

		/// <summary>Asks the handlers of <see cref="AddingNewDataItem"/> for the new item and holds it until the edit ends.</summary>
		public void BeginInsert()
		{
			var args = new GridViewAddingNewEventArgs();
			AddingNewDataItem?.Invoke(this, args);
			insertedItem = args.Cancel ? null : args.NewObject;
		}

		public bool CommitEdit()
		{
			return EndInsert(GridViewEditAction.Commit);
		}

		public bool CancelEdit()
		{
			return EndInsert(GridViewEditAction.Cancel);
		}

		public void Rebind()
		{
			base.Items.Refresh();
		}

		public void ExpandAllGroups()
		{
		}

		public void ScrollIntoView(object item)
		{
		}

		private bool EndInsert(GridViewEditAction editAction)
		{
			if (insertedItem == null)
			{
				return false;
			}

			var newData = insertedItem;
			insertedItem = null;
			RowEditEnded?.Invoke(this, new GridViewRowEditEndedEventArgs(newData, editAction, GridViewEditOperationType.Insert));
			return true;
		}
	}

	/// <summary>Gives the commands a key press runs in a grid.</summary>
	public interface IKeyboardCommandProvider
	{
		IEnumerable<ICommand> ProvideCommandsForKey(Key key);
	}

	public class DefaultKeyboardCommandProvider : IKeyboardCommandProvider
	{
		public DefaultKeyboardCommandProvider(GridViewDataControl grid)
		{
		}

		public virtual IEnumerable<ICommand> ProvideCommandsForKey(Key key)
		{
			return new List<ICommand>();
		}
	}

	public class GridViewCell : ContentControl
	{
		public GridViewColumn Column { get; set; }

		public GridViewBoundColumnBase DataColumn => Column as GridViewBoundColumnBase;
	}

	public class GridViewRow : Control
	{
		public bool IsSelected { get; set; }

		public bool IsInEditMode { get; set; }
	}

	public class GridViewHeaderCell : ContentControl
	{
	}

	public class SortingIndicator : Control
	{
	}
}
