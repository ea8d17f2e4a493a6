/*
 * Caches service objects in a concurrent dictionary keyed by the string id of their IIdObject, so
 * lookups, adds and removals can run from several threads.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
	public class ModelRepository : IModelRepository
	{
		private readonly ConcurrentDictionary<string, IServiceObject> modelDictionary;

		public ModelRepository()
		{
			this.modelDictionary = new System.Collections.Concurrent.ConcurrentDictionary<string, Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject>();
		}

		public IServiceObject GetCachedModel(IIdObject idObject)
		{
			return GetCachedModel(idObject.Id);
		}

		public IServiceObject GetCachedModel(string id)
		{
			IServiceObject result;
			// A missing id leaves result null, and null is returned.
			modelDictionary.TryGetValue(id, out result);
			return result;
		}

		public void Reset()
		{
			modelDictionary.Clear();
		}

		public void Remove(IIdObject idObject)
		{
			IServiceObject obj;
			modelDictionary.TryRemove(idObject.Id, out obj);
		}

		public void Add(IServiceObject serviceObject)
		{
			// TryAdd leaves an existing entry in place, so adding a second object with the same id
			// keeps the first one.
			modelDictionary.TryAdd(serviceObject.Id.Id, serviceObject);
		}

		public bool Contains(IIdObject idObject)
		{
			return modelDictionary.ContainsKey(idObject.Id);
		}

		public IEnumerable<IServiceObject> GetAll()
		{
			// ConcurrentDictionary.Values returns a snapshot, so later adds or removals do not
			// show in it.
			return modelDictionary.Values;
		}
	}
}
