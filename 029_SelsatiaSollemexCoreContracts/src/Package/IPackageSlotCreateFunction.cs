namespace Selsatia.Sollemex.Core.Contracts.Package
{
  /// <summary>
  /// Adds the channel type of the newly created channel to a supported function.
  /// </summary>
  public interface IPackageSlotCreateFunction : IPackageSlotSupportedFunction
  {
    /// <summary>
    /// ChannelTypeUrn from the new created channel.
    /// </summary>
    string OverChannelId { get; }
  }
}
