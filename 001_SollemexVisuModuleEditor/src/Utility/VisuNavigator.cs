using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Sollemex.VisuModule.Editor.Utility
{
  public class VisuNavigator : IVisuNavigator
  {
    private readonly BuildingStructureExtractor buildingStructureExtractor;
    private readonly INavigationRequestCreator navigationRequestCreator;

    public VisuNavigator(BuildingStructureExtractor buildingStructureExtractor, INavigationRequestCreator navigationRequestCreator)
    {
      this.buildingStructureExtractor = buildingStructureExtractor;
      this.navigationRequestCreator = navigationRequestCreator;
    }

    /// <summary>
    /// Creates and returns the navigation requests to
    /// navigate to the channel view editing.
    /// </summary>
    /// <param name="projectId">Project ID</param>
    /// <param name="channelViewId">Channel View Id</param>
    /// <param name="roomId">Id of the selected room.</param>
    public IEnumerable<INavigationRequest> CreateRequestToNavigateToChannelView(IIdObject projectId, IIdObject channelViewId, IIdObject roomId)
    {
      // Order matters: each request targets a region that the previous step's view provides, so
      // project, editor container and KNX container come before the building zoom steps.
      var requestsList = new List<INavigationRequest>();
      // Navigates to the opened project page
      requestsList.Add(this.navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", projectId));

      //Navigates to the visu editor container view
      requestsList.Add(this.navigationRequestCreator.CreateNavigationRequest("VisuEditorContainerView", "MiddleRegion", projectId));

      // Navigates to the knx container
      requestsList.Add(this.navigationRequestCreator.CreateNavigationRequest("KnxContainer", "MiddleRegion"));

      // Expected to return the path from the building root down to the room; an empty result makes
      // Last throw InvalidOperationException.
      var ids = this.buildingStructureExtractor.Extract(roomId).ToList();

      var navigationFinalViewParameters = new Dictionary<string, string>
        {
            { "selectedId", channelViewId.Id }
        };


      // Only the last id, the room, carries the selectedId parameter so that view opens with the
      // channel view selected.
      IIdObject finalId = ids.Last();

      // For ids A, B, C this yields zoom requests for A and B, then C with the selection
      // parameter.
      var navigationRequests = ids.Take(ids.Count - 1).Select(id => this.navigationRequestCreator.CreateNavigationRequest("BuildingZoomView", "KnxContentRegion", id))
                                                      .Concat(new[] { this.navigationRequestCreator.CreateNavigationRequest("BuildingZoomView", "KnxContentRegion", finalId, navigationFinalViewParameters) });

      requestsList.AddRange(navigationRequests);
      return requestsList;
    }

    /// <summary>
    /// Same first two steps as the channel view navigation, then the content view without an id.
    /// </summary>
    public IEnumerable<INavigationRequest> CreateRequestToNavigateToDevicePreview(IIdObject projectId)
    {
      return new List<INavigationRequest>
      {
        // Navigates to the opened project page
        this.navigationRequestCreator.CreateNavigationRequest("OpenedProject", "MiddleRegion", projectId),
        //Navigates to the visu editor container view
        this.navigationRequestCreator.CreateNavigationRequest("VisuEditorContainerView", "MiddleRegion", projectId),
        // Navigates to the visualization editor content view
        this.navigationRequestCreator.CreateNavigationRequest("VisualizationEditorContentView", "MiddleRegion")
      };
    }
  }
}
