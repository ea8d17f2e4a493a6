/*
 * Converts raw component parameter definitions into package parameter models, and refreshes
 * existing package models from raw ones. Create checks the raw model's runtime type in a fixed
 * order. It fills unset values from the optional parameter set and then from fixed defaults, and
 * builds a string model when no branch matches. Update first runs UpdateBase, then tries an
 * ordered list of typed updaters until one reports that it handled the pair. That updater also
 * copies the configuration estimate and the config-only-when-changed flag. The dependency,
 * datapoint-view filter and change-attributes factories are handed to the base class by the
 * constructor, and both paths reach them through inherited members.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using static Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.PackageComponentModel;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    /// <summary>
    /// Specialises ParameterFactory for component parameters. Create and Update are the public
    /// entry points. The only state this class adds is the updateMethods list; the three helper
    /// factories are held by the base class.
    /// </summary>
    public class ComponentParameterFactory : ParameterFactory, IComponentParameterFactory
    {
        /// <summary>
        /// Adds no checks of its own. The three factories go straight to the base constructor, and
        /// Create and Update later read them back through the inherited
        /// ParameterDependenciesFactory, ParameterDatapointviewFilterFactory and
        /// ParameterChangeAttributesFactory members.
        /// </summary>
        public ComponentParameterFactory(
            IParameterDependenciesFactory parameterDependenciesFactory,
            IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory,
            IParameterChangeAttributesFactory parameterChangeAttributesFactory)
            : base(parameterDependenciesFactory, parameterDatapointviewFilterFactory, parameterChangeAttributesFactory)
        {
        }

        /// <summary>
        /// Returns a new package model from the first branch whose type test matches, tried in this
        /// order: bool, string, enum, integer, unsigned integer, float, channel, channel reference,
        /// datapoint view, header, group. ObvobexHint, Adoptable and UsedInConfiguration, and in
        /// most branches CopyToChannel and Persist, follow a three-step chain: the raw value, else
        /// the parameter set's value, else a fixed default. For example, Persist null on the raw
        /// model and true on the set gives true; with no set it gives false. parameterSet may be
        /// null because every read of it goes through ?.
        /// </summary>
        public override IPackageParameterModelBase Create(IRawParameterModelBase parameterModel, IRawParameterSet parameterSet = null)
        {
            // The test is on RawParameterBoolModel, but the estimate and config-only values below
            // cast to RawDefinitionsModel.ComponentParameterBoolModel. A raw bool model must
            // therefore also be of that type, or the cast throws InvalidCastException. The same
            // pairing of tested type and cast type holds in every branch down to channel
            // reference.
            if (parameterModel is RawParameterBoolModel parameterBoolModel)
            {
                // A missing Index becomes the string "0" and a missing Count becomes 1. A missing
                // default value becomes "false", because Boolean.FalseString is "False" and
                // ToLower lowers it. ConfEstMilliSec of 1500 becomes a TimeSpan of 1.5 seconds,
                // and null becomes TimeSpan.Zero. Dependencies and change attributes are built
                // fresh by the helper factories for each call.
                return new ParameterBoolModel(
                    id: parameterModel.Id,
                    key: parameterModel.Key,
                    label: parameterModel.Label,
                    index: parameterModel.Index ?? "0",
                    count: parameterModel.Count ?? 1,
                    dependencies: ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions),
                    defaultValue: parameterBoolModel.DefaultValue ?? Boolean.FalseString.ToLower(),
                    obvobexHint: parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.Standard,
                    configurationEstimate: TimeSpan.FromMilliseconds(((RawDefinitionsModel.ComponentParameterBoolModel) parameterModel).ConfEstMilliSec ?? 0),
                    configOnlyWhenChanged: ((RawDefinitionsModel.ComponentParameterBoolModel) parameterModel).ConfigOnlyWhenChanged ?? false,
                    copyToChannel: parameterModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? true,
                    persist: parameterModel.Persist ?? parameterSet?.Persist ?? false,
                    adoptable: parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None,
                    usedInConfiguration: parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false,
                    gdsMetaInformation: parameterModel.GdsMetaInformation ?? Array.Empty<XElement>(),
                    groupId: parameterModel.GroupId,
                    helpText: parameterModel.HelpText,
                    changeAttributes: ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray()),
                    reference: parameterModel.Reference ?? false,
                    referenceSet: parameterModel.ReferenceSet,
                    referenceKey: parameterModel.ReferenceKey,
                    referenceType: parameterModel.ReferenceType ?? ParameterReferenceType.None);
            }

            // A raw string definition lands here. A default raw model does not; it reaches the
            // final fallback instead, which builds the same package type with empty values.
            if (parameterModel is RawParameterStringModel parameterStringModel)
            {
                // Uses the bool branch's defaults for index, count, hint, estimate and the
                // set-inherited flags. A missing default value and validity expression become
                // empty strings, and a missing encoding and byte length become 0.
                return new ParameterStringModel(
                    id: parameterModel.Id,
                    key: parameterModel.Key,
                    label: parameterModel.Label,
                    index: parameterModel.Index ?? "0",
                    count: parameterModel.Count ?? 1,
                    dependencies: ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions),
                    defaultValue: parameterStringModel.DefaultValue ?? String.Empty,
                    obvobexHint: parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.Standard,
                    validityExpression: parameterStringModel.ValidityExpression ?? String.Empty,
                    encoding: parameterStringModel.Encoding ?? 0,
                    byteLength: parameterStringModel.ByteLength ?? 0,
                    configurationEstimate: TimeSpan.FromMilliseconds(((RawDefinitionsModel.ComponentParameterStringModel) parameterModel).ConfEstMilliSec ?? 0),
                    configOnlyWhenChanged: ((RawDefinitionsModel.ComponentParameterStringModel) parameterModel).ConfigOnlyWhenChanged ?? false,
                    copyToChannel: parameterModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? true,
                    persist: parameterModel.Persist ?? parameterSet?.Persist ?? false,
                    adoptable: parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None,
                    usedInConfiguration: parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false,
                    gdsMetaInformation: parameterModel.GdsMetaInformation ?? Array.Empty<XElement>(),
                    groupId: parameterModel.GroupId,
                    helpText: parameterModel.HelpText,
                    changeAttributes: ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray()),
                    reference: parameterModel.Reference ?? false,
                    referenceSet: parameterModel.ReferenceSet,
                    referenceKey: parameterModel.ReferenceKey,
                    referenceType: parameterModel.ReferenceType ?? ParameterReferenceType.None);
            }

            // Enum definitions carry their allowed values as a string list alongside the default.
            if (parameterModel is RawParameterEnumModel parameterEnumModel)
            {
                // Values falls back to an empty array, so the package enum model never receives a
                // null list, even when the raw definition gives no choices. A missing default
                // becomes an empty string rather than the first listed value.
                return new ParameterEnumModel(
                    id: parameterModel.Id,
                    key: parameterModel.Key,
                    label: parameterModel.Label,
                    index: parameterModel.Index ?? "0",
                    count: parameterModel.Count ?? 1,
                    dependencies: ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions),
                    values: parameterEnumModel.Values ?? new string[0],
                    defaultValue: parameterEnumModel.DefaultValue ?? String.Empty,
                    obvobexHint: parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.Standard,
                    configurationEstimate: TimeSpan.FromMilliseconds(((RawDefinitionsModel.ComponentParameterEnumModel) parameterModel).ConfEstMilliSec ?? 0),
                    configOnlyWhenChanged: ((RawDefinitionsModel.ComponentParameterEnumModel) parameterModel).ConfigOnlyWhenChanged ?? false,
                    copyToChannel: parameterModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? true,
                    persist: parameterModel.Persist ?? parameterSet?.Persist ?? false,
                    adoptable: parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None,
                    usedInConfiguration: parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false,
                    gdsMetaInformation: parameterModel.GdsMetaInformation ?? Array.Empty<XElement>(),
                    groupId: parameterModel.GroupId,
                    helpText: parameterModel.HelpText,
                    changeAttributes: ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray()),
                    reference: parameterModel.Reference ?? false,
                    referenceSet: parameterModel.ReferenceSet,
                    referenceKey: parameterModel.ReferenceKey,
                    referenceType: parameterModel.ReferenceType ?? ParameterReferenceType.None);
            }

            // Integer definitions add bounds, named ranges, resolution and unit to the shared
            // fields.
            if (parameterModel is RawParameterIntegerModel parameterIntegerModel)
            {
                // Unset bounds widen to the full int range. A definition that sets only Maximum
                // 100 yields the range -2147483648 to 100. Resolution defaults to 1, unit to an
                // empty string, and ranges to an empty array of string-and-int pair tuples. The
                // default value stays a string, "0" when missing.
                return new ParameterIntegerModel(
                    id: parameterModel.Id,
                    key: parameterModel.Key,
                    label: parameterModel.Label,
                    index: parameterModel.Index ?? "0",
                    count: parameterModel.Count ?? 1,
                    dependencies: ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions),
                    defaultValue: parameterIntegerModel.DefaultValue ?? "0",
                    minimum: parameterIntegerModel.Minimum ?? int.MinValue,
                    maximum: parameterIntegerModel.Maximum ?? int.MaxValue,
                    ranges: parameterIntegerModel.Ranges ?? new Tuple<Tuple<String, int>, Tuple<String, int>>[0],
                    resolution: parameterIntegerModel.Resolution ?? 1,
                    unit: parameterIntegerModel.Unit ?? String.Empty,
                    obvobexHint: parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.Standard,
                    configurationEstimate: TimeSpan.FromMilliseconds(((RawDefinitionsModel.ComponentParameterIntegerModel) parameterModel).ConfEstMilliSec ?? 0),
                    configOnlyWhenChanged: ((RawDefinitionsModel.ComponentParameterIntegerModel) parameterModel).ConfigOnlyWhenChanged ?? false,
                    copyToChannel: parameterModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? true,
                    persist: parameterModel.Persist ?? parameterSet?.Persist ?? false,
                    adoptable: parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None,
                    usedInConfiguration: parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false,
                    gdsMetaInformation: parameterModel.GdsMetaInformation ?? Array.Empty<XElement>(),
                    groupId: parameterModel.GroupId,
                    helpText: parameterModel.HelpText,
                    changeAttributes: ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray()),
                    reference: parameterModel.Reference ?? false,
                    referenceSet: parameterModel.ReferenceSet,
                    referenceKey: parameterModel.ReferenceKey,
                    referenceType: parameterModel.ReferenceType ?? ParameterReferenceType.None);
            }

            // Unsigned variant of the integer branch, using the same field layout over uint.
            if (parameterModel is RawParameterUIntegerModel parameterUIntegerModel)
            {
                // An unset minimum becomes uint.MinValue, which is 0, and an unset maximum becomes
                // uint.MaxValue, 4294967295. Resolution still defaults to 1 and the default value
                // to the string "0".
                return new ParameterUIntegerModel(
                    id: parameterModel.Id,
                    key: parameterModel.Key,
                    label: parameterModel.Label,
                    index: parameterModel.Index ?? "0",
                    count: parameterModel.Count ?? 1,
                    dependencies: ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions),
                    defaultValue: parameterUIntegerModel.DefaultValue ?? "0",
                    minimum: parameterUIntegerModel.Minimum ?? uint.MinValue,
                    maximum: parameterUIntegerModel.Maximum ?? uint.MaxValue,
                    ranges: parameterUIntegerModel.Ranges ?? new Tuple<Tuple<String, uint>, Tuple<String, uint>>[0],
                    resolution: parameterUIntegerModel.Resolution ?? 1,
                    unit: parameterUIntegerModel.Unit ?? String.Empty,
                    obvobexHint: parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.Standard,
                    configurationEstimate: TimeSpan.FromMilliseconds(((RawDefinitionsModel.ComponentParameterUIntegerModel) parameterModel).ConfEstMilliSec ?? 0),
                    configOnlyWhenChanged: ((RawDefinitionsModel.ComponentParameterUIntegerModel) parameterModel).ConfigOnlyWhenChanged ?? false,
                    copyToChannel: parameterModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? true,
                    persist: parameterModel.Persist ?? parameterSet?.Persist ?? false,
                    adoptable: parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None,
                    usedInConfiguration: parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false,
                    gdsMetaInformation: parameterModel.GdsMetaInformation ?? Array.Empty<XElement>(),
                    groupId: parameterModel.GroupId,
                    helpText: parameterModel.HelpText,
                    changeAttributes: ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray()),
                    reference: parameterModel.Reference ?? false,
                    referenceSet: parameterModel.ReferenceSet,
                    referenceKey: parameterModel.ReferenceKey,
                    referenceType: parameterModel.ReferenceType ?? ParameterReferenceType.None);
            }

            // Float definitions add a digits setting on top of the integer-style fields.
            if (parameterModel is RawParameterFloatModel parameterFloatModel)
            {
                // An unset minimum is double.MinValue, the most negative finite double, not the
                // smallest positive one. Together with double.MaxValue this leaves the value
                // unbounded in both directions. Resolution defaults to 0.1, digits to 1, and the
                // default value to the string "0".
                return new ParameterFloatModel(
                    id: parameterModel.Id,
                    key: parameterModel.Key,
                    label: parameterModel.Label,
                    index: parameterModel.Index ?? "0",
                    count: parameterModel.Count ?? 1,
                    dependencies: ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions),
                    defaultValue: parameterFloatModel.DefaultValue ?? "0",
                    minimum: parameterFloatModel.Minimum ?? double.MinValue,
                    maximum: parameterFloatModel.Maximum ?? double.MaxValue,
                    ranges: parameterFloatModel.Ranges ?? new Tuple<Tuple<String, double>, Tuple<String, double>>[0],
                    resolution: parameterFloatModel.Resolution ?? 0.1,
                    unit: parameterFloatModel.Unit ?? String.Empty,
                    digits: parameterFloatModel.Digits ?? 1,
                    obvobexHint: parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.Standard,
                    configurationEstimate: TimeSpan.FromMilliseconds(((RawDefinitionsModel.ComponentParameterFloatModel) parameterModel).ConfEstMilliSec ?? 0),
                    configOnlyWhenChanged: ((RawDefinitionsModel.ComponentParameterFloatModel) parameterModel).ConfigOnlyWhenChanged ?? false,
                    copyToChannel: parameterModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? true,
                    persist: parameterModel.Persist ?? parameterSet?.Persist ?? false,
                    adoptable: parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None,
                    usedInConfiguration: parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false,
                    gdsMetaInformation: parameterModel.GdsMetaInformation ?? Array.Empty<XElement>(),
                    groupId: parameterModel.GroupId,
                    helpText: parameterModel.HelpText,
                    changeAttributes: ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray()),
                    reference: parameterModel.Reference ?? false,
                    referenceSet: parameterModel.ReferenceSet,
                    referenceKey: parameterModel.ReferenceKey,
                    referenceType: parameterModel.ReferenceType ?? ParameterReferenceType.None);
            }

            // Channel definitions carry a value list, a ShowDerived flag and a selection
            // restriction.
            if (parameterModel is RawParameterChannelModel parameterChannelModel)
            {
                // Values is passed on as it stands, with no empty-array fallback as in the enum
                // branch, so a null list reaches the package model as null. ShowDerived defaults
                // to false, and RestrictSelection defaults to ParameterChannelSelectionType.Both.
                return new ParameterChannelModel(
                    id: parameterModel.Id,
                    key: parameterModel.Key,
                    label: parameterModel.Label,
                    index: parameterModel.Index ?? "0",
                    count: parameterModel.Count ?? 1,
                    dependencies: ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions),
                    values: parameterChannelModel.Values,
                    showDerived: parameterChannelModel.ShowDerived ?? false,
                    parameterChannelSelectionType: parameterChannelModel.RestrictSelection ?? ParameterChannelSelectionType.Both,
                    obvobexHint: parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.Standard,
                    configurationEstimate: TimeSpan.FromMilliseconds(((RawDefinitionsModel.ComponentParameterChannelModel) parameterModel).ConfEstMilliSec ?? 0),
                    configOnlyWhenChanged: ((RawDefinitionsModel.ComponentParameterChannelModel) parameterModel).ConfigOnlyWhenChanged ?? false,
                    copyToChannel: parameterModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? true,
                    persist: parameterModel.Persist ?? parameterSet?.Persist ?? false,
                    adoptable: parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None,
                    usedInConfiguration: parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false,
                    gdsMetaInformation: parameterModel.GdsMetaInformation ?? Array.Empty<XElement>(),
                    groupId: parameterModel.GroupId,
                    helpText: parameterModel.HelpText,
                    changeAttributes: ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray()),
                    reference: parameterModel.Reference ?? false,
                    referenceSet: parameterModel.ReferenceSet,
                    referenceKey: parameterModel.ReferenceKey,
                    referenceType: parameterModel.ReferenceType ?? ParameterReferenceType.None);
            }

            // Channel-reference definitions carry only a value list beyond the shared fields.
            if (parameterModel is RawParameterChannelRefModel parameterChannelRefModel)
            {
                // Like the channel branch, but without the derived and selection settings. Values
                // again passes through with no fallback.
                return new ParameterChannelRefModel(
                    id: parameterModel.Id,
                    key: parameterModel.Key,
                    label: parameterModel.Label,
                    index: parameterModel.Index ?? "0",
                    count: parameterModel.Count ?? 1,
                    dependencies: ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions),
                    values: parameterChannelRefModel.Values,
                    obvobexHint: parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.Standard,
                    configurationEstimate: TimeSpan.FromMilliseconds(((RawDefinitionsModel.ComponentParameterChannelRefModel) parameterModel).ConfEstMilliSec ?? 0),
                    configOnlyWhenChanged: ((RawDefinitionsModel.ComponentParameterChannelRefModel) parameterModel).ConfigOnlyWhenChanged ?? false,
                    copyToChannel: parameterModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? true,
                    persist: parameterModel.Persist ?? parameterSet?.Persist ?? false,
                    adoptable: parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None,
                    usedInConfiguration: parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false,
                    gdsMetaInformation: parameterModel.GdsMetaInformation ?? Array.Empty<XElement>(),
                    groupId: parameterModel.GroupId,
                    helpText: parameterModel.HelpText,
                    changeAttributes: ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray()),
                    reference: parameterModel.Reference ?? false,
                    referenceSet: parameterModel.ReferenceSet,
                    referenceKey: parameterModel.ReferenceKey,
                    referenceType: parameterModel.ReferenceType ?? ParameterReferenceType.None);
            }

            // This branch tests the concrete RawDefinitionsModel type directly, so the later cast
            // for the estimate uses the same type and cannot fail here.
            if (parameterModel is RawDefinitionsModel.ComponentParameterDatapointviewModel parameterDatapointviewModel)
            {
                // The raw value strings, or an empty array when they are absent, are parsed into
                // filters by the datapoint-view filter factory before construction. Unlike the
                // typed branches above, copyToChannel ignores the parameter set and defaults to
                // false. Persist, Adoptable, UsedInConfiguration and ObvobexHint still inherit
                // from the set.
                return new ParameterDatapointviewModel(
                    id: parameterModel.Id,
                    key: parameterModel.Key,
                    label: parameterModel.Label,
                    index: parameterModel.Index ?? "0",
                    count: parameterModel.Count ?? 1,
                    dependencies: ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions),
                    values: ParameterDatapointviewFilterFactory.Parse(parameterDatapointviewModel.Values?.ToArray() ?? new string[0]),
                    obvobexHint: parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.Standard,
                    configurationEstimate: TimeSpan.FromMilliseconds(((RawDefinitionsModel.ComponentParameterDatapointviewModel) parameterModel).ConfEstMilliSec ?? 0),
                    configOnlyWhenChanged: ((RawDefinitionsModel.ComponentParameterDatapointviewModel) parameterModel).ConfigOnlyWhenChanged ?? false,
                    copyToChannel: parameterModel.CopyToChannel ?? false,
                    persist: parameterModel.Persist ?? parameterSet?.Persist ?? false,
                    adoptable: parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None,
                    usedInConfiguration: parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false,
                    gdsMetaInformation: parameterModel.GdsMetaInformation ?? Array.Empty<XElement>(),
                    groupId: parameterModel.GroupId,
                    helpText: parameterModel.HelpText,
                    changeAttributes: ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray()),
                    reference: parameterModel.Reference ?? false,
                    referenceSet: parameterModel.ReferenceSet,
                    referenceKey: parameterModel.ReferenceKey,
                    referenceType: parameterModel.ReferenceType ?? ParameterReferenceType.None);
            }

            // Header definitions add only a separator flag, which defaults to false.
            if (parameterModel is RawDefinitionsModel.ComponentParameterHeaderModel parameterHeaderModel)
            {
                // Headers carry no configuration cost: the estimate is fixed at TimeSpan.Zero and
                // configOnlyWhenChanged at false, whatever the raw data says. CopyToChannel and
                // Persist read only the raw model and default to false. ObvobexHint, Adoptable and
                // UsedInConfiguration still fall back to the set.
                return new ParameterHeaderModel(
                    id: parameterModel.Id,
                    key: parameterModel.Key,
                    label: parameterModel.Label,
                    index: parameterModel.Index ?? "0",
                    count: parameterModel.Count ?? 1,
                    dependencies: ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions),
                    separator: parameterHeaderModel.Separator ?? false,
                    obvobexHint: parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.Standard,
                    configurationEstimate: TimeSpan.Zero,
                    configOnlyWhenChanged: false,
                    copyToChannel: parameterModel.CopyToChannel ?? false,
                    persist: parameterModel.Persist ?? false,
                    adoptable: parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None,
                    usedInConfiguration: parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false,
                    gdsMetaInformation: parameterModel.GdsMetaInformation ?? Array.Empty<XElement>(),
                    groupId: parameterModel.GroupId,
                    helpText: parameterModel.HelpText,
                    changeAttributes: ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray()),
                    reference: parameterModel.Reference ?? false,
                    referenceSet: parameterModel.ReferenceSet,
                    referenceKey: parameterModel.ReferenceKey,
                    referenceType: parameterModel.ReferenceType ?? ParameterReferenceType.None);
            }

            // Group definitions add only an expanded flag.
            if (parameterModel is RawDefinitionsModel.ComponentParameterGroupModel parameterGroupModel)
            {
                // Follows the header rules for the estimate, configOnlyWhenChanged, copyToChannel
                // and persist. Expanded defaults to false when the raw definition leaves it unset.
                return new ParameterGroupModel(
                    id: parameterModel.Id,
                    key: parameterModel.Key,
                    label: parameterModel.Label,
                    index: parameterModel.Index ?? "0",
                    count: parameterModel.Count ?? 1,
                    dependencies: ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions),
                    expanded: parameterGroupModel.Expanded ?? false,
                    obvobexHint: parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.Standard,
                    configurationEstimate: TimeSpan.Zero,
                    configOnlyWhenChanged: false,
                    copyToChannel: parameterModel.CopyToChannel ?? false,
                    persist: parameterModel.Persist ?? false,
                    adoptable: parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None,
                    usedInConfiguration: parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false,
                    gdsMetaInformation: parameterModel.GdsMetaInformation ?? Array.Empty<XElement>(),
                    groupId: parameterModel.GroupId,
                    helpText: parameterModel.HelpText,
                    changeAttributes: ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray()),
                    reference: parameterModel.Reference ?? false,
                    referenceSet: parameterModel.ReferenceSet,
                    referenceKey: parameterModel.ReferenceKey,
                    referenceType: parameterModel.ReferenceType ?? ParameterReferenceType.None);
            }

            // Any raw model that matched no branch becomes a plain string model, with an empty
            // default and validity expression and zero encoding and byte length. The two casts
            // below require it to be a RawDefinitionsModel.ComponentParameterDefaultModel; any
            // other unmatched type throws InvalidCastException. A null parameterModel also ends up
            // here and fails on parameterModel.Id with NullReferenceException, because named
            // arguments are evaluated in written order.
            return new ParameterStringModel(
                id: parameterModel.Id,
                key: parameterModel.Key,
                label: parameterModel.Label,
                index: parameterModel.Index ?? "0",
                count: parameterModel.Count ?? 1,
                dependencies: ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions),
                defaultValue: string.Empty,
                obvobexHint: parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.Standard,
                validityExpression: string.Empty,
                encoding: 0,
                byteLength: 0,
                configurationEstimate: TimeSpan.FromMilliseconds(((RawDefinitionsModel.ComponentParameterDefaultModel) parameterModel).ConfEstMilliSec ?? 0),
                configOnlyWhenChanged: ((RawDefinitionsModel.ComponentParameterDefaultModel) parameterModel).ConfigOnlyWhenChanged ?? false,
                copyToChannel: parameterModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? true,
                persist: parameterModel.Persist ?? parameterSet?.Persist ?? false,
                adoptable: parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None,
                usedInConfiguration: parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false,
                gdsMetaInformation: parameterModel.GdsMetaInformation ?? Array.Empty<XElement>(),
                groupId: parameterModel.GroupId,
                helpText: parameterModel.HelpText,
                changeAttributes: ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray()),
                reference: parameterModel.Reference ?? false,
                referenceSet: parameterModel.ReferenceSet,
                referenceKey: parameterModel.ReferenceKey,
                referenceType: parameterModel.ReferenceType ?? ParameterReferenceType.None);
        }

        /// <summary>
        /// Refreshes an existing package model in place from a raw model. It passes this instance's
        /// dependency and datapoint-view filter factories to the private overload, which takes no
        /// change-attributes factory.
        /// </summary>
        public override void Update(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel)
        {
            Update(packageModel, rawModel, ParameterDependenciesFactory, ParameterDatapointviewFilterFactory);
        }

        /// <summary>
        /// Handles the pair only when the package model is a ParameterBoolModel and the raw model
        /// is either a component bool model or a component default model. Because &amp;&amp;
        /// short-circuits, UpdateBool runs only after both type checks pass. When UpdateBool also
        /// returns true, the two component-only settings are copied and true is returned; otherwise
        /// false lets the next updater in the list try.
        /// </summary>
        private static bool UpdateDerivedBool(
            IPackageParameterModelBase packageModel,
            IRawParameterModelBase rawModel,
            IParameterDependenciesFactory dependenciesFactory,
            IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory)
        {
            // as yields null instead of throwing on a mismatch, so a wrong package type simply
            // leads to the false result at the end.
            var packageParameter = packageModel as ParameterBoolModel;
            var rawParameter = rawModel as RawDefinitionsModel.ComponentParameterBoolModel;
            // The default model is a second raw source. Its values are read when the bool cast
            // gives null, or when the bool model leaves a value unset.
            var modelParameter = rawModel as RawDefinitionsModel.ComponentParameterDefaultModel;

            // All three conditions must hold; a type mismatch never reaches UpdateBool at all.
            if (packageParameter != null && (rawParameter != null || modelParameter != null) && UpdateBool(packageModel, rawModel, dependenciesFactory, parameterDatapointviewFilterFactory))
            {
                // The bool model's value wins, then the default model's, then 0. A raw
                // ConfEstMilliSec of 200 gives 0.2 seconds, and no value anywhere gives
                // TimeSpan.Zero, overwriting any earlier estimate.
                packageParameter.ConfigurationEstimate = TimeSpan.FromMilliseconds(rawParameter?.ConfEstMilliSec ?? modelParameter?.ConfEstMilliSec ?? 0);
                // Same precedence. When neither raw source sets ConfigOnlyWhenChanged, the flag is
                // reset to false rather than kept at its previous value.
                packageParameter.ConfigOnlyWhenChanged = rawParameter?.ConfigOnlyWhenChanged ?? modelParameter?.ConfigOnlyWhenChanged ?? false;

                // True ends the loop in Update, so no later updater sees this pair.
                return true;
            }

            // False covers both a type mismatch and a false result from UpdateBool. In either case
            // the estimate and flag stay as they were.
            return false;
        }

        /// <summary>
        /// Same pattern as UpdateDerivedBool, for ParameterStringModel and UpdateString. Create
        /// turns default raw models into string models, so a package string model paired with a
        /// default raw model is refreshed here through the modelParameter path.
        /// </summary>
        private static bool UpdateDerivedString(
            IPackageParameterModelBase packageModel,
            IRawParameterModelBase rawModel,
            IParameterDependenciesFactory dependenciesFactory,
            IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory)
        {
            var packageParameter = packageModel as ParameterStringModel;
            var rawParameter = rawModel as RawDefinitionsModel.ComponentParameterStringModel;
            var modelParameter = rawModel as RawDefinitionsModel.ComponentParameterDefaultModel;

            // The estimate and flag below are overwritten only after UpdateString returns true.
            if (packageParameter != null && (rawParameter != null || modelParameter != null) && UpdateString(packageModel, rawModel, dependenciesFactory, parameterDatapointviewFilterFactory))
            {
                // With a default raw model this reads its ConfEstMilliSec, the same source the
                // fallback in Create uses.
                packageParameter.ConfigurationEstimate = TimeSpan.FromMilliseconds(rawParameter?.ConfEstMilliSec ?? modelParameter?.ConfEstMilliSec ?? 0);
                packageParameter.ConfigOnlyWhenChanged = rawParameter?.ConfigOnlyWhenChanged ?? modelParameter?.ConfigOnlyWhenChanged ?? false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Enum counterpart: it needs a ParameterEnumModel and a component enum or default raw
        /// model, hands the shared work to UpdateEnum, and then copies the estimate and config-only
        /// flag.
        /// </summary>
        private static bool UpdateDerivedEnum(
            IPackageParameterModelBase packageModel,
            IRawParameterModelBase rawModel,
            IParameterDependenciesFactory dependenciesFactory,
            IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory)
        {
            var packageParameter = packageModel as ParameterEnumModel;
            var rawParameter = rawModel as RawDefinitionsModel.ComponentParameterEnumModel;
            var modelParameter = rawModel as RawDefinitionsModel.ComponentParameterDefaultModel;

            // This is reached only after the bool and string updaters have returned false for the
            // pair.
            if (packageParameter != null && (rawParameter != null || modelParameter != null) && UpdateEnum(packageModel, rawModel, dependenciesFactory, parameterDatapointviewFilterFactory))
            {
                packageParameter.ConfigurationEstimate = TimeSpan.FromMilliseconds(rawParameter?.ConfEstMilliSec ?? modelParameter?.ConfEstMilliSec ?? 0);
                packageParameter.ConfigOnlyWhenChanged = rawParameter?.ConfigOnlyWhenChanged ?? modelParameter?.ConfigOnlyWhenChanged ?? false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Integer counterpart, built on UpdateInteger. The same precedence applies: the integer
        /// raw value, then the default model's value, then 0 or false.
        /// </summary>
        private static bool UpdateDerivedInteger(
            IPackageParameterModelBase packageModel,
            IRawParameterModelBase rawModel,
            IParameterDependenciesFactory dependenciesFactory,
            IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory)
        {
            var packageParameter = packageModel as ParameterIntegerModel;
            var rawParameter = rawModel as RawDefinitionsModel.ComponentParameterIntegerModel;
            var modelParameter = rawModel as RawDefinitionsModel.ComponentParameterDefaultModel;

            // A ParameterIntegerModel paired with a raw model of another typed kind, such as a
            // float definition, fails the casts and falls through to false.
            if (packageParameter != null && (rawParameter != null || modelParameter != null) && UpdateInteger(packageModel, rawModel, dependenciesFactory, parameterDatapointviewFilterFactory))
            {
                packageParameter.ConfigurationEstimate = TimeSpan.FromMilliseconds(rawParameter?.ConfEstMilliSec ?? modelParameter?.ConfEstMilliSec ?? 0);
                packageParameter.ConfigOnlyWhenChanged = rawParameter?.ConfigOnlyWhenChanged ?? modelParameter?.ConfigOnlyWhenChanged ?? false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Unsigned-integer counterpart, built on UpdateUInteger, with the same two-source
        /// precedence for the estimate and flag.
        /// </summary>
        private static bool UpdateDerivedUInteger(
            IPackageParameterModelBase packageModel,
            IRawParameterModelBase rawModel,
            IParameterDependenciesFactory dependenciesFactory,
            IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory)
        {
            var packageParameter = packageModel as ParameterUIntegerModel;
            var rawParameter = rawModel as RawDefinitionsModel.ComponentParameterUIntegerModel;
            var modelParameter = rawModel as RawDefinitionsModel.ComponentParameterDefaultModel;

            // Reached only after the bool, string, enum and integer updaters have all declined the
            // pair.
            if (packageParameter != null && (rawParameter != null || modelParameter != null) && UpdateUInteger(packageModel, rawModel, dependenciesFactory, parameterDatapointviewFilterFactory))
            {
                packageParameter.ConfigurationEstimate = TimeSpan.FromMilliseconds(rawParameter?.ConfEstMilliSec ?? modelParameter?.ConfEstMilliSec ?? 0);
                packageParameter.ConfigOnlyWhenChanged = rawParameter?.ConfigOnlyWhenChanged ?? modelParameter?.ConfigOnlyWhenChanged ?? false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Float counterpart, built on UpdateFloat. Only the estimate and config-only flag are set
        /// here; any other float fields are left to UpdateFloat.
        /// </summary>
        private static bool UpdateDerivedFloat(
            IPackageParameterModelBase packageModel,
            IRawParameterModelBase rawModel,
            IParameterDependenciesFactory dependenciesFactory,
            IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory)
        {
            var packageParameter = packageModel as ParameterFloatModel;
            var rawParameter = rawModel as RawDefinitionsModel.ComponentParameterFloatModel;
            var modelParameter = rawModel as RawDefinitionsModel.ComponentParameterDefaultModel;

            // A false result from UpdateFloat leaves ConfigurationEstimate and
            // ConfigOnlyWhenChanged untouched.
            if (packageParameter != null && (rawParameter != null || modelParameter != null) && UpdateFloat(packageModel, rawModel, dependenciesFactory, parameterDatapointviewFilterFactory))
            {
                packageParameter.ConfigurationEstimate = TimeSpan.FromMilliseconds(rawParameter?.ConfEstMilliSec ?? modelParameter?.ConfEstMilliSec ?? 0);
                packageParameter.ConfigOnlyWhenChanged = rawParameter?.ConfigOnlyWhenChanged ?? modelParameter?.ConfigOnlyWhenChanged ?? false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Channel counterpart, built on UpdateChannel, with the same two-source precedence for the
        /// estimate and flag.
        /// </summary>
        private static bool UpdateDerivedChannel(
            IPackageParameterModelBase packageModel,
            IRawParameterModelBase rawModel,
            IParameterDependenciesFactory dependenciesFactory,
            IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory)
        {
            var packageParameter = packageModel as ParameterChannelModel;
            var rawParameter = rawModel as RawDefinitionsModel.ComponentParameterChannelModel;
            var modelParameter = rawModel as RawDefinitionsModel.ComponentParameterDefaultModel;

            // Requires a ParameterChannelModel and either a component channel model or a default
            // model as the raw source.
            if (packageParameter != null && (rawParameter != null || modelParameter != null) && UpdateChannel(packageModel, rawModel, dependenciesFactory, parameterDatapointviewFilterFactory))
            {
                packageParameter.ConfigurationEstimate = TimeSpan.FromMilliseconds(rawParameter?.ConfEstMilliSec ?? modelParameter?.ConfEstMilliSec ?? 0);
                packageParameter.ConfigOnlyWhenChanged = rawParameter?.ConfigOnlyWhenChanged ?? modelParameter?.ConfigOnlyWhenChanged ?? false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Channel-reference counterpart, built on UpdateChannelRef. It is the last entry in the
        /// list, so a pair that reaches it and fails here gets no typed update at all.
        /// </summary>
        private static bool UpdateDerivedChannelRef(
            IPackageParameterModelBase packageModel,
            IRawParameterModelBase rawModel,
            IParameterDependenciesFactory dependenciesFactory,
            IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory)
        {
            var packageParameter = packageModel as ParameterChannelRefModel;
            var rawParameter = rawModel as RawDefinitionsModel.ComponentParameterChannelRefModel;
            var modelParameter = rawModel as RawDefinitionsModel.ComponentParameterDefaultModel;

            // Requires a ParameterChannelRefModel and either a component channel-reference model
            // or a default model as the raw source.
            if (packageParameter != null && (rawParameter != null || modelParameter != null) && UpdateChannelRef(packageModel, rawModel, dependenciesFactory, parameterDatapointviewFilterFactory))
            {
                packageParameter.ConfigurationEstimate = TimeSpan.FromMilliseconds(rawParameter?.ConfEstMilliSec ?? modelParameter?.ConfEstMilliSec ?? 0);
                packageParameter.ConfigOnlyWhenChanged = rawParameter?.ConfigOnlyWhenChanged ?? modelParameter?.ConfigOnlyWhenChanged ?? false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Ordered list of the eight typed updaters; Update calls them in this order and stops at
        /// the first one that returns true. Each lambda only forwards its four arguments to a
        /// static method and captures nothing. No entry names the datapoint-view, header or group
        /// types that Create builds. A new typed updater must be added here to be reached at all.
        /// </summary>
        private readonly IEnumerable<Func<IPackageParameterModelBase, IRawParameterModelBase, IParameterDependenciesFactory, IParameterDatapointviewFilterFactory, bool>> updateMethods = new[]
        {
            new Func<IPackageParameterModelBase, IRawParameterModelBase, IParameterDependenciesFactory, IParameterDatapointviewFilterFactory, bool>((package, raw, dependenciesFactory, filterFactory) => UpdateDerivedBool(package, raw, dependenciesFactory, filterFactory)),
            new Func<IPackageParameterModelBase, IRawParameterModelBase, IParameterDependenciesFactory, IParameterDatapointviewFilterFactory, bool>((package, raw, dependenciesFactory, filterFactory) => UpdateDerivedString(package, raw, dependenciesFactory, filterFactory)),
            new Func<IPackageParameterModelBase, IRawParameterModelBase, IParameterDependenciesFactory, IParameterDatapointviewFilterFactory, bool>((package, raw, dependenciesFactory, filterFactory) => UpdateDerivedEnum(package, raw, dependenciesFactory, filterFactory)),
            new Func<IPackageParameterModelBase, IRawParameterModelBase, IParameterDependenciesFactory, IParameterDatapointviewFilterFactory, bool>((package, raw, dependenciesFactory, filterFactory) => UpdateDerivedInteger(package, raw, dependenciesFactory, filterFactory)),
            new Func<IPackageParameterModelBase, IRawParameterModelBase, IParameterDependenciesFactory, IParameterDatapointviewFilterFactory, bool>((package, raw, dependenciesFactory, filterFactory) => UpdateDerivedUInteger(package, raw, dependenciesFactory, filterFactory)),
            new Func<IPackageParameterModelBase, IRawParameterModelBase, IParameterDependenciesFactory, IParameterDatapointviewFilterFactory, bool>((package, raw, dependenciesFactory, filterFactory) => UpdateDerivedFloat(package, raw, dependenciesFactory, filterFactory)),
            new Func<IPackageParameterModelBase, IRawParameterModelBase, IParameterDependenciesFactory, IParameterDatapointviewFilterFactory, bool>((package, raw, dependenciesFactory, filterFactory) => UpdateDerivedChannel(package, raw, dependenciesFactory, filterFactory)),
            new Func<IPackageParameterModelBase, IRawParameterModelBase, IParameterDependenciesFactory, IParameterDatapointviewFilterFactory, bool>((package, raw, dependenciesFactory, filterFactory) => UpdateDerivedChannelRef(package, raw, dependenciesFactory, filterFactory))
        };

        /// <summary>
        /// Runs UpdateBase first for every pair, whatever its type, and then the typed updaters in
        /// list order. If all eight return false, only the base update has taken effect, and the
        /// method still returns normally without signalling that no typed updater matched.
        /// </summary>
        private void Update(
            IPackageParameterModelBase packageModel,
            IRawParameterModelBase rawModel,
            IParameterDependenciesFactory dependenciesFactory,
            IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory)
        {
            // Runs before any typed updater and is never skipped. The typed updaters therefore
            // operate on a model whose base part has already been refreshed from rawModel.
            UpdateBase(packageModel, rawModel, dependenciesFactory, parameterDatapointviewFilterFactory);

            // Order matters only for deciding which updater handles the pair first, since each
            // checks its own package type.
            foreach (var updateMethod in updateMethods)
            {
                // Each updater returns true only when its type checks pass and its shared update
                // succeeded.
                if (updateMethod(packageModel, rawModel, dependenciesFactory, parameterDatapointviewFilterFactory))
                {
                    // Stops after the first handler, so at most one typed updater changes the
                    // model per call.
                    return;
                }
            }
        }
    }
}
