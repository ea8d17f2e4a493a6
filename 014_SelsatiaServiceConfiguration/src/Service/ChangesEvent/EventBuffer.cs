/*
 * Keeps a rolling, time-ordered buffer of resource-change events and lets callers read back the
 * ones newer than a given time. HandleEvents sorts each incoming bundle by change time, first
 * drops buffered events that fall more than MaxTimestampDiff behind the bundle's newest event,
 * then appends the bundle's events. GetNewerThan scans the buffer on demand and returns a separate
 * list of the matching entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.BaseSystem.ExtensionMethods;
using Selsatia.Service.Configuration.Event.Args;
using Selsatia.Service.Configuration.Handler.ChangesEvent.DateOrderedList;

namespace Selsatia.Service.Configuration.Service.ChangesEvent {
	public class EventBuffer : IEventBuffer {
		/// <summary>
		/// Keyed by each event's ChangedTime; the buffer delegates ordering and pruning to this
		/// list.
		/// </summary>
		private readonly IDateOrderedList<EventBufferItem> list;

		public EventBuffer(TimeSpan maxTimestampDiff, IDateOrderedList<EventBufferItem> list) {
			this.list = list;

			MaxTimestampDiff = maxTimestampDiff;
		}

		public TimeSpan MaxTimestampDiff {
			get;
			private set;
		}

		public void HandleEvents(IEventCollection eventCollection) {
			// An empty collection makes the following Last() throw InvalidOperationException, so
			// every bundle needs at least one event.
			var sortedEventCollection = eventCollection.OrderBy(arg => arg.ChangedTime).ToList();
			var lastBundleEventTimestamp = sortedEventCollection.Last().ChangedTime;

			// remove all events older than the newest timestamp of the bundle minus the maximum timestamp difference
			if (DateTime.MinValue.Add(MaxTimestampDiff) < lastBundleEventTimestamp) {
				list.RemoveOlder(lastBundleEventTimestamp - MaxTimestampDiff);
			}

			// Each event is wrapped together with the bundle's Source and added in ascending time
			// order.
			sortedEventCollection.Foreach(ev => list.Add(ev.ChangedTime, new EventBufferItem(eventCollection.Source, ev)));
		}

		public IEnumerable<KeyValuePair<DateTime, EventBufferItem>> GetNewerThan(DateTime than) {
			var newerEvents = new List<KeyValuePair<DateTime, EventBufferItem>>();

			foreach(var pair in list) {
				// Both sides are compared as UTC ticks, so values of different DateTime kinds
				// compare by instant. The comparison is strict, so an event stamped exactly at
				// 'than' is left out.
				if (pair.Key.ToUniversalTime().Ticks > than.ToUniversalTime().Ticks) {
					newerEvents.Add(pair);
				}
			}

			return newerEvents;
		}
	}

	public class EventBufferItem {
		/// <summary>
		/// Only the event is required; the source is stored as given.
		/// </summary>
		public EventBufferItem(EventSource source, ResourceChangedEventArgs changedEvent) {
			if (changedEvent == null) {
				throw new ArgumentNullException("changedEvent");
			}

			Event = changedEvent;
			Source = source;
		}

		public EventSource Source {
			get;
			set;
		}

		public ResourceChangedEventArgs Event {
			get;
			set;
		}
	}
}
