/*
 * Matches entity-changed and collection-reset events whose url equals one trigger url. The trigger
 * url's base is stripped and it is lower-cased once in the constructor. Match then applies the
 * same treatment to each event's url and compares the two strings exactly.
 */
using System;
using System.Globalization;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Service.ChangesEvent.Trigger {
	public class EntityChangedEventTrigger : IResourceChangedEventTrigger {
		private readonly string relativeTriggerUri;

		public EntityChangedEventTrigger(RestUri triggerUrl) {
			if (triggerUrl == null) {
				throw new ArgumentNullException("triggerUrl");
			}

			TriggerUrl = triggerUrl;

			// The url type is not checked here, so any url whose stripped form equals an event url
			// will match.
			relativeTriggerUri = triggerUrl.TrimBase().ToLower(CultureInfo.InvariantCulture);
		}

		public RestUri TriggerUrl { get; private set; }

		public bool Match(ResourceChangedEventArgs args) {
			if (args is EntityChangedEventArgs || args is CollectionResetEventArgs) {
				// Other event kinds, association events among them, never match.
				return relativeTriggerUri.Equals(args.Url.TrimBase().ToLower(CultureInfo.InvariantCulture));
			}

			return false;
		}
	}
}
