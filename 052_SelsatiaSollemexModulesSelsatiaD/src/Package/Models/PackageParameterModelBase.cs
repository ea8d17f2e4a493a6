using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
  /// <summary>
  ///   Represents a package controlled parameter.
  /// </summary>
  public abstract class PackageParameterModelBase : IPackageParameterModelBase
  {
    /// <summary>
    /// When no id is given, one is derived from key and index, e.g. key "Mode" with index "2" gives
    /// "Mode-2", and a null key gives "Parameter-2". A null index throws here because ToString is
    /// called on it.
    /// </summary>
    protected PackageParameterModelBase(string id, string key, string label, string index, int count, IEnumerable<IPackageParameterDependency> dependencies, ObvobexHintEnum obvobexHint, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, bool usedInConfiguration, IEnumerable<XElement> gdsMetaInformation, string groupId, string helpText, IEnumerable<IPackageParameterChangeAttributes> changeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType)
    {
      this.Id = id ?? (key ?? "Parameter") + "-" + index.ToString(CultureInfo.InvariantCulture);
      this.Key = key;
      this.Label = label;
      this.Index = index;
      this.Count = count;
      this.Dependencies = dependencies;
      this.ObvobexHint = obvobexHint;
      this.CopyToChannel = copyToChannel;
      this.Persist = persist;
      this.Adoptable = adoptable;
      this.UsedInConfiguration = usedInConfiguration;
      this.GdsMetaInformation = gdsMetaInformation;
      this.GroupId = groupId;
      this.HelpText = helpText;
      this.ChangeAttributes = changeAttributes;
      this.Reference = reference;
      this.ReferenceSet = referenceSet;
      this.ReferenceKey = referenceKey;
      this.ReferenceType = referenceType;
    }

    /// <summary>
    /// Copies every member from any implementation of the interface; collections and XML elements
    /// are shared by reference, not duplicated.
    /// </summary>
    protected PackageParameterModelBase(IPackageParameterModelBase origin)
    {
      this.Id = origin.Id;
      this.Key = origin.Key;
      this.Label = origin.Label;
      this.Index = origin.Index;
      this.Count = origin.Count;
      this.Dependencies = origin.Dependencies;
      this.ObvobexHint = origin.ObvobexHint;
      this.CopyToChannel = origin.CopyToChannel;
      this.Persist = origin.Persist;
      this.Adoptable = origin.Adoptable;
      this.UsedInConfiguration = origin.UsedInConfiguration;
      this.GdsMetaInformation = origin.GdsMetaInformation;
      this.GroupId = origin.GroupId;
      this.HelpText = origin.HelpText;
      this.ChangeAttributes = origin.ChangeAttributes;
      this.Reference = origin.Reference;
      this.ReferenceSet = origin.ReferenceSet;
      this.ReferenceKey = origin.ReferenceKey;
      this.ReferenceType = origin.ReferenceType;
    }

    /// <summary>
    /// Gets the unique id of this parameter definition.
    /// </summary>
    public string Id { get; internal set; }

    /// <summary>
    ///   Gets the parameter key
    /// </summary>
    public string Key
    {
      get; internal set;
    }

    /// <summary>
    /// Gets the parameter label.
    /// </summary>
    public string Label
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets the index.
    /// </summary>
    public string Index
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets the number of elements belonging to this parameter.
    /// </summary>
    public int Count
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets the dependencies.
    /// </summary>
    public IEnumerable<IPackageParameterDependency> Dependencies
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets the visualization hint.
    /// </summary>
    public ObvobexHintEnum ObvobexHint
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets a value indicating whether this parameter has to be copied to the channel.
    /// </summary>
    public bool CopyToChannel
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets a value indicating whether this parameter has to be persist in the persistence save list.
    /// </summary>
    public bool Persist
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets the adaption type.
    /// </summary>
    public ParameterAdoptionType Adoptable
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets a value indicating whether [used in configuration].
    /// </summary>
    public bool UsedInConfiguration
    {
      get; internal set;
    }


    /// <summary>
    ///   Gets the gds meta information.
    /// </summary>
    public IEnumerable<XElement> GdsMetaInformation
    {
      get; internal set;
    }

    public string GroupId
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets the help text.
    /// </summary>
    public string HelpText
    {
      get; internal set;
    }

    /// <summary>
    ///   Gets the change attributes.
    /// </summary>
    public IEnumerable<IPackageParameterChangeAttributes> ChangeAttributes
    {
      get; internal set;
    }

    public bool Reference
    {
      get; internal set;
    }

    public string ReferenceSet
    {
      get; internal set;
    }

    public string ReferenceKey
    {
      get; internal set;
    }

    public ParameterReferenceType ReferenceType
    {
      get; internal set;
    }

    /// <summary>
    /// Each concrete parameter type returns a copy of its own type through its protected copy
    /// constructor.
    /// </summary>
    public abstract object Clone();
  }
}
