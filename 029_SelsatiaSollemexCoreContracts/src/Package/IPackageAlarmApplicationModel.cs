namespace Selsatia.Sollemex.Core.Contracts.Package
{
  /// <summary>
  /// Alarm application of the package definition; only its presence is carried.
  /// </summary>
  public interface IPackageAlarmApplicationModel
  {
  }
}
