/*
 * Sets up the nested-view incarnator for the visualization editor container by naming the regions
 * it uses. These are the hosting container, the inner header region and the inner content region,
 * and each property returns a fixed string.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Ui.Common;
using IBuildingZoomViewModel = Selsatia.Sollemex.Core.Contracts.IBuildingZoomViewModel;
using Sollemex.VisuModule.Editor.ViewModels;

namespace Sollemex.VisuModule.Editor.Models
{
   public class VisuEditorTileContainerViewModelIncarnator : NestedViewViewModelIncarnator<IVisuEditorContainerViewModel>
   {
      public VisuEditorTileContainerViewModelIncarnator(IVisuEditorContainerViewModel previewViewModel, IBuildingZoomViewModel buildingZoomViewModel, INavigationRequestPerformer navigationRequestPerformer)
         : base(previewViewModel, buildingZoomViewModel, navigationRequestPerformer)
      {
      }

      protected override string HostingContainerName
      {
         get
         {
            return "VisuEditorContainerView";
         }
      }

      protected override string InnerHeaderRegionName
      {
         get
         {
            return "VisuEditorContentHeaderRegion";
         }
      }

      /// <summary>
      /// Unlike the other names this property is not an override, so only code in this class or a
      /// subclass that reads it directly gets this region name.
      /// </summary>
      protected string TipsAndTricksRegionName
      {
         get
         {
            return "VisuEditorContainerTipsAndTricksRegion";
         }
      }

      protected override string InnerRegionName
      {
         get
         {
            return "VisuEditorContentRegion";
         }
      }
   }
}
