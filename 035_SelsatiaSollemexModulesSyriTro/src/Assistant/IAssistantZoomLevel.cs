/*
 * Offers zooming in and navigating back to a persisted location.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    public interface IAssistantZoomLevel
    {
        void ZoomIn();

        void NavigateToPersistedLocation();
    }
}
