/*
 * Matches change events that affect one entity collection. The trigger url must address a
 * collection and is stored in lower case. An entity event is matched through the collection that
 * contains the entity, and a collection-reset event is matched through its own url.
 */
using System;
using System.Globalization;
using Selsatia.BaseSystem.Rest;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Service.ChangesEvent.Trigger {
	public class CollectionChangedEventTrigger : IResourceChangedEventTrigger {
		private readonly string relativeTriggerUrl;

		public CollectionChangedEventTrigger(RestUri triggerUrl) {
			if (triggerUrl == null) {
				throw new ArgumentNullException("triggerUrl");
			}

			// Only collection urls are accepted, so the stored string is always a collection path.
			if (triggerUrl.Type != RestUriParser.ResourceType.CollectionUri) {
				throw new ArgumentException("triggerUrl must address an entity collection!");
			}
			
			this.TriggerUrl = triggerUrl;

			relativeTriggerUrl = triggerUrl.ToString().ToLower(CultureInfo.InvariantCulture);
		}

		public RestUri TriggerUrl { get; private set; }

		public bool Match(ResourceChangedEventArgs args) {
			if ((args is EntityChangedEventArgs) || (args is CollectionResetEventArgs)) {
				// For an entity url, the parent resource (its collection) is compared. Any other
				// url is compared after its base is stripped. Both sides are lower-cased, so the
				// match ignores case.
				return relativeTriggerUrl.Equals(args.Url.Type == RestUriParser.ResourceType.EntityUri
					? args.Url.TrimmedBaseUri().ParentResourceUrl.ToString().ToLower()
					: args.Url.TrimBase().ToLower());
			}

			return false;
		}
	}
}
