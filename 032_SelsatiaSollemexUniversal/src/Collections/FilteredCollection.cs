using System;
using System.Collections;
using System.Collections.Generic;

using Selsatia.Sollemex.Universal.Interfaces.Helper;
using System.Collections.ObjectModel;
using Selsatia.Sollemex.Universal.Helper;

namespace Selsatia.Sollemex.Universal.Collections
{
	/// <summary>
	/// Represents a dynamic data collection based on the System.Collections.ObjectModel.ObservableCollection'T'
	/// that provides notifications when items get added, removed, or when the whole list is refreshed.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class
	FilteredCollection<T> : ObservableCollection<T>, IFilteredCollection<T>
	{
		/// <summary>
		/// Holds no items until Initialize runs.
		/// </summary>
		public
		FilteredCollection( IEnumerable sourceItems, Predicate<T> filter )
		{
			this.sourceItems = sourceItems;
			this.filter = filter;
		}

		 /// <summary>
		 /// This hides the base Add rather than overriding it. ICollection&lt;T&gt; calls reach it, as
		 /// the class implements IFilteredCollection&lt;T&gt; itself; calls through IList reach the base.
		 /// </summary>
		 public new void
		Add( T item )
		{
			if ( filter( item ) ) base.Add( item );
		}

		 public new bool
		Remove( T item )
		{
			return base.Remove( item );
		}

		 public void
		SetObserver( ICollectionObserver observer )
		{
			collectionObserver = observer;
		}

		 public void
		Unregister()
		{
			// SetObserver must have been called first.
			collectionObserver.Unregister();
		}

		 public void
		Initialize()
		{
				foreach ( T item in sourceItems )
					Add( item );
		}

		/// <summary>
		/// A null item is ignored. An absent item is added only if it passes the filter. A present
		/// item is removed only if it now fails.
		/// </summary>
		public void
		Refresh( T changedItem )
		{
			if ( changedItem != null )
				if ( !Contains( changedItem ) )
				{
					Add( changedItem );
				}
				else if ( !filter( changedItem ) )
				{
					Remove( changedItem );
				}
		}

		public void
		Refresh()
		{
			// Only items still in the source are revisited. Items already gone from the source
			// stay until the observer removes them.
			foreach ( T item in sourceItems )
				Refresh( item );
		}

		public void
		ChangeContext( IObservableCollection sourceItems )
		{
			// The list is emptied before the swap so that no items from the old source survive. It
			// is then refilled before the new synchronizer starts listening.
			if ( this.collectionObserver != null ) this.collectionObserver.Unregister();
			ClearItems();
			this.sourceItems = sourceItems;
			Initialize();
			var collectionObserver = new CollectionSynchronizer<T>( sourceItems, this, new WeakCollectionChangeEventManagerProvider());
			SetObserver( collectionObserver );
		}

		 private readonly Predicate<T> filter;
		 private IEnumerable sourceItems;
		 private ICollectionObserver collectionObserver;
	}
}
