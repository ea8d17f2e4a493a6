/*
 * Region name constants for the user assistant step, which has library, details and navigation
 * regions but no header.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure.Assistant.User
{
    public static class RegionNames
    {
        public const string Library = "AssistantUserLibrary";
        public const string Details = "AssistantUserDetails";
        public const string Navigation = "AssistantUserNavigation";
    }
}
