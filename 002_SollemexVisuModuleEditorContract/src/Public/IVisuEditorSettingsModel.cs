using Selsatia.Sollemex.Core.Contracts.ModuleSettings;

namespace Sollemex.VisuModule.Editor.Contracts.Public
{
   /// <summary>
   /// The project setting that switches the visualization editor on (IsActive).
   /// </summary>
   public interface IVisuEditorSettingsModel : IModuleSettingsModel
   {
   }
}
