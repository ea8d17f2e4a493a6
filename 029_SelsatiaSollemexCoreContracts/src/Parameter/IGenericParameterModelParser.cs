/*
 * Moves generic parameters between XML and models. It parses one element, serializes pairs of a
 * model and a flag back to elements, and updates an existing list in place from a parameter list
 * element.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  using System;
  using System.Collections.Generic;
  using System.Xml.Linq;

  public interface IGenericParameterModelParser
  {
    IGenericParameterModel ParseSingleParameter(
      XElement parameterXml);

    IEnumerable<XElement> Serialize(
      IEnumerable<Tuple<IGenericParameterModel, bool>> parameters);

    void UpdateParameters(
      IGenericParameterModelBaseList existingParameters,
      XElement parameterList);
  }
}
