/*
 * Per-timer limits for the timer application: output datapoints and switch times.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  public interface IPackageTimerApplicationModel
  {
    int OutputDataPointsPerTimer { get; }

    int SwitchTimesPerTimer { get; }
  }
}
