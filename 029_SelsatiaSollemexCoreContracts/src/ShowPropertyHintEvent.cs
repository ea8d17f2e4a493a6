/*
 * Defines a Prism pub-sub event whose payload says whether a property hint should be shown; the
 * parameterless payload constructor sets ShowHint to true.
 */
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Contracts
{
	public class ShowPropertyHintEventArgs : SelsatiaEventArgs
	{
		public ShowPropertyHintEventArgs()
		{
			ShowHint = true;
		}

		public ShowPropertyHintEventArgs(bool showHint)
		{
			ShowHint = showHint;
		}

		public bool ShowHint { get; }
	}

	public class ShowPropertyHintEvent : Prism.Events.PubSubEvent<ShowPropertyHintEventArgs>
	{
	}
}
