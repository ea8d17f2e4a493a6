/*
 * Limits for the visualization application: functions per project, and the maximum function count
 * without a license.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  public interface IPackageVisualizationApplicationModel
  {
    int FunctionsPerProject { get; }

    int UnlicensedMaxFunctionCount { get; }
  }
}
