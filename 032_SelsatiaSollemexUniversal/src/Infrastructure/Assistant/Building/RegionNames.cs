/*
 * Names the UI regions of the building assistant step as string constants, so views and navigation
 * code share one spelling for each region.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure.Assistant.Building
{
    public static class RegionNames
    {
        public const string Library = "AssistantBuildingLibrary";
        public const string Details = "AssistantBuildingDetails";
        public const string Header = "AssistantBuildingHeader;";
        public const string Navigation = "AssistantBuildingNavigation";
    }
}
