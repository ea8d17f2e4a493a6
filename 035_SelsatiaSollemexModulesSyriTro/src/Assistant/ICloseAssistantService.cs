/*
 * Performs closing of the assistant through one parameterless Execute call.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    public interface ICloseAssistantService
    {
        void Execute();
    }
}
