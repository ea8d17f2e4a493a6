namespace Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures
{
  /// <summary>
  /// Maps an internal datapoint name to an external one.
  /// </summary>
  public interface IPackageFeaturedChannelDatapoint
  {
    /// <summary>
    /// Source (device internal) datapoint name/identifier
    /// </summary>
    string SourceName { get; }

    /// <summary>
    /// Target (device external) datapoint name
    /// </summary>
    string TargetName { get; }
  }
}
