/*
 * Keeps the items of a source collection that pass a filter, re-filtering whenever the source
 * changes or any public property of an item reports a change.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Universal.Collections
{
	public class SelsatiaPropertyFilteredObservableCollection<TItem> : SelsatiaObservableCollection<TItem> where TItem : class, INotifyPropertyChanged
	{
		/// <summary>
		/// Computed once per instance from the public instance properties of TItem.
		/// </summary>
		private readonly string[] itemPropertyNames = typeof(TItem).GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty).Select(property => property.Name).ToArray();

		public SelsatiaPropertyFilteredObservableCollection(Predicate<TItem> filter, IObservableCollection<TItem> unfilteredCollection)
		{
			SetupListeningEvents(filter, unfilteredCollection);
		}
	
		void
		SetupListeningEvents(Predicate<TItem> filter, IObservableCollection<TItem> sourceCollection)
		{
			// A source change reruns the whole setup, re-observing the new item set; a property
			// change only re-filters.
			void WhenChanged(NotifyCollectionChangedEventArgs a) => SetupListeningEvents(filter, sourceCollection);
			void FilterOnChange(TItem a) => FilterItems(filter, sourceCollection);

			// Emptied before new observers are registered with this collection.
			WeakEventListenerCollection.Clear();

			new CollectionObserverFactory()
				.Observe(sourceCollection)
				.OnChangeDo(WhenChanged)
				.Register(this);

			foreach(var item in sourceCollection)
			{
				// One observer per item per property: 3 items with 4 properties register 12.
				foreach(var propertyName in itemPropertyNames)
				{
					PropertyObserverFactory
						.CreateStatic(item, propertyName, FilterOnChange, false)
						.Register(this);
				}
			}
			// initialCall lets an empty source clear this collection without computing the
			// difference.
			FilterItems(filter, sourceCollection, true);
		}

		void
		FilterItems(Predicate<TItem> filter, IObservableCollection<TItem> sourceCollection, bool initialCall = false)
		{
			if (initialCall && !sourceCollection.Any())
			{
				Clear();
				return;
			}
			
			//HINT: enumeration happens multiple times without calling .ToArray(), which leads to illegal collection modification exception.
			var containingItems = sourceCollection.Where(item => filter(item)).ToArray();
			// Only the difference is applied: if Items is {A, B} and matches are {B, C}, A is
			// removed and C added, leaving B in place.
			var removingItems = Items.Where(item => !containingItems.Contains(item)).ToArray();
			var addingItems = containingItems.Where(item => !Items.Contains(item)).ToArray();
			
			RemoveRange(removingItems);
			AddRange(addingItems);
		}		
	}	
}
