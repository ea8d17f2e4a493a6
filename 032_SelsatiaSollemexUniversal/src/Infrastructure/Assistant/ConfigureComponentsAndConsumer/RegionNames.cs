/*
 * Region name constants for the configure-components-and-consumer assistant step, which has a
 * Building region where its siblings have a Library region; the string value, not the constant
 * name, is what identifies the region.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure.Assistant.ConfigureComponentsAndConsumer
{
    public static class RegionNames
    {
        public const string Building = "AssistantConfigureComponentsAndConsumerBuilding";
        public const string Details = "AssistantConfigureComponentsAndConsumerDetails";
        public const string Navigation = "AssistantConfigureComponentsAndConsumerNavigation";
        public const string Header = "AssistantConfigureComponentsAndConsumerHeader";
    }
}
