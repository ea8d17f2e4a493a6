/*
 * Takes the collector's result, with its device, service and last-commissioning entries, and
 * reports through a result object whether the running project is newer.
 */
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectVersionCheck
{
    internal interface IProjectVersionCheck
    {
        IProjectVersionCheckResult Execute(IProjectZipCollectorResult projectZipCollectionResult);
    }

    internal interface IProjectVersionCheckResult
    {
        bool RunningProjectIsNewer { get; }
    }
}
