/*
 * Prunes a set of (URI, flag) pairs. Entries are grouped by how many collection names
 * RestUriParser finds in each URI, and every entry flagged true removes all entries at greater
 * depths whose text starts with its own. Depths are processed from shallow to deep, so a removed
 * entry no longer prunes anything, and the survivors are returned flattened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.BaseSystem.ExtensionMethods;

namespace Selsatia.BaseSystem.Url
{
	public class UriFilter<TUri> where TUri : Uri
	{
		public IEnumerable<Tuple<TUri, bool>> Filter(IEnumerable<Tuple<TUri, bool>> set)
		{
			var depthMap = this.MapTUriByCollectionCount(set);
			
			// Only the depths that have entries are visited, in ascending order; an empty set
			// visits none and gives an empty result.
			foreach (var depth in depthMap.Keys.OrderBy(key => key).ToList())
			{
				// The flagged entries are copied to a list first because DeleteChildrenOf edits
				// the lists in the map.
				depthMap[depth]
					.Where(tuple => tuple.Item2)
					.ToList()
					.Foreach(url => DeleteChildrenOf(url.Item1, depth, depthMap));
			}

			return depthMap.Values.SelectMany(lists => lists);
		}

		private void DeleteChildrenOf(TUri url, int currentDepth, IDictionary<int, IList<Tuple<TUri, bool>>> map)
		{
			map.Where(kvp => kvp.Key > currentDepth)
				.Select(kvp => new Tuple<int, IEnumerable<Tuple<TUri, bool>>>(kvp.Key,
					kvp.Value.Where(tuple => tuple.Item1.ToString().StartsWith(url.ToString())).ToList()))
				.ToList()
				.Foreach(item =>
				{
					item.Item2.Foreach(tuple => map[item.Item1].Remove(tuple));
				});
		}

		private IDictionary<int, IList<Tuple<TUri, bool>>> MapTUriByCollectionCount(IEnumerable<Tuple<TUri, bool>> urls)
		{
			var map = new Dictionary<int, IList<Tuple<TUri, bool>>>();
			urls.GroupBy(t => RestUri.FromUri(t.Item1).Collections().Count()).Foreach(@group => map.Add(@group.Key, @group.ToList()));
			return map;
		}
	}
}
