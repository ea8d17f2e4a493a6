/*
 * Creates a generic parameter model from a package parameter definition within its host; counter
 * and parentNumber default to 1 and lastIndex to 0.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  public interface IGenericParameterModelFactory
  {
    IGenericParameterModel CreateParameterModel(
      Package.IPackageParameterHostModel packageParameterHostModel,
      Package.IPackageParameterModelBase packageParameterModel,
      int counter = 1,
      int parentNumber = 1,
      int lastIndex = 0);
  }
}
