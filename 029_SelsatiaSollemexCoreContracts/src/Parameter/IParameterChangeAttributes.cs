/*
 * Change attributes name the parameters a parameter depends on and the attribute values to set.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using System.Collections.Generic;
  using System.Xml.Linq;

  /// <summary>
  /// Deklariert die Änderungsmerkmale eines Parameters.
  /// </summary>
  public interface IParameterChangeAttributes
  {
    IEnumerable<string> DependencyParameter { get; }
    IEnumerable<IParameterSetAttribute> SetAttributes { get; }
  }

  /// <summary>
  /// Converts change attributes to and from XML elements.
  /// </summary>
  public interface IParameterChangeAttributesParser
  {
    /// <summary>
    /// Both methods take params arrays, so a single element or model can be passed without building
    /// an array.
    /// </summary>
    IEnumerable<IParameterChangeAttributes> Parse(
      params XElement[] parameterChangeAttributesXmls);

    IEnumerable<XElement> Serialize(
      params IParameterChangeAttributes[] parameterChangeAttributesModels);
  }
}
