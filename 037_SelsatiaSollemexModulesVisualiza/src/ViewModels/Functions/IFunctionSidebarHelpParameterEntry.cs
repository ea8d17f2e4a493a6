/*
 * Compares a help parameter entry with a parameter by identity or by content, optionally within
 * one parameter set.
 */
namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    public interface IFunctionSidebarHelpParameterEntry
    {
        bool IdentifierEquals(Core.Contracts.Parameter.IParameterModel parameter, string parameterSet = null);
        bool ContentEquals(Core.Contracts.Parameter.IParameterModel parameter, string parameterSet = null);
    }
}
