/*
 * Visualization constraint giving an integer count of functions per project.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceConstraintVisualization
    {
        int FunctionsPerProject { get; }
    }
}
