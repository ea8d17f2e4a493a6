/*
 * Answers which timers use a given data point by matching a timer's data-point entries on Id and
 * skipping entries whose reference has no loaded object. The navigation query and the used-objects
 * filter both build on this same match.
 */
namespace Sollemex.GdsChannels.Timer
{
  using System.Collections.Generic;
  using System.Linq;
  using Common;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.DataPoints;
  using Selsatia.Sollemex.Core.Contracts.Navigation;
  using Selsatia.Sollemex.Core.Navigation;
  using DataPointNavigationInformation = Selsatia.Sollemex.Core.Contracts.DataPointNavigationInformation;
  using Selsatia.Sollemex.Universal.Interfaces;
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

  public class DataPointUsedByControllerTimer : IDataPointUsedByControllerTimer
  {
    private readonly IGdsChannelRepositoryService gdsChannelRepositoryService;

    public DataPointUsedByControllerTimer(IGdsChannelRepositoryService gdsChannelRepositoryService)
    {
      this.gdsChannelRepositoryService = gdsChannelRepositoryService;
    }

    public INavigationInformation GetNavigationInformation(IDataPointModel selectedObject)
    {
      // Any stops at the first timer with a matching entry; a hit returns true with the point's
      // entity name, and a miss returns false with an empty name.
      if (this.gdsChannelRepositoryService.RetrieveTimers().Any(timerModel => timerModel.DataPoints.Any(d => d.DataPoint.Object != null && d.DataPoint.Object.Id.Equals(selectedObject.Id))))
      {
        return new DataPointNavigationInformation(true, selectedObject.EntityName);
      }

      return new DataPointNavigationInformation(false, string.Empty);
    }

    public IEnumerable<IServiceObject> GetUsingObjects(IDataPointModel selectedObject, IRepository repository = null)
    {
      var timerModels = this.gdsChannelRepositoryService.RetrieveTimers();
      if (timerModels != null)
      {
        // Where is deferred, so the timers are filtered only when the caller enumerates the
        // result, and again on each enumeration.
        return timerModels.Where(timerModel => timerModel.DataPoints.Any(d => d.DataPoint.Object != null && d.DataPoint.Object.Id.Equals(selectedObject.Id)));
      }

      return Enumerable.Empty<IServiceObject>();
    }

    /// <summary>
    /// When the result is enumerated, each selected point calls GetUsingObjects, which retrieves
    /// the timers again.
    /// </summary>
    public IEnumerable<IDataPointModel> GetUsedObjects(IEnumerable<IDataPointModel> selectedObjects)
    {
      // Keeps the data points that at least one timer uses.
      return selectedObjects.Where(d => this.GetUsingObjects(d).Any());
    }
  }
}
