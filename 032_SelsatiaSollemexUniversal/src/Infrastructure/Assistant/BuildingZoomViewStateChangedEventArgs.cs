/*
 * Holds a level id and a selected item id, set only in the constructor. Neither is checked, so
 * either may be null.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure.Assistant
{
    public class BuildingZoomViewStateChangedEventArgs
    {
        public BuildingZoomViewStateChangedEventArgs(string currentLevelId, string selectedItemId)
        {
            CurrentLevelId = currentLevelId;
            SelectedItemId = selectedItemId;
        }

        public string CurrentLevelId { get; private set; }

        public string SelectedItemId { get; private set; }
    }
}
