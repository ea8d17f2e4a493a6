/*
 * Adds a shortcut that publishes an info message through SetInfoMessageEvent, with Information as
 * the default level.
 */
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using Microsoft.Practices.ServiceLocation;

namespace Selsatia.Sollemex.Core.Extensions
{
    public static class EventAggregatorExtensions
    {
        public static void ShowInfoMessage(this IEventAggregator eventAggregator, string message, InfoMessageEventLevel level = InfoMessageEventLevel.Information)
        {
            eventAggregator.GetEvent<SetInfoMessageEvent>().Publish(new SetInfoMessageEventArgs(message, level));
        }
    }
}
