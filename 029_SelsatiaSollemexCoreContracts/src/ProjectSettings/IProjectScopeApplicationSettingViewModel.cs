/*
 * A project-scope item view model bound to one application type.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    public interface IProjectScopeApplicationSettingViewModel : IProjectScopeItemViewModel
    {
        ApplicationType ApplicationType { get; }
    }
}
