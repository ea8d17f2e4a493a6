/*
 * Builds a filtered collection over an observable source and wires a CollectionSynchronizer to it.
 * Both paths set the observer before calling Initialize, which fills the collection from the
 * source. CreateStatic constructs everything directly, while Create resolves the collection and
 * synchronizer through the injected generic factory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using Autofac;
using Autofac.Core;

using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Collections
{
	public class
	FilteredCollectionFactory :
		IFilteredCollectionFactory
	{
		 public
		FilteredCollectionFactory( IGenericFactory genericFactory )
		{
			this.genericFactory = genericFactory;
		}

		/// <summary>
		/// Uses a weak change-event provider and passes no filter to the synchronizer.
		/// </summary>
		public static IFilteredCollection<T>
		CreateStatic<T>( IObservableCollection sourceCollection, Predicate<T> filter )
		{
			var collection = new FilteredCollection<T>( sourceCollection, filter );
			var observer = new CollectionSynchronizer<T>( sourceCollection, collection, new WeakCollectionChangeEventManagerProvider() );
			collection.SetObserver( observer );
			collection.Initialize();
			return collection;
		}

		public IFilteredCollection<T>
		Create<T>( IObservableCollection sourceCollection, Predicate<T> filter )
		{
			// Autofac matches each TypedParameter by its declared type, so these must equal the
			// constructor's parameter types, IEnumerable and Predicate<T>, not the source's
			// runtime type.
			var parameters =
				new Parameter[]
				{
					new TypedParameter( typeof ( IEnumerable ), sourceCollection ),
					new TypedParameter( typeof ( Predicate<T> ), filter )
				};
			var collection = genericFactory.Create<IFilteredCollection<T>>( parameters );

			// The same source is offered as INotifyCollectionChanged and the new collection as
			// ICollection<T>, so the synchronizer's constructor must ask for those types.
			var observerParams =
				new Parameter[]
				{
					new TypedParameter(typeof (INotifyCollectionChanged), sourceCollection),
					new TypedParameter(typeof (ICollection<T>), collection),
					new TypedParameter(typeof (Predicate<T>), filter) 
                };
			var observer = genericFactory.Create<CollectionSynchronizer<T>>( observerParams );
			collection.SetObserver( observer );
			collection.Initialize();
			return collection;
		}

		private readonly IGenericFactory genericFactory;
	}
}
