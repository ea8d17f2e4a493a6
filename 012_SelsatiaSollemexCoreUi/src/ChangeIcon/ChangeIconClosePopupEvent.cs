/*
 * Pub-sub event that the icon picker publishes after saving; change-icon popups close on it.
 */
namespace Selsatia.Sollemex.Core.Ui.ChangeIcon
{
    using Selsatia.Sollemex.Universal.Infrastructure;

    using global::Prism.Events;

    public class ChangeIconClosePopupEvent : PubSubEvent<SelsatiaEventArgs>
    {
    }
}
