using System.Collections.Concurrent;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
	/// <summary>
	/// Holds the model collections read from the service, keyed by their uri.
	/// </summary>
	public class ModelCollectionRepository : IModelCollectionRepository
	{
		private readonly ConcurrentDictionary<string, IServiceObjectReadOnlyCollection> collections = new ConcurrentDictionary<string, IServiceObjectReadOnlyCollection>();

		public void AddModelCollection(string key, IServiceObjectReadOnlyCollection collection)
		{
			collections[key] = collection;
		}

		public IServiceObjectReadOnlyCollection GetCachedModelCollection(string key)
		{
			IServiceObjectReadOnlyCollection result;
			collections.TryGetValue(key ?? string.Empty, out result);
			return result;
		}

		public void RemoveCollection(IServiceObjectReadOnlyCollection modelCollection)
		{
			foreach (var pair in collections.Where(pair => ReferenceEquals(pair.Value, modelCollection)).ToList())
			{
				IServiceObjectReadOnlyCollection removed;
				collections.TryRemove(pair.Key, out removed);
			}
		}

		public void Reset()
		{
			collections.Clear();
		}

		public IServiceObject GetServiceObject(IIdObject entityId)
		{
			return collections.Values.Select(collection => collection[entityId]).FirstOrDefault(serviceObject => serviceObject != null);
		}

		/// <summary>
		/// Removes the object from every cached collection that holds it; true when one did.
		/// </summary>
		public bool RemoveServiceObjectFromCollection(IServiceObject toDelete)
		{
			bool removed = false;
			foreach (var collection in collections.Values.OfType<IServiceObjectCollection>())
			{
				removed |= collection.Remove(toDelete);
			}

			return removed;
		}
	}
}
