namespace Selsatia.Sollemex.Core.Contracts.Package
{
  /// <summary>
  /// A mapping of the package that only one module reads (for example the DualTec mappings); the module casts it to its own type.
  /// </summary>
  public interface IPackageModuleSpecificMapping
  {
  }
}
