/*
 * Pairs a source datapoint name with the target name it maps to.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;

public interface IRawFeaturedChannelDatapoint
{
    string SourceName { get; }

    string TargetName { get; }
}
