/*
 * Channel-kind parameter definition that adds a sequence of values, a ShowDerived flag and a
 * selection restriction to the base parameter fields. Clone produces a copy through the protected
 * copy constructor.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
  /// <summary>
  ///   Represents a package controlled parameter of type Channel.
  /// </summary>
  public class PackageParameterChannelModel : PackageParameterModelBase, IPackageParameterChannelModel
  {
    public PackageParameterChannelModel(string id, string key, string label, string index, int count, IEnumerable<IPackageParameterDependency> dependencies, IEnumerable<string> values, bool showDerived, ParameterChannelSelectionType parameterChannelSelectionType, ObvobexHintEnum obvobexHint, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, bool usedInConfiguration, IEnumerable<XElement> gdsMetaInformation, string groupId, string helpText, IEnumerable<IPackageParameterChangeAttributes> changeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType)
      : base(id, key, label, index, count, dependencies, obvobexHint, copyToChannel, persist, adoptable, usedInConfiguration, gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
    {
      // Only the three channel-specific arguments are stored here. Everything else, including the
      // Id fallback for a null id, is handled by the base constructor.
      this.Values = values;
      this.ShowDerived = showDerived;
      this.RestrictSelection = parameterChannelSelectionType;
    }

    protected PackageParameterChannelModel(PackageParameterChannelModel origin) : base(origin)
    {
      // Values is copied by reference, so the clone and the origin enumerate the same sequence.
      // ShowDerived and RestrictSelection are copied as plain values.
      this.Values = origin.Values;
      this.ShowDerived = origin.ShowDerived;
      this.RestrictSelection = origin.RestrictSelection;
    }

    /// <summary>
    /// Gets the values.
    /// </summary>
    public IEnumerable<string> Values
    {
      get; internal set;
    }

    public bool ShowDerived
    {
      get; internal set;
    }

    /// <summary>
    /// Gets the restricted select mode configured in the xml-definition.
    /// </summary>
    public ParameterChannelSelectionType RestrictSelection
    {
      get; internal set;
    }

    public override object Clone()
    {
      // The base part of the copy also shares its collections with this instance, so changing one
      // of those collections in place shows in both objects.
      return new PackageParameterChannelModel(this);
    }

  }
}
