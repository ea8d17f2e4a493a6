using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Modules.KnxDevices.Interfaces
{
  /// <summary>
  /// Interface for the KNX ViewModel
  /// </summary>
  public interface IKnxSettingsViewModel : IProjectScopeSystemSettingViewModel
  {
    /// <summary>
    /// Get-only, so this contract never lets callers replace the settings model.
    /// </summary>
    IKnxSystemSettingsModel SystemSettingsModel { get; } 
  }
}
