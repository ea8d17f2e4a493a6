/*
 * Holds the data models for a device package: slot definitions with their channels and functions,
 * named parameter sets, and downloadable package descriptions. Properties have internal setters,
 * so code in this assembly fills them and other callers only read them through the contract
 * interfaces. Slot data nests from PackageSlotsDefinitionsModel through slots, merged slots and
 * slot channels down to create and supported functions and their datapoint and channel parameter
 * entries. Parameter sets form a two-level lookup, sets by key and parameters by id. Both levels
 * clone by cloning each member and adding it again through the same add method.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
    #region Slots

    /// <summary>
    /// Root of a slot definition, keeping base slots and merged slots apart, with FindSlots to
    /// search them as one sequence.
    /// </summary>
    public class PackageSlotsDefinitionsModel : IPackageSlotsDefinitionsModel
    {
        public string ParameterSetName { get; internal set; }
        public string SlotsName { get; internal set; }
        public IEnumerable<IPackageSlotModel> Slots { get; internal set; }
        public IEnumerable<IPackageMergedSlotModel> MergedSlots { get; internal set; }

        /// <summary>
        /// Filters both slot lists with the same predicate. A null filter keeps every slot, because
        /// filter?.Invoke yields null and ?? true accepts it. When both lists are present, the base
        /// slots come first and the merged slots follow. When MergedSlots is null, only the
        /// filtered base slots are returned. Each list is materialised with ToArray, so the
        /// predicate runs once per slot at call time rather than on later enumeration.
        /// </summary>
        public IEnumerable<IPackageSlotModelBase> FindSlots(Predicate<IPackageSlotModelBase> filter = null)
        {
            var baseSlots = Slots?.Where(slot => filter?.Invoke(slot) ?? true)?.ToArray<IPackageSlotModelBase>();
            var mergedSlots = MergedSlots?.Where(slot => filter?.Invoke(slot) ?? true)?.ToArray<IPackageSlotModelBase>();

            if (baseSlots != null && mergedSlots != null)
                return baseSlots.Cast<IPackageSlotModelBase>().Concat(mergedSlots);

            return baseSlots;
        }
    }

    public class PackageSlotChannelParameter : IPackageSlotChannelParameter
    {
        public string Set         { get; internal set; }
        public string Id          { get; internal set; }
        public string Value       { get; internal set; }
    }

    /// <summary>
    /// A single slot, whose channels in SlotChannels each name the functions they can create or
    /// support.
    /// </summary>
    public class PackageSlotModel : IPackageSlotModel
    {
        public string Id                { get; internal set; }
        public string Name              { get; internal set; }
        public string ParameterKey      { get; internal set; }
        public string Group             { get; internal set; }
        public string GroupName         { get; internal set; }
        public string SortId            { get; internal set; }
        public IEnumerable<IPackageSlotChannelModel> SlotChannels { get; internal set; }
    }

    /// <summary>
    /// A slot combining other slots: ContainedSlots lists the ids it combines, and it carries
    /// ParameterValueDefault next to ParameterKey.
    /// </summary>
    public class PackageMergedSlotModel : IPackageMergedSlotModel
    {
        public string Id                { get; internal set; }
        public string Name              { get; internal set; }
        public string ParameterKey      { get; internal set; }
        public string ParameterValueDefault { get; internal set; }
        public string Group             { get; internal set; }
        public string GroupName         { get; internal set; }
        public string SortId            { get; internal set; }
        public IEnumerable<IPackageContainedSlotModel> ContainedSlots { get; internal set; }
        public IEnumerable<IPackageSlotChannelModel> SlotChannels { get; internal set; }
    }

    public class PackageContainedSlotModel : IPackageContainedSlotModel
    {
        public    string    Id              { get; internal set; }
    }

    public class PackageSlotChannelModel : IPackageSlotChannelModel
    {
        public    string                         Id               { get; internal set; }                     // optional (for multiple channel slots e.g. velux)
        public    string                         ParameterValueName { get; internal set; }                 // parameter_key of Slots:Slot
        public    bool                           Default          { get; internal set; }                     // default bei der Erstellung bzw. MergedSlot
        public    IPackageSlotCreateFunction     CreateFunction   { get; internal set; }
        public    IEnumerable<IPackageSlotSupportedFunction> SupportedFunctions { get; internal set; }
    }

    public class PackageSlotSupportedFunction : IPackageSlotSupportedFunction
    {
        public string                   FunctionId          { get; internal set; }  // In datapoints_v2.xml
        public string                   FunctionUrn         { get; internal set; }  // In datapoints_v2.xml
        public string                   ChannelTypeUrn      { get; internal set; } // In datapoints_v2.xml
        public DataAssignmentType       AssignmentType      { get; internal set; }
        public IEnumerable<IPackageSlotFunctionDatapoint> Datapoints { get; internal set; }
        public IEnumerable<IPackageSlotChannelParameter> ChannelParameter { get; internal set; }
    }

    /// <summary>
    /// A create function reuses every field of a supported function and adds only OverChannelId.
    /// </summary>
    public class PackageSlotCreateFunction : PackageSlotSupportedFunction, IPackageSlotCreateFunction
    {
        public  string              OverChannelId           { get; internal set; }
    }

    public class PackageSlotFunctionDatapoint : IPackageSlotFunctionDatapoint
    {
        public string       SourceName          { get; internal set; }
        public string       TargetName          { get; internal set; }
    }

    #endregion

    #region Parameter

    /// <summary>
    /// Lookup of parameter sets keyed by their Key. Keys are unique and never blank, because
    /// TryAddParameterSet is the only way to add a set.
    /// </summary>
    public class PackageParameterSetsModel : IPackageParameterSetsModel, ICloneable
    {
        private readonly IDictionary<string, IPackageParameterSetModel> parameterSets = new Dictionary<string, IPackageParameterSetModel>();

        /// <summary>
        /// A live view of the dictionary values. Its order follows the dictionary and is not
        /// guaranteed to match insertion order.
        /// </summary>
        public ICollection<IPackageParameterSetModel> ParameterSets => parameterSets.Values;

        public IPackageParameterSetModel this[string parameterSetName]
        {
            get
            {
                // Unknown names give null instead of throwing. A null name still throws
                // ArgumentNullException from the dictionary.
                return parameterSets.ContainsKey(parameterSetName) ? parameterSets[parameterSetName] : null;
            }
        }

        public bool ContainsParameterSet(string parameterSetName)
        {
            return parameterSets.ContainsKey(parameterSetName);
        }

        /// <summary>
        /// Builds a new container and adds a clone of each set. Each stored set must implement
        /// ICloneable, or the cast throws InvalidCastException. The source keys are already unique
        /// and non-blank, and PackageParameterSetModel.Clone keeps the Key, so every cloned set of
        /// that type is accepted again.
        /// </summary>
        public object Clone()
        {
            PackageParameterSetsModel clone = new PackageParameterSetsModel();
            parameterSets.Values.ForEach(parameterSet =>
            {
                clone.TryAddParameterSet((IPackageParameterSetModel)((ICloneable)parameterSet).Clone());
            });

            return clone;
        }

        public bool TryAddParameterSet(IPackageParameterSetModel parameterSet)
        {
            // Rejects null, empty or whitespace keys and keys already present, so the first set
            // added under a key wins. For example, adding two sets keyed "A" returns true, then
            // false, and keeps the first set.
            if (string.IsNullOrWhiteSpace(parameterSet.Key) || parameterSets.ContainsKey(parameterSet.Key))
                return false;

            parameterSets.Add(parameterSet.Key, parameterSet);

            return true;
        }
    }

    /// <summary>
    /// One named parameter set, whose parameters are keyed by Id under the same unique, non-blank
    /// rule as the sets.
    /// </summary>
    public class PackageParameterSetModel : IPackageParameterSetModel, ICloneable
    {
        private readonly IDictionary<string, IPackageParameterModelBase> parameters = new Dictionary<string, IPackageParameterModelBase>();

        public PackageParameterSetModel(string name)
        {
            Key = name;
        }

        public string Key { get; internal set; }

        public ICollection<IPackageParameterModelBase> Parameters => parameters.Values;

        public IPackageParameterModelBase this[string id]
        {
            get
            {
                return parameters.ContainsKey(id) ? parameters[id] : null;
            }
        }

        public bool ContainsParameter(string id)
        {
            return parameters.ContainsKey(id);
        }

        /// <summary>
        /// The clone keeps Key and holds a clone of each parameter. The parameter models override
        /// Clone with a copy constructor, so each cloned entry is a new object.
        /// </summary>
        public object Clone()
        {
            PackageParameterSetModel clone = new PackageParameterSetModel(Key);
            parameters.Values.ForEach(parameter =>
            {
                clone.TryAddParameter((IPackageParameterModelBase)((ICloneable)parameter).Clone());
            });

            return clone;
        }

        public bool TryAddParameter(IPackageParameterModelBase parameter)
        {
            // Applies the same rule as TryAddParameterSet to the parameter Id: blank or already
            // used ids return false and leave the dictionary unchanged.
            if (string.IsNullOrWhiteSpace(parameter.Id) || parameters.ContainsKey(parameter.Id))
                return false;

            parameters.Add(parameter.Id, parameter);

            return true;
        }
    }
    #endregion

    #region Device Package

    /// <summary>
    /// Describes a firmware package available for download, with its version, size, system type and
    /// download location.
    /// </summary>
    public class DownloadablePackage : IDownloadablePackage
    {
        public string Type { get; set; }


        /// <summary>
        /// True for firmware below major version 1: for example, 0.9.2 gives true and 1.0.0 gives
        /// false. FirmwareVersion must be set before this is read, or the property access throws.
        /// </summary>
        public bool IsSpecialDevicePackage
        {
            get
            {
                return FirmwareVersion.Major < 1;
            }
        }

        public int HardwareIndex { get; internal set; }

        public string Name { get; internal set; }

        public string Variation { get; set; }

        public System.Version ObvobexConfigurationMinVersion { get; internal set; }

        public System.Version FirmwareVersion { get; set; }

        public string DownloadUrl { get; internal set; }

        public SystemTypeEnum SystemType { get; internal set; }

        public double Size { get; internal set; }

        public string FirmwareVersionShort { get; internal set; }

        public string PackageId { get; internal set; }

        public bool SyriTro { get; internal set; }

        public bool SyriTroOnly { get; internal set; }

        public override string ToString()
        {
            // Variation appears in parentheses only when it has text. With name X, version 1.2.0
            // and a blank variation, this prints "X 1.2.0" followed by the download URL. With
            // variation B, it prints "X(B) 1.2.0" and the URL.
            return (string.IsNullOrWhiteSpace(Variation))
                ? $"{Name} {FirmwareVersion} {DownloadUrl}"
                : $"{Name}({Variation}) {FirmwareVersion} {DownloadUrl}";
        }
    }

    #endregion
}
