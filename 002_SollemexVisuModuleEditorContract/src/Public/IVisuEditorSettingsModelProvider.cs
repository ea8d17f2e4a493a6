namespace Sollemex.VisuModule.Editor.Contracts.Public
{
   /// <summary>
   /// Gives the visualization editor setting of the opened project.
   /// </summary>
   public interface IVisuEditorSettingsModelProvider
   {
      IVisuEditorSettingsModel GetModel();
   }
}
