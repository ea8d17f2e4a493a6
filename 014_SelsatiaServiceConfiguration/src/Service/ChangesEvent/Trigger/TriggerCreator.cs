/*
 * Picks and builds the matching trigger kind for a subscribed url. The base is stripped from the
 * url first. A recursive request always yields a subtree trigger. Otherwise, a collection url is
 * looked up in the data model to tell association collections from ordinary ones, and any other
 * url gets an entity trigger.
 */
using System;
using Selsatia.BaseSystem.Rest;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.DataModel;
using Selsatia.Service.Configuration.Service.DataModel;

namespace Selsatia.Service.Configuration.Service.ChangesEvent.Trigger {
	public class TriggerCreator : ITriggerCreator {
		private readonly IDataModelService dataModelService;
		private readonly ITriggerFactory factory;

		public TriggerCreator(IDataModelService dataModelService, ITriggerFactory factory) {
			this.dataModelService = dataModelService;
			this.factory = factory;
		}

		public IResourceChangedEventTrigger Create(RestUri url, bool recursive) {
			IResourceChangedEventTrigger trigger;

			// Every factory call below receives this trimmed url, not the original.
			RestUri trimmedUri = url.TrimmedBaseUri();

			if (recursive) {
				trigger = factory.CreateRecursiveResourceChangedTrigger(trimmedUri);	
			} else {
				if (trimmedUri.Type == RestUriParser.ResourceType.CollectionUri) {
					// The data model for the url is asked for the collection. Only an
					// AssociationCollection leads to an association trigger carrying its uid;
					// anything else falls back to a plain collection trigger.
					var collection = dataModelService.Get(trimmedUri).GetCollection(trimmedUri.ToString()) as AssociationCollection;

					if (collection != null) {
						trigger = factory.CreateAssociationChangedTrigger(trimmedUri, collection.AssociatonUid);	
					} else {
						trigger = factory.CreateCollectionChangedTrigger(trimmedUri);
					}
				} else {
					trigger = factory.CreateEntityTrigger(trimmedUri);
				}
			}

			return trigger;
		}
	}
}
