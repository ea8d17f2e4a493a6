/*
 * Routes change and property notifications through Dispatch.Action instead of raising them
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Threading;
using Selsatia.Sollemex.Universal.Helper;
using System.ComponentModel;

namespace Selsatia.Sollemex.Universal.Collections
{
	public class SelsatiaObservableViewModelCollection<T> : SelsatiaObservableCollection<T>
	{
		public SelsatiaObservableViewModelCollection(List<T> list)
			: base(list)
		{
		}

		public SelsatiaObservableViewModelCollection(IEnumerable<T> collection)
			: base(collection)
		{
		}

		public SelsatiaObservableViewModelCollection()
		{
		}

		/// <summary>
		/// The base event is raised inside the delegate, so when subscribers see it depends on how
		/// Dispatch.Action runs delegates at Normal priority.
		/// </summary>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
            Dispatch.Action(new Action(() => base.OnCollectionChanged(e)), DispatcherPriority.Normal, true);
		}

		protected override void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			Dispatch.Action(new Action(() => base.OnPropertyChanged(e)), DispatcherPriority.Normal, true);
		}
	}	
}
