/*
 * Declares a Prism event that carries the newly selected library tab as an int, fixed at
 * construction.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using Prism.Events;

	public class LibraryTabChangedEvent : PubSubEvent<LibraryTabChangedEventArgs>
	{
	}

	public class LibraryTabChangedEventArgs : SelsatiaEventArgs
	{
		public LibraryTabChangedEventArgs(int newSelectedTab)
		{
			this.SelectedTab = newSelectedTab;
		}

		public int SelectedTab { get; }
	}
}
