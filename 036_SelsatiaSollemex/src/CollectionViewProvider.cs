/*
 * Hands out the WPF default collection view for a given source object through
 * CollectionViewSource.
 */
using System.ComponentModel;
using System.Windows.Data;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex
{
	public class CollectionViewProvider : ICollectionViewProvider
	{
		public ICollectionView GetDefaultView(object property)
		{
			return CollectionViewSource.GetDefaultView(property);
		}
	}
}
