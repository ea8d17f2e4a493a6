using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
  /// <summary>
  ///   Represents a dependency between parameters.
  /// </summary>
  public class PackageParameterDependency : IPackageParameterDependency
  {
    /// <summary>
    /// Links this parameter to another by its key or id and the condition that value must meet;
    /// both are stored unchecked.
    /// </summary>
    public PackageParameterDependency(string parameter, string condition)
    {
      this.Parameter = parameter;
      this.Condition = condition;
    }

    /// <summary>
    ///   Gets the parameter.
    /// </summary>
    public string Parameter
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets the condition which has to be matched
    /// </summary>
    public string Condition
    {
      get; internal set;
    }
  }
}
