/*
 * Holds constant view name strings, each identical to its field name.
 */
namespace Selsatia.Sollemex.Modules.KnxDevices
{
    public class ViewNames
    {
        public const string KnxContainer = "KnxContainer";
        public const string BuildingZoomHeaderView = "BuildingZoomHeaderView";
    }
}
