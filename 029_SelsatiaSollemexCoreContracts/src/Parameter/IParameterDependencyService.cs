/*
 * Works on parameter dependencies inside a parameter host. It filters parameters by package
 * dependencies, checks host conditions against a channel or against a dependency list, checks a
 * parameter's channel condition, and updates one parameter's dependencies.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Channel;
  using Package;
  using System.Collections.Generic;

  /// <summary>
  /// Evaluiert generischen Abhängigkeiten
  /// </summary>
  public interface IParameterDependencyService
  {
    IEnumerable<IParameterModel> FilterDependingParameters(
      IParameterHostBaseModel parameterHost,
      params IPackageParameterDependency[] dependencies);

    bool CheckHostCondition(
      IParameterHostBaseModel parent,
      IChannelSimpleModel channel);

    bool CheckHostCondition(
      IParameterHostBaseModel parent,
      IEnumerable<IPackageParameterDependency> dependencies);

    /// <summary>
    /// Generic over the parameter type, constrained to IParameterModel, so typed parameters are
    /// passed without casting.
    /// </summary>
    bool CheckChannelCondition<TParameter>(
      IParameterHostBaseModel parameterHost,
      TParameter parameter,
      IChannelSimpleModel channel) where TParameter : IParameterModel;

    void UpdateParameterDependencies(IParameterHostBaseModel parameterHost, IParameterModel parameter);
  }
}
