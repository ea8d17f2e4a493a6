/*
 * Deletes a fixed set of data point models from a repository and reports where those models are
 * still referenced. The constructor copies the given models into an array and prepares a lazy
 * navigation lookup over them. The lookup runs on the first call of GetUsedDataPoints, and later
 * calls reuse its result. Delete removes each model's references and then the model itself, and
 * commits everything with a single SaveChanges whose change-log entry carries the model count.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Channels
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Navigation;

    internal class DataPointService : IDataPointService
    {
        private readonly IEnumerable<IDataPointModel> dataPoints;

        private readonly Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService;
        private readonly IRepository repository;

        private Lazy<IEnumerable<INavigationInformation>> usedDataPoints;

        public DataPointService(
            IEnumerable<IDataPointModel> dataPointsToDelete,
            Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService,
            IRepository repository)
        {
            // Copying to an array fixes the set, so the navigation lookup, the deletions and the
            // saved count all see the same models.
            this.dataPoints = dataPointsToDelete.ToArray();
            this.resolveDataPointInvalidityService = resolveDataPointInvalidityService;
            this.repository = repository;

            this.usedDataPoints = new Lazy<IEnumerable<INavigationInformation>>(() => this.resolveDataPointInvalidityService.Value.GetNavigationInformation(this.dataPoints));
        }

        public IEnumerable<INavigationInformation> GetUsedDataPoints()
        {
            return this.usedDataPoints.Value;
        }

        public void Delete(string changeLogDeleteKey)
        {
            foreach (var dataPoint in this.dataPoints)
            {
                this.resolveDataPointInvalidityService?.Value?.RemoveReferences(dataPoint, this.repository);
                this.repository.Delete(dataPoint);
            }

            // A single save covers the whole batch. The count uses the invariant culture, so three
            // models give "3".
            this.repository.SaveChanges(
                changeLogDeleteKey,
                new LocalizationElement(this.dataPoints.Count().ToString(CultureInfo.InvariantCulture), false));
        }

        public void Dispose()
        {
            this.usedDataPoints = null;
        }
    }
}
