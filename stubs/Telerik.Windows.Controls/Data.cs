// Stand-in for Telerik.Windows.Data (the data layer of the Telerik grid): the group and sort
// descriptors and the item collection that the data point lists use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Controls;

namespace Telerik.Windows.Data
{
	public abstract class GroupDescriptorBase
	{
		public ListSortDirection? SortDirection { get; set; }
	}

	/// <summary>Groups the items by the value of a property path.</summary>
	public class GroupDescriptor : GroupDescriptorBase
	{
		public string Member { get; set; }
	}

	/// <summary>Groups the items by an expression and orders the groups by another.</summary>
	public class GroupDescriptor<TElement, TKey, TSortingKey> : GroupDescriptorBase
	{
		public Expression<Func<TElement, TKey>> GroupingExpression { get; set; }

		public Expression<Func<IGrouping<TKey, TElement>, TSortingKey>> GroupSortingExpression { get; set; }
	}

	public class SortDescriptor
	{
		public string Member { get; set; }

		public ListSortDirection SortDirection { get; set; }
	}

	public class GroupDescriptorCollection : ObservableCollection<GroupDescriptorBase>
	{
	}

	public class SortDescriptorCollection : ObservableCollection<SortDescriptor>
	{
	}

	/// <summary>The items a grid shows; edits go through the grid's collection view.</summary>
	public class DataItemCollection : IEnumerable<object>
	{
		private readonly ItemCollection items;

		public DataItemCollection(ItemCollection items)
		{
			this.items = items;
		}

		public void EditItem(object item)
		{
			((IEditableCollectionView)items).EditItem(item);
		}

		public void CommitEdit()
		{
			((IEditableCollectionView)items).CommitEdit();
		}

		public void Refresh()
		{
			items.Refresh();
		}

		public IEnumerator<object> GetEnumerator()
		{
			return items.Cast<object>().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
