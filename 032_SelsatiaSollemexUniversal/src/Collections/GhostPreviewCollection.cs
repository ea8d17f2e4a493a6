/*
 * Wraps an observable collection of positionable items and can insert one shared GhostItem as a
 * preview slot. The ghost's index is set before it is added, and first/last lookups order by
 * SmartIndex and skip the ghost.
 */
using System.Linq;

using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Universal.Collections
{
	public class GhostPreviewCollection : PositionableWrapperCollection, IGhostPreviewCollection
	{
		/// <summary>
		/// One instance is reused, so at most one ghost can be present.
		/// </summary>
		private readonly GhostItem ghost = new GhostItem();

		public GhostPreviewCollection( IObservableCollection observableCollection )
			: base( observableCollection )
		{
		}

		public ISmartIndex
		GhostIndex => ghost.SmartIndex;

		public bool
		HasActiveGhost()
		{
			return this.Any( s => s is GhostItem );
		}

		public void
		AddGhost( ISmartIndex index )
		{
			// A second call while the ghost is present leaves the ghost and its index untouched.
			if ( HasActiveGhost() )
				return;
			ghost.SmartIndex.Value = index.Value;
			Add( ghost );
		}

		public void
		AddGhostAtFirstPosition()
		{
			var first = GetFirst();
			// With no lower neighbour and the first real item as upper, the ghost's index is
			// computed before it is added.
			ghost.SmartIndex.SetNewIndex( null, first );
			// Passing the ghost's own index makes the value copy in AddGhost assign it to itself.
			AddGhost( ghost.SmartIndex );
		}

		public void
		AddGhostAtLastPosition()
		{
			var last = GetLast();
			ghost.SmartIndex.SetNewIndex( last, null );
			AddGhost( ghost.SmartIndex );
		}

		public void
		RemoveGhost()
		{
			Remove( ghost );
		}

		public IPositionable
		GetFirst()
		{
			// OrderBy needs SmartIndex values that can be compared; with no real items this
			// returns null.
			return
				this.OrderBy( item => item.SmartIndex ).FirstOrDefault( item => !( item is GhostItem ) );
		}

		public IPositionable
		GetLast()
		{
			return
				this.OrderBy( item => item.SmartIndex ).LastOrDefault( item => !( item is GhostItem ) );
		}

		#region IList<IPositionable> Members

		/// <summary>
		/// Explicit interface calls are routed to this class's Add, Clear and Remove.
		/// </summary>
		void
		 System.Collections.Generic.ICollection<IPositionable>.Add( IPositionable item )
		{
			Add( item );
		}

		void
		 System.Collections.Generic.ICollection<IPositionable>.Clear()
		{
			Clear();
		}

		bool
		 System.Collections.Generic.ICollection<IPositionable>.Remove( IPositionable item )
		{
			return Remove( item );
		}

		#endregion
	}
}
