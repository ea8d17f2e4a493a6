/*
 * Marks a package model that carries slot definitions.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  public interface IPackageSlotHostModel
  {
    IPackageSlotsDefinitionsModel SlotsDefinitions { get; }
  }
}
