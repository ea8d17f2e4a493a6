/*
 * Verifies and updates parameter attributes that depend on other parameters in a host, and lists
 * the parameters that depend on a given origin parameter.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using System.Collections.Generic;

  public interface IParameterAttributeDependencyEvaluator
  {
    /// <summary>
    /// changedParameter is optional and defaults to null.
    /// </summary>
    void VerifyUpdateAttributes(
      IParameterHostBaseModel parameterHostModel,
      IParameterModel changedParameter = null);

    IEnumerable<IParameterModel> GetDependingParameters(
      IParameterHostBaseModel parameterHostModel,
      IParameterModel originParameter);
  }
}
