/*
 * Decides whether a resource-change event concerns one association of one entity. The constructor
 * takes a trigger url whose parent must address an entity, and stores that entity url in lower
 * case. Match accepts only association events that carry the stored association uid and have at
 * least one end pointing at that entity.
 */
using System;
using System.Linq;
using Selsatia.BaseSystem.Rest;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Service.ChangesEvent.Trigger {
	internal class AssociationChangedEventTrigger : IResourceChangedEventTrigger {
		private readonly string entityUrlLower;
		private readonly string associationUid;

		public AssociationChangedEventTrigger(RestUri triggerUrl, string associationUid) {
			if (triggerUrl == null) {
				throw new ArgumentNullException("triggerUrl");
			}

			if (string.IsNullOrEmpty(associationUid)) {
				throw new ArgumentException("associationUid");
			}

			TriggerUrl = triggerUrl;
			this.associationUid = associationUid;

			var entityUrl = triggerUrl.ParentResourceUrl;

			// Rejects trigger urls whose parent is not an entity, so entityUrlLower always names
			// an entity.
			if (entityUrl.Type != RestUriParser.ResourceType.EntityUri) {
				throw new ArgumentException("triggerUrl parent resource does not address an entity!");
			}

			entityUrlLower = entityUrl.ToString().ToLowerInvariant();
		}

		public RestUri TriggerUrl { get; private set; }

		public bool Match(ResourceChangedEventArgs args) {
			var associationArgs = args as AssociationChangedEventArgs;

			if (associationArgs != null) {
				// The uid comparison is case-sensitive, while the end urls below are compared
				// case-insensitively.
				if (associationArgs.Association.AssociationUid.Equals(associationUid)) {
					// Each end's href has its base stripped and is lower-cased before comparison,
					// so one matching end is enough.
					return associationArgs.Association.Ends.Any(end => end.Href.TrimBase().ToLowerInvariant().Equals(entityUrlLower));
				}
			}

			return false;
		}
	}
}
