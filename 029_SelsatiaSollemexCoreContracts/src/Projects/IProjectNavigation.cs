/*
 * Five parameterless navigation targets: firmware settings, project, assistant, user tiles and
 * building zoom.
 */
namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    public interface IProjectNavigation
    {
        void ToFirmwareSettings();
        void ToProject();
        void ToAssistant();
        void ToUserTileView();
        void ToBuildingZoomView();
    }
}
