namespace Selsatia.Sollemex.Core.Contracts.Package
{
  /// <summary>
  /// Sequences application of the package definition; only its presence is carried.
  /// </summary>
  public interface IPackageSequencesApplicationModel
  {
  }
}
