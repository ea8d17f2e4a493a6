namespace Selsatia.Sollemex.Universal.Collections
{
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using Selsatia.Sollemex.Universal.Interfaces;
	using Selsatia.Sollemex.Universal.Interfaces.Helper;

	/// <summary>
	/// Factory to pass on the different parameters required to create a new item collection.
	/// </summary>
	public interface ISynchronizedCollectionFactory
	{
		/// <summary>
		/// Observe and For return a factory so the settings can be chained ahead of Create, e.g.
		/// Observe(changes).For(models).Create(id, sourceId).
		/// </summary>
		ISynchronizedCollectionFactory Observe(INotifyCollectionChanged observedCollection);

		ISynchronizedCollectionFactory For(IEnumerable<IServiceObject> associatedModels);

		/// <summary>
		/// Creates the specified id.
		/// </summary>
		/// <param name="id">The id of the owner collection.</param>
		/// <param name="sourceId">The id of the collection source whose data is to be mirrored in the new collection.</param>
		/// <returns>Returns the new mirrored <see cref="ISynchronizedCollection{IServiceObject}"/> instance.</returns>
		ISynchronizedCollection<IServiceObject> Create(IIdObject id, IIdObject sourceId);
	}
}
