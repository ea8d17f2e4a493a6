/*
 * Saves assistant progress as three strings: step name, level id and selected item id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    internal interface IAssistantStateUpdatePerformer
    {
        void SaveProperties(string currentStepName, string currentLevelId, string currentSelectedItemId);
    }
}
