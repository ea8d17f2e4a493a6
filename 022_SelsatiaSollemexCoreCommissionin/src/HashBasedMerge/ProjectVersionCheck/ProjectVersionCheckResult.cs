/*
 * Plain result holder for the version check; the flag defaults to false.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectVersionCheck
{
    internal class ProjectVersionCheckResult : IProjectVersionCheckResult
    {
        public bool RunningProjectIsNewer { get; set; }
    }
}
