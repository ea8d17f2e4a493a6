/*
 * Switches the assistant off or on, or closes it.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    internal interface IAssistantSwitchService
    {
        void DeactivateAssistant();

        void ActivateAssistant();

        void CloseAssistant();
    }
}
