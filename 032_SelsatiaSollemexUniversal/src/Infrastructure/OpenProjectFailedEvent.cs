/*
 * Declares a Prism event for a failed project opening that carries a title and a message. Both
 * strings are stored exactly as given, null included.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using Prism.Events;

	public class OpenProjectFailedEvent : PubSubEvent<OpenProjectFailedEventArgs>, IPubSubEvent<OpenProjectFailedEventArgs>
	{
	}

	public class OpenProjectFailedEventArgs : SelsatiaEventArgs
	{
		public OpenProjectFailedEventArgs(string title, string message)
		{
			this.Title = title;
			this.Message = message;
		}

		public string Title { get; }
		public string Message { get; }
	}
}
