/*
 * Four string constants for assistant scene regions. This is a different type from the other
 * RegionNames and is chosen by namespace.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure.Assistant.SceneConfiguration
{
    public class RegionNames
    {
        public const string Building = "AssistantSceneConfigurationBuilding";

        public const string Details = "AssistantSceneConfigurationDetails";

        public const string Navigation = "AssistantSceneConfigurationNavigation";

        public const string Header = "AssistantSceneConfigurationHeader";        
    }
}
