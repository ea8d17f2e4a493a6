/*
 * Holds pending batch items in a list, dropping unchanged ones and collapsing items that target
 * the same batch URI. Before a feed is written, CleanUp arranges the items into a hierarchy by URI
 * containment and re-sorts them by operation type; Dequeue then hands them out from the front.
 */
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Repository
{
	internal class BatchItemQueue : IBatchItemQueue
	{
		private IList<IBatchItem> internalList = new List<IBatchItem>();

		public int Count
		{
			get
			{
				return internalList.Count;
			}
		}

		public void Clear()
		{
			internalList.Clear();
		}

		public IBatchItem Dequeue()
		{
			// First throws on an empty queue, so callers check Count before calling.
			IBatchItem batchItem = internalList.First();
			internalList.Remove(batchItem);
			return batchItem;
		}

		public void Enqueue(IBatchItem batchItem)
		{
			if ((!batchItem.ModelHasChanges()))
			{
				return;
			}
			// For a repeated URI, a pending update is replaced by the new item, which moves to the
			// end. A pending create or delete keeps its place, and the new item is dropped.
			IBatchItem firstExistingOrNull = internalList.FirstOrDefault((IBatchItem existingItem) => existingItem.BatchUri == batchItem.BatchUri);
			if (firstExistingOrNull != null)
			{
				if (firstExistingOrNull.OperationType == OperationType.UpdateEntity || firstExistingOrNull.OperationType == OperationType.UpdateAssociationLink)
				{
					internalList.Remove(firstExistingOrNull);
				}
				else
				{
					return;
				}
			}
			internalList.Add(batchItem);
		}

		private static bool BatchUriContains(IBatchItem child, IBatchItem parent)
		{
			// True when the child URI extends the parent at a path boundary: "a/b" contains
			// "a/b/c" but not "a/bc".
			return child.BatchUri.Length > parent.BatchUri.Length && child.BatchUri.StartsWith(parent.BatchUri)
				&& (parent.BatchUri.EndsWith("/") || child.BatchUri[parent.BatchUri.Length] == '/');
		}

		public void CleanUp()
		{
			HierarchicalList<IBatchItem> hierarchicalList = new HierarchicalList<IBatchItem> (BatchUriContains);
			foreach (IBatchItem current in internalList)
			{
				hierarchicalList.Add(current);
			}
			// Items that are not DeleteEntity pass the filter given to Level. Orderby is stable,
			// so items of equal OperationType keep the order Level returned.
			internalList = (from orderItem in hierarchicalList.Level(filterItem => filterItem.OperationType != OperationType.DeleteEntity)
							orderby orderItem.OperationType
							select orderItem).ToList<IBatchItem>();
		}

		public bool Any(System.Func<IBatchItem, bool> predicate = null)
		{
			if (predicate != null)
			{
				return internalList.Any(predicate);
			}
			return Count > 0;
		}

		public IEnumerable<IBatchItem> GetItems()
		{
			// Returns the live list, not a copy.
			return internalList;
		}
	}
}
