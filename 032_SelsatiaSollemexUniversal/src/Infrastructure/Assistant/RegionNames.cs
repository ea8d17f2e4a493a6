/*
 * Names the top, middle, header and bottom regions of the assistant shell; the header constant's
 * value lacks the Assistant prefix that the other three values share.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure.Assistant
{
    public static class RegionNames
    {
        public const string TopRegion = "AssistantTopRegionBreadCrumb";
        public const string MiddleRegion = "AssistantMiddleRegion";
        public const string HeaderRegion = "KnxContentHeaderRegion";
        public const string AssistantBottomRegion = "AssistantBottomRegion";
    }
}
