namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using System;

  /// <summary>
  /// Stellt die Anforderungen zum Ermitteln eines spezifizierten Parameters
  /// innerhalb eines IParameterHostModel bereit.
  /// </summary>
  public interface IParameterContextFilter
  {
    /// <summary>
    /// Set, key and CLR type together choose one parameter.
    /// </summary>
    string ParameterSet { get; }
    string ParameterKey { get; }

    Type ParameterType { get; }
  }
}
