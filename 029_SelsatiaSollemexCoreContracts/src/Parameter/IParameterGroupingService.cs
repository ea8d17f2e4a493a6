namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using Selsatia.Sollemex.Core.Contracts.Package;
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// Evaluiert die Gruppenzugehörigkeiten (von Parametern)
  /// </summary>
  public interface IParameterGroupingService
  {
    /// <summary>
    /// Sucht zu nach dem (Vaterstück) passendem Gruppenparameter
    /// </summary>
    /// <param name="parameterHost"></param>
    /// <param name="parameterModel"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException">
    /// Wenn das Argument <paramref name="parameterModel"/>
    /// oder <paramref name="parameterHost"/> null ist.
    /// </exception>
    IEnumerable<IParameterGroupModel> FilterDependingParameters(
      IParameterHostBaseModel parameterHost,
      IParameterModel parameterModel);

    /// <summary>
    /// Prüft, ob der Parameter sichtbar(Expanded)
    /// oder versteckt(Collapsed) ist
    /// </summary>
    /// <param name="parameterHost"></param>
    /// <param name="parameterModel"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException">
    /// Wenn das Argument <paramref name="parameterModel"/> null ist.
    /// </exception>
    bool CheckVisibility(
      IParameterHostBaseModel parameterHost,
      IParameterModel parameterModel);
  }
}
