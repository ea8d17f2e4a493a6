/*
 * Disposes any object in three steps: its disposable elements, then the object itself, then
 * clearing it if it is a list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Universal.Collections
{
	public class
	Disposer :
		IDisposer
	{
		/// <summary>
		/// The order matters: elements are disposed while still reachable, before the collection
		/// disposes itself and is emptied. Non-enumerable, non-disposable or non-list inputs skip
		/// the matching step.
		/// </summary>
		public static void
		Dispose<T>( T disposable )
		{
			DisposeItems( ( disposable as IEnumerable )?.OfType<IDisposable>() );
			DisposeCollection( disposable as IDisposable );
			ClearCollection( disposable as IList );
		}

		/// <summary>
		/// Instance entry point for IDisposer; it only forwards to the static Dispose.
		/// </summary>
		public void
		DisposeTree<T>( T dispable )
		{
			Dispose( dispable );
		}

		 private static void
		DisposeItems( IEnumerable<IDisposable> items )
		{
			if ( items != null )
				items.ForEach( d => d.Dispose() );
		}

		 private static void
		DisposeCollection( IDisposable collection )
		{
			collection?.Dispose();
		}

		 private static void
		ClearCollection( IList collection )
		{
			collection?.Clear();
		}
	}
}
