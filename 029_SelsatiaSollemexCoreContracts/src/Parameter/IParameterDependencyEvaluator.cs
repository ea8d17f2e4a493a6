/*
 * Resolves a dependency to a parameter set key and parameter id, and compares a set key and id
 * with a full identifier. Each Try method returns a bool next to two out values, so callers should
 * check it before using them. The overloads differ by context: a package dependency alone, a
 * dependency string resolved against a parameter host, or a package dependency with a generic
 * parameter set name.
 */
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  /// <summary>
  /// Evaluiert generischen Abhängigkeiten von Parametern
  /// </summary>
  public interface IParameterDependencyEvaluator
  {
    bool TryGetDependencyIdentifiers(
      IPackageParameterDependency dependency,
      out string parameterSetKey,
      out string parameterId);

    bool TryGetDependencyIdentifiers(
      string dependencyParameter,
      out string parameterSetKey,
      out string parameterId,
      IParameterHostBaseModel parameterHost);

    bool TryGetDependencyIdentifiers(
      IPackageParameterDependency dependency,
      out string parameterSetKey,
      out string parameterId,
      string genericParameterSet);

    bool CompareSetKeyAndIdWithIdentifier(
      string parameterSetKey,
      string parameterId,
      string fullParameterIdentifier);
  }
}
