/*
 * Builds dependency models from dependency-parameter and condition strings, given singly or as
 * sequences, with or without a counter. GetParameter and GetConditions go the other way, turning a
 * dependency list back into its parameter and condition strings.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using System.Collections.Generic;

  public interface IParameterDependenciesFactory
  {
    IEnumerable<IParameterDependency> Create(string dependencyParameter, string dependencyConditions);
    /// <summary>
    /// The counter overloads match the others but take an extra integer.
    /// </summary>
    IEnumerable<IParameterDependency> Create(string dependencyParameter, string dependencyConditions, int counter);
    IEnumerable<IParameterDependency> Create(
      IEnumerable<string> dependencyParameter,
      IEnumerable<string> dependencyConditions);
    IEnumerable<IParameterDependency> Create(
      IEnumerable<string> dependencyParameter,
      IEnumerable<string> dependencyConditions,
      int counter);

    string GetParameter(IEnumerable<IParameterDependency> dependencies);
    string GetConditions(IEnumerable<IParameterDependency> dependencies);
  }
}
