/*
 * Scope item view model tied to one SystemTypeEnum value.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    public interface IProjectScopeSystemSettingViewModel
        :
        IProjectScopeItemViewModel
    {
        SystemTypeEnum SystemType { get; }
    }
}
