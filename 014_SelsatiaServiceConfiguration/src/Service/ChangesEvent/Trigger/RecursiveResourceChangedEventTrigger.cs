/*
 * Matches any change at or below a relative url, so one subscription covers a whole subtree of
 * resources. IsInSubtree holds the path rule and is used by Match for both entity or collection
 * events and the ends of association events.
 */
using System;
using System.Linq;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.Event.Args;

namespace Selsatia.Service.Configuration.Service.ChangesEvent.Trigger {
	public class RecursiveResourceChangedEventTrigger : IResourceChangedEventTrigger {
		private readonly string relativeTriggerUrl;

		public RecursiveResourceChangedEventTrigger(RestUri triggerUrl) {
			if (triggerUrl == null) {
				throw new ArgumentNullException("triggerUrl");
			}

			// Only relative urls are accepted, because event urls are compared after their base is
			// stripped.
			if (triggerUrl.IsAbsoluteUri) {
				throw new ArgumentException("triggerUri must be a relative uri");
			}

			TriggerUrl = triggerUrl;

			relativeTriggerUrl = triggerUrl.ToString().ToLowerInvariant();
		}

		public RestUri TriggerUrl { get; private set; }

		/// <summary>
		/// Requires a case-insensitive prefix match that ends on a path boundary. With trigger
		/// "a/b", the urls "a/b", "a/b/c" and "a/b?x" match and "a/bc" does not. A trigger ending
		/// in "/" accepts any url with that prefix.
		/// </summary>
		private bool IsInSubtree(string url) {
			var lowered = url.ToLowerInvariant();
			if (!lowered.StartsWith(relativeTriggerUrl)) {
				return false;
			}
			if (lowered.Length == relativeTriggerUrl.Length || relativeTriggerUrl.EndsWith("/")) {
				return true;
			}
			var next = lowered[relativeTriggerUrl.Length];
			return next == '/' || next == '?';
		}

		public bool Match(ResourceChangedEventArgs args) {
			if (args is EntityChangedEventArgs || args is CollectionResetEventArgs) {
				return IsInSubtree(args.Url.TrimBase());
			}

			var associationArgs = args as AssociationChangedEventArgs;

			// An association with null Ends never matches. Otherwise one end inside the subtree is
			// enough.
			if (associationArgs != null && associationArgs.Association.Ends != null) {
				return associationArgs.Association.Ends.Any(end => IsInSubtree(end.Href.TrimBase()));
			}

			return false;
		}
	}
}
