/*
 * Adds a shortcut that publishes a SetInfoMessageEvent with the given message and level through a
 * Prism event aggregator, with the level defaulting to Info.
 */
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
namespace Selsatia.Sollemex.Core.Contracts
{
    public static class EventAggregatorExtensions
    {
        public static void ShowInfoMessage(this IEventAggregator eventAggregator, string message, InfoMessageEventLevel level=InfoMessageEventLevel.Info)
        {
            eventAggregator.GetEvent<SetInfoMessageEvent>().Publish(new SetInfoMessageEventArgs(message, level));
        }

    }
}
