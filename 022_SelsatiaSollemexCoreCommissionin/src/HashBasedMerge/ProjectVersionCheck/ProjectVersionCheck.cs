/*
 * Decides whether the project collected from the device carries a newer data model than this
 * component supports. It reads the project model from the device's zip entries through the model
 * fetcher. It then compares that model's DataModelVersion with the component's own data model
 * version.
 */
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectVersionCheck
{
    internal class ProjectVersionCheck : IProjectVersionCheck
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectVersionCheck));

        private readonly IComponentVersions componentVersions;
        private readonly IProjectModelFetcher projectModelFetcher;

        public ProjectVersionCheck(IComponentVersions componentVersions, IProjectModelFetcher projectModelFetcher)
        {
            this.componentVersions = componentVersions;
            this.projectModelFetcher = projectModelFetcher;
        }

        public IProjectVersionCheckResult Execute(IProjectZipCollectorResult projectZipCollectionResult)
        {
            // Without a collected project there is nothing to compare, so the result reports not
            // newer.
            if (!projectZipCollectionResult.HasProject)
            {
                return new ProjectVersionCheckResult
                       {
                           RunningProjectIsNewer = false
                       };
            }

            var projectModelFromDevice = projectModelFetcher.Get(projectZipCollectionResult.FromDevice.Entries);
            
            // If the fetcher returns null, the lifted comparison of null against the component
            // version is false, so an unreadable model also counts as not newer.
            return new ProjectVersionCheckResult
                   {
                       RunningProjectIsNewer = projectModelFromDevice?.DataModelVersion > componentVersions.DataModel,
                   };
        }
    }
}
