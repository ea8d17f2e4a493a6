/*
 * Result of evaluating how a parameter is used: the model with its set, id, dependencies and value
 * string, plus flags for persisting, being unused and being generic.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using System.Collections.Generic;
using System.Windows;




namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
  public interface IEvaluatedParameterUsage
  {
    Core.Contracts.Parameter.IParameterModel Model { get; }
    string Set { get; }
    IEnumerable<IParameterDependency> Dependencies { get; }
    string ValueString { get; }
    string Id { get; }
    bool Persist { get; }
    bool IsUnused { get; }
    bool IsGeneric { get; }
  }
}
