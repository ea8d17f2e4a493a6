namespace Sollemex.LegacyModule.Building.ViewModel
{
    /// <summary>
    /// Names of the views the nested view incarnator navigates to: the names the views are registered under.
    /// </summary>
    public static class RegionView
    {
        public const string BuildingZoom = "BuildingZoomView";

        public const string TipsAndTricks = "TipsAndTricksView";
    }
}
