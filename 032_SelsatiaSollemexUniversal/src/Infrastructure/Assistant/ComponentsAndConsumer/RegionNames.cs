/*
 * Region name constants for the components-and-consumer assistant step, with the same Library,
 * Details, Navigation and Header set as the sibling assistant steps.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure.Assistant.ComponentsAndConsumer
{
    public static class RegionNames
    {
        public const string Library = "AssistantComponentsAndConsumerLibrary";
        public const string Details = "AssistantComponentsAndConsumerDetails";
        public const string Navigation = "AssistantComponentsAndConsumerNavigation";
        public const string Header = "AssistantComponentsAndConsumerHeader";
    }
}
