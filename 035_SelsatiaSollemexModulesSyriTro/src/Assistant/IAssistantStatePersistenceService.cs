namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    /// <summary>
    /// Service to save assistant state.
    /// </summary>
    internal interface IAssistantStatePersistenceService
    {

    }
}
