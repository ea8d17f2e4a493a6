/*
 * Bool-kind parameter definition that adds a string DefaultValue to the fields kept by
 * PackageParameterModelBase and supports copying through Clone.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
  /// <summary>
  ///   Represents a package controlled parameter of type Bool.
  /// </summary>
  public class PackageParameterBoolModel : PackageParameterModelBase, IPackageParameterBoolModel
  {
    /// <summary>
    /// All arguments except defaultValue go to the base, which derives Id when id is null. For
    /// example, key "Level" with index "2" gives "Level-2", and a null key gives "Parameter-2".
    /// </summary>
    public PackageParameterBoolModel(string id, string key, string label, string index, int count, IEnumerable<IPackageParameterDependency> dependencies, string defaultValue, ObvobexHintEnum obvobexHint, bool copyToChannel, bool pesist, ParameterAdoptionType adoptable, bool usedInConfiguration, IEnumerable<XElement> gdsMetaInformation, string groupId, string helpText, IEnumerable<IPackageParameterChangeAttributes> changeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType)
      : base(id, key, label, index, count, dependencies, obvobexHint, copyToChannel, pesist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
    {
      this.DefaultValue = defaultValue;
    }

    protected PackageParameterBoolModel(PackageParameterBoolModel origin) : base(origin)
    {
      this.DefaultValue = origin.DefaultValue;
    }

    /// <summary>
    /// Gets the default value.
    /// </summary>
    public string DefaultValue
    {
      get; internal set;
    }

    /// <summary>
    /// Returns a new object through the copy constructor. Collections such as Dependencies and
    /// GdsMetaInformation are shared with the original, not duplicated.
    /// </summary>
    public override object Clone()
    {
      return new PackageParameterBoolModel(this);
    }
  }
}
