using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Sollemex.VisuModule.Editor.Contracts.Public
{
   /// <summary>
   /// Root entity of a project's visualization.
   /// </summary>
   public interface IVisuEditorModel : IEntityParserEnabled, IServiceObject
   {
      string Description { get; set; }
   }
}
