/*
 * Builds each trigger kind through one method each, so callers such as TriggerCreator can be given
 * a replacement factory. The argument checks, and any exceptions they throw, come from the trigger
 * constructors.
 */
using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Service.ChangesEvent.Trigger {
	public class TriggerFactory : ITriggerFactory {
		public IResourceChangedEventTrigger CreateEntityTrigger(RestUri url) {
			return new EntityChangedEventTrigger(url);
		}

		public IResourceChangedEventTrigger CreateRecursiveResourceChangedTrigger(RestUri url) {
			return new RecursiveResourceChangedEventTrigger(url);
		}

		public IResourceChangedEventTrigger CreateCollectionChangedTrigger(RestUri url) {
			return new CollectionChangedEventTrigger(url);
		}

		public IResourceChangedEventTrigger CreateAssociationChangedTrigger(RestUri url, string associatonUid) {
			return new AssociationChangedEventTrigger(url, associatonUid);
		}
	}
}
