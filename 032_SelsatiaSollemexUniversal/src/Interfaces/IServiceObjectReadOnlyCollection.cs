using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Universal.Interfaces
{
	/// <summary>
	/// This interface is implemented by collections of <see cref="IServiceObject"/>.
	/// For the id structure of such a collection, see <see cref="IIdObject"/>.
	/// </summary>
	public interface IServiceObjectReadOnlyCollection : IObservableCollection<IServiceObject>
	{
		/// <summary>
		/// Gets the id of the collection.
		/// </summary>
		IIdObject Id { get; }

		/// <summary>
		/// Gets the <see cref="IServiceObject"/> by the specified id.
		/// </summary>
		/// <value>
		/// The <see cref="IServiceObject"/>.
		/// </value>
		/// <param name="id">The id.</param>
		/// <returns>The item with the requested ID (or null).</returns>
		IServiceObject this[IIdObject id] { get; }
	}
}
