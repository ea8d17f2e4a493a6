/*
 * Groups several Prism events with their argument types. They cover shutdown, generic group
 * progress, navigation, and whether any locatable online devices exist.
 */
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Prism.Events;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
	public class GptShutdownEvent : PubSubEvent<ShutdownEventArgs>
	{
	}

	/// <summary>
	/// Prism keys events by their closed type, so each work-item type T gets a separate channel.
	/// GroupProgressChangedEvent&lt;int&gt; never reaches subscribers of a string variant.
	/// </summary>
	public class GroupProgressChangedEvent<T> : PubSubEvent<GroupProgressChangedEventArgs<T>>
	{
	}

	public class GroupProgressChangedEventArgs<T>
	{
		/// <summary>
		/// Unlike the other args here, the payload is settable after construction.
		/// </summary>
		public T WorkItem { get; set; }
	}

	public class NavigationPerformedEventArgs : SelsatiaEventArgs
	{
		public NavigationPerformedEventArgs(string navigationSource)
		{
			this.NavigationSource = navigationSource;
		}

		public string NavigationSource { get; }
	}

	public class NavigationPerformedEvent : PubSubEvent<NavigationPerformedEventArgs>, IPubSubEvent<NavigationPerformedEventArgs>
	{
	}

	/// <summary>
	/// Adds no data, so subscribers learn only that a shutdown was signalled.
	/// </summary>
	public class ShutdownEventArgs : SelsatiaEventArgs
	{
	}

	public class AnyLocatableOnlineDevicesChangedEvent : PubSubEvent<AnyLocatableOnlineDevicesChangedEventArgs>
	{
	}

	public class AnyLocatableOnlineDevicesChangedEventArgs : SelsatiaEventArgs
	{
		public AnyLocatableOnlineDevicesChangedEventArgs(bool anyLocatableDevices)
		{
			this.AnyLocatableDevices = anyLocatableDevices;
		}

		public bool AnyLocatableDevices { get; }
	}
}
