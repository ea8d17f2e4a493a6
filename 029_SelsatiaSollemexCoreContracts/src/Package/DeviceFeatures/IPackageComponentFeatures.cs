namespace Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures
{
  /// <summary>
  /// Features of one component of the package.
  /// </summary>
  public interface IPackageComponentFeatures
  {
  }
}
