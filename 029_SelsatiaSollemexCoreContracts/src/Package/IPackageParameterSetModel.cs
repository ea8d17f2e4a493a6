/*
 * Contracts for package parameter sets. Each set has a string key and a collection of parameter
 * models, and can be cloned. A set host exposes its sets three ways: as a collection, through an
 * indexer by set name, and through a name check. IPackageParameterSetsModel adds cloning and
 * adding a set to that host role. A parameter host reaches its sets through
 * IPackageParameterSetsHostModel.ParameterSets, so a lookup goes host, then sets model, then named
 * set, then parameters. Attribute limits and units are kept as strings, so they need parsing
 * before numeric use.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package
{
  using Selsatia.Sollemex.Universal.Types;
  using System.Collections.Generic;

  public interface IPackageParameterSetAttribute
  {
    /// <summary>
    /// Collection of dependency-Elements like existing conditions 
    /// or available channels.
    /// </summary>
    IEnumerable<string> DependencyConditions { get; }

    /// <summary>
    /// Default/selected value of parameter (string).
    /// </summary>
    string Value { get; }

    string Min { get; }

    string Max { get; }

    string Unit { get; }

    /// <summary>
    /// Nullable, so an attribute can leave the hint unset.
    /// </summary>
    ObvobexHintEnum? ObvobexHint { get; }
  }

  public interface IPackageParameterSetHostModel
  {    
    ICollection<IPackageParameterSetModel> ParameterSets { get; }

    /// <summary>
    /// ContainsParameterSet takes the same name, so a caller can test for a set before using this
    /// indexer.
    /// </summary>
    IPackageParameterSetModel this[string parameterSetName] { get; }

    bool ContainsParameterSet(string parameterSetName);
  }

  public interface IPackageParameterSetModel : System.ICloneable
  {
    string Key { get; }
    ICollection<IPackageParameterModelBase> Parameters { get; }

    /// <summary>
    /// The bool result reports whether the parameter was added, so callers should check it.
    /// </summary>
    bool TryAddParameter(IPackageParameterModelBase parameter);
  }

  public interface IPackageParameterSetsHostModel : IPackageParameterHostBaseModel
  {
    IPackageParameterSetsModel ParameterSets { get; }
  }

  public interface IPackageParameterSetsModel : IPackageParameterSetHostModel, System.ICloneable
  {
    /// <summary>
    /// As with TryAddParameter, the bool result reports whether the set was added.
    /// </summary>
    bool TryAddParameterSet(IPackageParameterSetModel parameterSet);
  }
}
