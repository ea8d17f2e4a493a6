using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
  /// <summary>
  ///   Abstract class which is the base class for all package Domain Model
  /// </summary>
  public abstract class PackageModelBase : IPackageModelBase
  {
    /// <summary>
    ///   Gets or sets the package id.
    /// </summary>
    /// <value>
    ///   The id of the package.
    /// </value>
    public string PackageId
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets or sets the type urn.
    /// </summary>
    /// <value>
    ///   The type urn to get a key between all packages.
    /// </value>
    public string TypeUrn
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets or sets the logical name template.
    /// </summary>
    /// <value>
    ///   The logical name template.
    /// </value>
    public string LogicalNameTemplate
    {
      get; internal set;
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name
    {
      get; internal set;
    }
  }
}
