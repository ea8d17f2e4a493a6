/*
 * Lets building zoom view navigation events be subscribed and unsubscribed on demand.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IBuildingZoomViewNavigationEventSubscription
    {
        void Subscribe();
        void Unsubscribe();
    }
}
