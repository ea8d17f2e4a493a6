/*
 * Resolves a file name to a path string in one Get call.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    internal interface IAssistantLocalizedPathProvider
    {
        string Get(string fileName);
    }
}
