/*
 * A restriction combines a type, an integer value and the conditions under which it applies.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using System.Collections.Generic;

  public interface IPackageRestrictionModel
  {
    RestrictionType Type { get; }

    int Value { get; }

    IEnumerable<IPackageConditionModel> Conditions { get; }
  }
}
