using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;

namespace Sollemex.VisuModule.Editor.Contracts.Public
{
   /// <summary>
   /// The project setting that switches the visualization editor on (IsActive); the editor's tile
   /// reads it as its application setting.
   /// </summary>
   public interface IVisuEditorSettingsModel : IModuleSettingsModel, IApplicationSettingsModel
   {
      new bool IsActive { get; set; }
   }
}
