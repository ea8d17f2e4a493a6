/*
 * Setting view that also names the SystemTypeEnum it belongs to.
 */
namespace Selsatia.Sollemex.Core.Contracts.ProjectSettings
{
    using System.Windows.Controls;

    public interface IProjectScopeFurtherSettingView
        : IProjectScopeSettingView
    {
        SystemTypeEnum SystemType { get; }
    }
}
