/*
 * Declares the info message event and its args. The args hold the text plus a level that defaults
 * to Message. Both values are set only in the constructor.
 */
using Prism.Events;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
	public class SetInfoMessageEvent : PubSubEvent<SetInfoMessageEventArgs>
	{
	}

	public class SetInfoMessageEventArgs : SelsatiaEventArgs
	{
		public SetInfoMessageEventArgs(string infoMessage, InfoMessageEventLevel errorAvailable = InfoMessageEventLevel.Message)
		{
			this.InfoMessage = infoMessage;
			this.ErrorsAvailability = errorAvailable;
		}

		public string InfoMessage { get; private set; }

		public InfoMessageEventLevel ErrorsAvailability { get; private set; }
	}
}
