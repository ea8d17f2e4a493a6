/*
 * Builds package parameter models from raw parameter descriptions, and later merges further raw
 * descriptions into models that already exist. Create picks a branch by the runtime type of the
 * raw model. Each unset value is taken from the raw model first, then from the optional parameter
 * set, then from a fixed literal. Any raw type it does not recognise becomes a string model.
 * Update first applies the fields shared by all kinds through UpdateBase, then walks updateMethods
 * in order and stops at the first handler that reports a match. In every update a null raw value
 * keeps the current value, and the three injected factories build dependencies, datapoint view
 * filters and change attributes.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Selsatia.Sollemex.Core.Contracts.Package;
	using Selsatia.Sollemex.Core.Contracts.Parameter;
	using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
	using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
	using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
	using Selsatia.Sollemex.Universal.Types;

	/// <summary>
	/// The only instance state is the handler list and the three factories; all are set at
	/// construction and never reassigned in this class.
	/// </summary>
	public class ParameterFactory : IParameterFactory {
		/// <summary>
		/// Ordered chain of kind-specific update handlers. Each returns true once it has recognised
		/// the package model (most also need a matching raw model) and written that kind's own
		/// fields. Update stops at the first true, so an earlier entry wins if two handlers could
		/// both accept the same pair. Each of the twelve entries tests a different package model
		/// type, so at most one matches unless those model types inherit from one another. A new
		/// parameter kind needs a handler here as well as a branch in Create.
		/// </summary>
		private readonly IEnumerable<Func<IPackageParameterModelBase, IRawParameterModelBase, IParameterDependenciesFactory, IParameterDatapointviewFilterFactory, bool>> updateMethods =
			new Func<IPackageParameterModelBase, IRawParameterModelBase, IParameterDependenciesFactory, IParameterDatapointviewFilterFactory, bool>[]
				{
					UpdateHeader,
					UpdateGroup,
					UpdateBool,
					UpdateString,
					UpdateEnum,
					UpdateInteger,
					UpdateUInteger,
					UpdateFloat,
					UpdateChannel,
					UpdateChannelRef,
					UpdateDatapointview,
					UpdateJsonArray
				};

		/// <summary>
		/// Stores the three factories. Create uses all three, while the update path only receives
		/// the dependencies and datapoint view filter factories.
		/// </summary>
		public ParameterFactory(IParameterDependenciesFactory parameterDependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory, IParameterChangeAttributesFactory parameterChangeAttributesFactory) {
			ParameterDependenciesFactory = parameterDependenciesFactory;
			ParameterDatapointviewFilterFactory = parameterDatapointviewFilterFactory;
			ParameterChangeAttributesFactory = parameterChangeAttributesFactory;
		}

		/// <summary>
		/// Builds dependency objects from the list of referenced parameters and the list of
		/// conditions. Every Create branch uses it, and Update passes it on to the handlers.
		/// </summary>
		protected IParameterDependenciesFactory ParameterDependenciesFactory { get; }

		/// <summary>
		/// Parses the string values of datapoint view parameters into filters. Create uses it in
		/// the datapoint view branch, and Update passes it on to UpdateDatapointview.
		/// </summary>
		protected IParameterDatapointviewFilterFactory ParameterDatapointviewFilterFactory { get; }

		/// <summary>
		/// Turns raw change attributes into their package form. Only Create calls it, so Update
		/// never changes a model's change attributes.
		/// </summary>
		protected IParameterChangeAttributesFactory ParameterChangeAttributesFactory { get; }

		/// <summary>
		/// Each branch below repeats the same pattern for one raw type and returns at once, so the
		/// order of the type tests decides the branch if a raw object matches more than one.
		/// parameterSet is optional: when it is null, every parameterSet?. chain yields null and
		/// the literal default at the end of that chain applies.
		/// </summary>
		public virtual IPackageParameterModelBase Create(IRawParameterModelBase parameterModel, IRawParameterSet parameterSet = null) {
			// Header branch; its only kind-specific value is Separator, which is false when unset.
			if (parameterModel is RawParameterHeaderModel rawParameterHeaderModel) {
				var id = rawParameterHeaderModel.Id;
				var key = rawParameterHeaderModel.Key;
				var label = rawParameterHeaderModel.Label;
				// Index is kept as a string and defaults to "0"; the dimension count defaults to
				// 1, so an unset Count gives a single instance.
				var index = rawParameterHeaderModel.Index ?? "0";
				var dims = rawParameterHeaderModel.Count ?? 1;
				// The raw dependency parameter and condition lists are passed as they are, null
				// included; unlike UpdateBase, nothing here checks whether they are empty.
				var dependencies = ParameterDependenciesFactory.Create(rawParameterHeaderModel.DependencyParameter, rawParameterHeaderModel.DependencyConditions);
				var separator = rawParameterHeaderModel.Separator ?? false;
				// Three-level fallback used for all inheritable flags. For example, with a raw
				// ObvobexHint of null and a set hint of Off the result is Off; with both null it
				// is On.
				var gpahint = rawParameterHeaderModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				var copyToChannel = rawParameterHeaderModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = rawParameterHeaderModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = rawParameterHeaderModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = rawParameterHeaderModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				// A missing meta-information list becomes an empty array, so the model never
				// receives null here.
				var metaInformation = rawParameterHeaderModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = rawParameterHeaderModel.GroupId ?? rawParameterHeaderModel.GroupId;
				var helpText = parameterModel.HelpText;
				// The ?. passes null rather than an empty array to the change attributes factory
				// when the raw model has no change attributes.
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				// Reference data is not inherited from the parameter set: Reference defaults to
				// false and ReferenceType to None, while ReferenceSet and ReferenceKey may stay
				// null.
				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				return new PackageParameterHeaderModel(id, key, label, index, dims, dependencies,
					separator, gpahint, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId, helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}
			// Group branch; groups start expanded (Expanded true) unless the raw model says
			// otherwise.
			if (parameterModel is RawParameterGroupModel rawParameterGroupModel) {
				var id = rawParameterGroupModel.Id;
				var key = rawParameterGroupModel.Key;
				var label = rawParameterGroupModel.Label;
				var index = rawParameterGroupModel.Index ?? "0";
				var dims = rawParameterGroupModel.Count ?? 1;
				var dependencies = ParameterDependenciesFactory.Create(rawParameterGroupModel.DependencyParameter, rawParameterGroupModel.DependencyConditions);
				var expanded = rawParameterGroupModel.Expanded ?? true;
				var gpahint = rawParameterGroupModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				var copyToChannel = rawParameterGroupModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = rawParameterGroupModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = rawParameterGroupModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = rawParameterGroupModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				var metaInformation = rawParameterGroupModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = rawParameterGroupModel.GroupId ?? rawParameterGroupModel.GroupId;
				var helpText = parameterModel.HelpText;
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				return new PackageParameterGroupModel(id, key, label, index, dims, dependencies,
					expanded, gpahint, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId, helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}
			// Bool branch; the default value stays a string, so it is not parsed or checked here.
			if (parameterModel is RawParameterBoolModel rawParameterBoolModel) {
				var id = rawParameterBoolModel.Id;
				var key = rawParameterBoolModel.Key;
				var label = rawParameterBoolModel.Label;
				var index = rawParameterBoolModel.Index ?? "0";
				var dims = rawParameterBoolModel.Count ?? 1;
				var dependencies = ParameterDependenciesFactory.Create(rawParameterBoolModel.DependencyParameter, rawParameterBoolModel.DependencyConditions);
				// An unset bool default is the literal text "false".
				var defaultValue = rawParameterBoolModel.DefaultValue ?? "false";
				var gpahint = rawParameterBoolModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				var copyToChannel = rawParameterBoolModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = rawParameterBoolModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = rawParameterBoolModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = rawParameterBoolModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				var metaInformation = rawParameterBoolModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = rawParameterBoolModel.GroupId ?? rawParameterBoolModel.GroupId;
				var helpText = parameterModel.HelpText;
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				return new PackageParameterBoolModel(id, key, label, index, dims, dependencies,
					defaultValue, gpahint, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId, helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}
			// String branch; besides the default text it carries a validity expression, an
			// encoding and a byte length.
			if (parameterModel is RawParameterStringModel rawParameterStringModel) {
				var id = rawParameterStringModel.Id;
				var key = rawParameterStringModel.Key;
				var label = rawParameterStringModel.Label;
				var index = rawParameterStringModel.Index ?? "0";
				var dims = rawParameterStringModel.Count ?? 1;
				var dependencies = ParameterDependenciesFactory.Create(rawParameterStringModel.DependencyParameter, rawParameterStringModel.DependencyConditions);
				var defaultValue = rawParameterStringModel.DefaultValue ?? string.Empty;
				var gpahint = rawParameterStringModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				// An unset validity expression becomes an empty string, encoding becomes None and
				// ByteLength becomes 0.
				var validityExpression = rawParameterStringModel.ValidityExpression ?? string.Empty;
				var encoding = rawParameterStringModel.Encoding ?? EncodingTypeEnum.None;
				var byteLength = rawParameterStringModel.ByteLength ?? 0;
				var copyToChannel = rawParameterStringModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = rawParameterStringModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = rawParameterStringModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = rawParameterStringModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				var metaInformation = rawParameterStringModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = rawParameterStringModel.GroupId ?? rawParameterStringModel.GroupId;
				var helpText = parameterModel.HelpText;
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				return new PackageParameterStringModel(id, key, label, index, dims, dependencies,
					defaultValue, gpahint, validityExpression, encoding, byteLength, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId, helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}
			// Enum branch; the allowed values and the default are both kept as strings.
			if (parameterModel is RawParameterEnumModel rawParameterEnumModel) {
				var id = rawParameterEnumModel.Id;
				var key = rawParameterEnumModel.Key;
				var label = rawParameterEnumModel.Label;
				var index = rawParameterEnumModel.Index ?? "0";
				var dims = rawParameterEnumModel.Count ?? 1;
				var dependencies = ParameterDependenciesFactory.Create(rawParameterEnumModel.DependencyParameter, rawParameterEnumModel.DependencyConditions);
				// A missing value list becomes an empty array; the default is not checked against
				// the values.
				var values = rawParameterEnumModel.Values ?? new string[0];
				var defaultValue = rawParameterEnumModel.DefaultValue ?? string.Empty;
				var gpahint = rawParameterEnumModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				var copyToChannel = rawParameterEnumModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = rawParameterEnumModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = rawParameterEnumModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = rawParameterEnumModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				var metaInformation = rawParameterEnumModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = rawParameterEnumModel.GroupId ?? rawParameterEnumModel.GroupId;
				var helpText = parameterModel.HelpText;
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				return new PackageParameterEnumModel(id, key, label, index, dims, dependencies,
					values, defaultValue, gpahint, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId, helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}
			// Integer branch; limits default to the full int range and Ranges to an empty array.
			if (parameterModel is RawParameterIntegerModel rawParameterIntegerModel) {
				var id = rawParameterIntegerModel.Id;
				var key = rawParameterIntegerModel.Key;
				var label = rawParameterIntegerModel.Label;
				var index = rawParameterIntegerModel.Index ?? "0";
				var dims = rawParameterIntegerModel.Count ?? 1;
				var dependencies = ParameterDependenciesFactory.Create(rawParameterIntegerModel.DependencyParameter, rawParameterIntegerModel.DependencyConditions);
				var defaultValue = rawParameterIntegerModel.DefaultValue ?? "0";
				// With no Minimum and no Maximum the model accepts anything from int.MinValue to
				// int.MaxValue.
				var minimum = rawParameterIntegerModel.Minimum ?? int.MinValue;
				var maximum = rawParameterIntegerModel.Maximum ?? int.MaxValue;
				var ranges = rawParameterIntegerModel.Ranges ?? new Tuple<Tuple<string, int>, Tuple<string, int>>[0];
				// Resolution is read as int? and defaults to 1.
				var resolution = (int?)rawParameterIntegerModel.Resolution ?? 1;
				var unit = rawParameterIntegerModel.Unit ?? string.Empty;
				var gpahint = rawParameterIntegerModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				var copyToChannel = rawParameterIntegerModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = rawParameterIntegerModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = rawParameterIntegerModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = rawParameterIntegerModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				var metaInformation = rawParameterIntegerModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = rawParameterIntegerModel.GroupId ?? rawParameterIntegerModel.GroupId;
				var helpText = parameterModel.HelpText;
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				return new PackageParameterIntegerModel(id, key, label, index, dims, dependencies,
					defaultValue, minimum, maximum, ranges, resolution, unit, gpahint, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId, helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}
			// Unsigned branch; the maximum is handled through int before being narrowed to uint.
			if (parameterModel is RawParameterUIntegerModel rawParameterUIntegerModel) {
				var id = rawParameterUIntegerModel.Id;
				var key = rawParameterUIntegerModel.Key;
				var label = rawParameterUIntegerModel.Label;
				var index = rawParameterUIntegerModel.Index ?? "0";
				var dims = rawParameterUIntegerModel.Count ?? 1;
				var dependencies = ParameterDependenciesFactory.Create(rawParameterUIntegerModel.DependencyParameter, rawParameterUIntegerModel.DependencyConditions);
				var defaultValue = rawParameterUIntegerModel.DefaultValue ?? "0";
				// An unset minimum becomes uint.MinValue, which is 0.
				var minimum = rawParameterUIntegerModel.Minimum ?? uint.MinValue;
				// Maximum is read through int? and becomes -1 when unset; the cast in the
				// constructor call below then narrows it.
				var maximum = (int?)rawParameterUIntegerModel.Maximum ?? -1;
				var ranges = rawParameterUIntegerModel.Ranges ?? new Tuple<Tuple<string, uint>, Tuple<string, uint>>[0];
				var resolution = (int?)rawParameterUIntegerModel.Resolution ?? 1;
				var unit = rawParameterUIntegerModel.Unit ?? string.Empty;
				var gpahint = rawParameterUIntegerModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				var copyToChannel = rawParameterUIntegerModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = rawParameterUIntegerModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = rawParameterUIntegerModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = rawParameterUIntegerModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				var metaInformation = rawParameterUIntegerModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = rawParameterUIntegerModel.GroupId ?? rawParameterUIntegerModel.GroupId;
				var helpText = parameterModel.HelpText;
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				// In an unchecked context (uint)maximum turns the -1 default into uint.MaxValue
				// (4294967295). Resolution goes through the same int-to-uint cast.
				return new PackageParameterUIntegerModel(id, key, label, index, dims, dependencies,
					defaultValue, minimum, (uint)maximum, ranges, (uint)resolution, unit, gpahint, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId, helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}
			// Float branch; limits default to the full double range, resolution to 0.1 and Digits
			// to 1.
			if (parameterModel is RawParameterFloatModel rawParameterFloatModel) {
				var id = rawParameterFloatModel.Id;
				var key = rawParameterFloatModel.Key;
				var label = rawParameterFloatModel.Label;
				var index = rawParameterFloatModel.Index ?? "0";
				var dims = rawParameterFloatModel.Count ?? 1;
				var dependencies = ParameterDependenciesFactory.Create(rawParameterFloatModel.DependencyParameter, rawParameterFloatModel.DependencyConditions);
				var defaultValue = rawParameterFloatModel.DefaultValue ?? "0";
				var minimum = rawParameterFloatModel.Minimum ?? double.MinValue;
				var maximum = rawParameterFloatModel.Maximum ?? double.MaxValue;
				var ranges = rawParameterFloatModel.Ranges ?? new Tuple<Tuple<string, double>, Tuple<string, double>>[0];
				// An unset resolution of 0.1 together with Digits 1 describes one decimal place by
				// default.
				var resolution = rawParameterFloatModel.Resolution ?? 0.1;
				var unit = rawParameterFloatModel.Unit ?? string.Empty;
				var digits = rawParameterFloatModel.Digits ?? 1;
				var gpahint = rawParameterFloatModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				var copyToChannel = rawParameterFloatModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = rawParameterFloatModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = rawParameterFloatModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = rawParameterFloatModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				var metaInformation = rawParameterFloatModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = rawParameterFloatModel.GroupId ?? rawParameterFloatModel.GroupId;
				var helpText = parameterModel.HelpText;
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				return new PackageParameterFloatModel(id, key, label, index, dims, dependencies,
					defaultValue, minimum, maximum, ranges, resolution, unit, digits, gpahint, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId, helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}
			// Channel branch. Values is passed through as given, null included, while ShowDerived
			// defaults to false and RestrictSelection to None.
			if (parameterModel is RawParameterChannelModel rawParameterChannelModel) {
				var id = rawParameterChannelModel.Id;
				var key = rawParameterChannelModel.Key;
				var label = rawParameterChannelModel.Label;
				var index = rawParameterChannelModel.Index ?? "0";
				var dims = rawParameterChannelModel.Count ?? 1;
				var dependencies = ParameterDependenciesFactory.Create(rawParameterChannelModel.DependencyParameter, rawParameterChannelModel.DependencyConditions);
				var values = rawParameterChannelModel.Values;
				var showDerived = rawParameterChannelModel.ShowDerived ?? false;
				var restrictSelection = rawParameterChannelModel.RestrictSelection ?? ParameterChannelSelectionType.None;
				var gpahint = rawParameterChannelModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				var copyToChannel = rawParameterChannelModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = rawParameterChannelModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = rawParameterChannelModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = rawParameterChannelModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				var metaInformation = rawParameterChannelModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = rawParameterChannelModel.GroupId ?? rawParameterChannelModel.GroupId;
				var helpText = parameterModel.HelpText;
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				return new PackageParameterChannelModel(id, key, label, index, dims, dependencies,
					values, showDerived, restrictSelection, gpahint, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId, helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}
			// Channel reference branch; it has the same shape as the channel branch, without
			// ShowDerived and RestrictSelection.
			if (parameterModel is RawParameterChannelRefModel rawParameterChannelRefModel) {
				var id = rawParameterChannelRefModel.Id;
				var key = rawParameterChannelRefModel.Key;
				var label = rawParameterChannelRefModel.Label;
				var index = rawParameterChannelRefModel.Index ?? "0";
				var dims = rawParameterChannelRefModel.Count ?? 1;
				var dependencies = ParameterDependenciesFactory.Create(rawParameterChannelRefModel.DependencyParameter, rawParameterChannelRefModel.DependencyConditions);
				var values = rawParameterChannelRefModel.Values;
				var gpahint = rawParameterChannelRefModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				var copyToChannel = rawParameterChannelRefModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = rawParameterChannelRefModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = rawParameterChannelRefModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = rawParameterChannelRefModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				var metaInformation = rawParameterChannelRefModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = rawParameterChannelRefModel.GroupId ?? rawParameterChannelRefModel.GroupId;
				var helpText = parameterModel.HelpText;
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				return new PackageParameterChannelRefModel(id, key, label, index, dims, dependencies,
					values, gpahint, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId, helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}
			// Datapoint view branch; its values are turned into filter objects rather than stored
			// as text.
			if (parameterModel is RawParameterDatapointviewModel rawParameterDatapointViewModel) {
				var id = rawParameterDatapointViewModel.Id;
				var key = rawParameterDatapointViewModel.Key;
				var label = rawParameterDatapointViewModel.Label;
				var index = rawParameterDatapointViewModel.Index ?? "0";
				var dims = rawParameterDatapointViewModel.Count ?? 1;
				var dependencies = ParameterDependenciesFactory.Create(rawParameterDatapointViewModel.DependencyParameter, rawParameterDatapointViewModel.DependencyConditions);
				// A null value list is replaced by an empty string array before parsing, so Parse
				// always receives an array.
				var values = ParameterDatapointviewFilterFactory.Parse(rawParameterDatapointViewModel.Values?.ToArray() ?? Array.Empty<string>());
				var gpahint = rawParameterDatapointViewModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				var copyToChannel = rawParameterDatapointViewModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = rawParameterDatapointViewModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = rawParameterDatapointViewModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = rawParameterDatapointViewModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				var metaInformation = rawParameterDatapointViewModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = rawParameterDatapointViewModel.GroupId ?? rawParameterDatapointViewModel.GroupId;
				var helpText = parameterModel.HelpText;
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				return new PackageParameterDatapointviewModel(id, key, label, index, dims, dependencies,
					values, gpahint, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId, helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}
			// JSON array branch. The definition elements are folded into one compact JSON array
			// string, which becomes the default value.
			if (parameterModel is RawParameterJsonArrayModel rawParameterJsonArrayModel) {
				// If no definition element has attributes, CreateJsonValue returns null and the
				// model's default value is null.
				var value = CreateJsonValue(rawParameterJsonArrayModel.JsonDefinitions.ToArray());
				var id = rawParameterJsonArrayModel.Id;
				var key = rawParameterJsonArrayModel.Key;
				var label = rawParameterJsonArrayModel.Label;
				var index = rawParameterJsonArrayModel.Index ?? "0";
				var dims = rawParameterJsonArrayModel.Count ?? 1;
				var dependencies = ParameterDependenciesFactory.Create(rawParameterJsonArrayModel.DependencyParameter, rawParameterJsonArrayModel.DependencyConditions);
				var defaultValue = value;
				var gpahint = rawParameterJsonArrayModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				var copyToChannel = rawParameterJsonArrayModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = rawParameterJsonArrayModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = rawParameterJsonArrayModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = rawParameterJsonArrayModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				var metaInformation = rawParameterJsonArrayModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = rawParameterJsonArrayModel.GroupId ?? rawParameterJsonArrayModel.GroupId;
				var helpText = parameterModel.HelpText;
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				return new PackageParameterJsonArrayModel(id, key, label, index, dims, dependencies,
					defaultValue, gpahint, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId, helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}

			{
				// Fallback for any raw type not matched above. It keeps the shared fields and
				// produces a string model with an empty default, no validity expression, encoding
				// None and ByteLength 0.
				var id = parameterModel.Id;
				var key = parameterModel.Key;
				var label = parameterModel.Label;
				var index = parameterModel.Index ?? "0";
				var dims = parameterModel.Count ?? 1;
				var dependencies = ParameterDependenciesFactory.Create(parameterModel.DependencyParameter, parameterModel.DependencyConditions);
				var defaultValue = string.Empty;
				var gpahint = parameterModel.ObvobexHint ?? parameterSet?.ObvobexHint ?? ObvobexHintEnum.On;
				var validityExpression = string.Empty;
				var encoding = EncodingTypeEnum.None;
				var byteLength = 0;
				var copyToChannel = parameterModel.CopyToChannel ?? parameterSet?.CopyToChannel ?? false;
				var persist = parameterModel.Persist ?? parameterSet?.Persist ?? false;
				var adoptable = parameterModel.Adoptable ?? parameterSet?.Adoptable ?? ParameterAdoptionType.None;
				var usedInConfiguration = parameterModel.UsedInConfiguration ?? parameterSet?.UsedInConfiguration ?? false;
				var metaInformation = parameterModel.GdsMetaInformation ?? Array.Empty<System.Xml.Linq.XElement>();
				var groupId = parameterModel.GroupId ?? parameterModel.GroupId;
				var helpText = parameterModel.HelpText;
				var changeAttributes = ParameterChangeAttributesFactory.Create(parameterModel.ChangeAttributes?.ToArray());

				var packageReference = parameterModel.Reference ?? false;
				var referenceSet = parameterModel.ReferenceSet;
				var referenceKey = parameterModel.ReferenceKey;
				var referenceType = parameterModel.ReferenceType ?? ParameterReferenceType.None;
				// Same constructor as the string branch; only the kind-specific arguments come
				// from literals instead of the raw model.
				return new PackageParameterStringModel(id, key, label, index, dims, dependencies,
					defaultValue, gpahint, validityExpression, encoding, byteLength, copyToChannel, persist, adoptable, usedInConfiguration, metaInformation, groupId,
					helpText, changeAttributes,
					packageReference, referenceSet, referenceKey, referenceType);
			}
		}

		/// <summary>
		/// Public entry point; it runs the update with the factories injected at construction.
		/// </summary>
		public virtual void Update(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel) {
			Update(packageModel, rawModel, ParameterDependenciesFactory, ParameterDatapointviewFilterFactory);
		}

		/// <summary>
		/// Merges the fields shared by all kinds, and does nothing unless the package model derives
		/// from PackageParameterModelBase. Each field takes the raw value when it is non-null and
		/// otherwise is reassigned its current value. ObvobexHint, CopyToChannel and the other
		/// inheritable flags do not fall back to a parameter set here.
		/// </summary>
		protected static void UpdateBase(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterModelBase m) {
				// The first five assignments cover identity and dimension: Id, Key, Label, Index
				// and Count are each overwritten only by a non-null raw value.
				m.Id = rawModel.Id ?? packageModel.Id;
				m.Key = rawModel.Key ?? packageModel.Key;
				m.Label = rawModel.Label ?? packageModel.Label;
				m.Index = rawModel.Index ?? packageModel.Index;
				m.Count = rawModel.Count ?? packageModel.Count;

				m.ObvobexHint = rawModel.ObvobexHint ?? packageModel.ObvobexHint;

				m.HelpText = rawModel.HelpText ?? packageModel.HelpText;

				// Both lists are materialised once so that the checks below and the factory call
				// read the same snapshot.
				var conditions = rawModel.DependencyConditions?.ToArray();
				var referencedParameters = rawModel.DependencyParameter?.ToArray();
				// Dependencies are rebuilt only when both lists are non-null and non-empty. An
				// empty condition list or an empty parameter list keeps the existing dependencies.
				if (conditions != null && conditions.Any() && referencedParameters != null && referencedParameters.Any()) {
					m.Dependencies = dependenciesFactory.Create(referencedParameters, conditions);
				}

				m.CopyToChannel = rawModel.CopyToChannel ?? packageModel.CopyToChannel;

				m.Persist = rawModel.Persist ?? packageModel.Persist;

				m.Adoptable = rawModel.Adoptable ?? packageModel.Adoptable;

				m.UsedInConfiguration = rawModel.UsedInConfiguration ?? packageModel.UsedInConfiguration;

				// Meta information is replaced as a whole when present; existing and new elements
				// are not merged.
				m.GdsMetaInformation = rawModel.GdsMetaInformation ?? packageModel.GdsMetaInformation;

				m.GroupId = rawModel.GroupId ?? packageModel.GroupId;

				// Reference fields follow the same rule: a non-null raw value replaces the current
				// one, and null keeps it.
				m.Reference = rawModel.Reference ?? packageModel.Reference;

				m.ReferenceSet = rawModel.ReferenceSet ?? packageModel.ReferenceSet;
				m.ReferenceKey = rawModel.ReferenceKey ?? packageModel.ReferenceKey;
				m.ReferenceType = rawModel.ReferenceType ?? packageModel.ReferenceType;
			}
		}

		/// <summary>
		/// Recognises a header only when both sides are header models; it then updates Separator
		/// alone.
		/// </summary>
		protected static bool UpdateHeader(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterHeaderModel p && rawModel is RawParameterHeaderModel r) {
				p.Separator = r.Separator ?? p.Separator;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Recognises a group only when both sides are group models; it then updates Expanded
		/// alone.
		/// </summary>
		protected static bool UpdateGroup(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterGroupModel p && rawModel is RawParameterGroupModel r) {
				p.Expanded = r.Expanded ?? p.Expanded;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Accepts either a bool raw model or a generic default model as the source of the new
		/// default text. The specific type is tested first.
		/// </summary>
		protected static bool UpdateBool(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterBoolModel m) {
				if (rawModel is RawParameterBoolModel raw) {
					m.DefaultValue = raw.DefaultValue ?? m.DefaultValue;
					return true;
				}
				// A RawParameterDefaultModel can update any kind; this path copies only its
				// DefaultValue onto a bool model.
				if (rawModel is RawParameterDefaultModel @default) {
					m.DefaultValue = @default.DefaultValue ?? m.DefaultValue;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Updates the default text, the validity expression, the encoding and the byte length.
		/// Each keeps its current value when the raw source leaves it null.
		/// </summary>
		protected static bool UpdateString(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterStringModel m) {
				if (rawModel is RawParameterStringModel raw) {
					m.DefaultValue = raw.DefaultValue ?? m.DefaultValue;
					m.ValidityExpression = raw.ValidityExpression ?? m.ValidityExpression;
					m.Encoding = raw.Encoding ?? m.Encoding;
					m.ByteLength = raw.ByteLength ?? m.ByteLength;
					return true;
				}
				// The generic default model supplies the same four string fields, so string models
				// can be updated from either raw form.
				if (rawModel is RawParameterDefaultModel @default) {
					m.DefaultValue = @default.DefaultValue ?? m.DefaultValue;
					m.ValidityExpression = @default.ValidityExpression ?? m.ValidityExpression;
					m.Encoding = @default.Encoding ?? m.Encoding;
					m.ByteLength = @default.ByteLength ?? m.ByteLength;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Replaces the allowed values and the default independently: a raw model with only Values
		/// keeps the old default, even if that default is no longer among the values.
		/// </summary>
		protected static bool UpdateEnum(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterEnumModel m) {
				if (rawModel is RawParameterEnumModel raw) {
					m.Values = raw.Values ?? m.Values;
					m.DefaultValue = raw.DefaultValue ?? m.DefaultValue;
					return true;
				}
				if (rawModel is RawParameterDefaultModel @default) {
					m.Values = @default.Values ?? m.Values;
					m.DefaultValue = @default.DefaultValue ?? m.DefaultValue;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Integer handler. A typed integer raw model is preferred, and a generic default model,
		/// whose limits are strings, is parsed here.
		/// </summary>
		protected static bool UpdateInteger(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterIntegerModel m) {
				if (rawModel is RawParameterIntegerModel raw) {
					m.DefaultValue = raw.DefaultValue ?? m.DefaultValue;

					// raw.Minimum wins. The RawParameterDefaultModel fallback contributes only if
					// this raw model is also of that type; otherwise the as-cast yields null,
					// GetNullableInteger(null) returns null and the current Minimum is kept.
					m.Minimum = raw.Minimum ?? (GetNullableInteger((rawModel as RawParameterDefaultModel)?.Minimum) ?? m.Minimum);
					m.Maximum = raw.Maximum ?? (GetNullableInteger((rawModel as RawParameterDefaultModel)?.Maximum) ?? m.Maximum);
					// Typed ranges are taken as they are. String ranges are converted pair by
					// pair, and an unparsable lower bound becomes int.MinValue while an unparsable
					// upper bound becomes int.MaxValue.
					m.Ranges = raw.Ranges ?? (rawModel as RawParameterDefaultModel)?.Ranges?.Select(
						r => new Tuple<Tuple<string, int>, Tuple<string, int>>(
							new Tuple<string, int>(r.Item1.Item1, GetNullableInteger(r.Item1.Item2) ?? int.MinValue),
							new Tuple<string, int>(r.Item2.Item1, GetNullableInteger(r.Item2.Item2) ?? int.MaxValue))
					) ?? m.Ranges;

					// Resolution and Unit follow the same three-step order: typed value, then
					// parsed default model value, then current value.
					m.Resolution = raw.Resolution ?? (GetNullableInteger((rawModel as RawParameterDefaultModel)?.Resolution) ?? m.Resolution);
					m.Unit = raw.Unit ?? (rawModel as RawParameterDefaultModel)?.Unit ?? m.Unit;
					return true;
				}
				if (rawModel is RawParameterDefaultModel @default) {
					m.DefaultValue = @default.DefaultValue ?? m.DefaultValue;

					// Default models carry limits as strings. Missing or unparsable text keeps the
					// current value: "-10" sets Minimum to -10, while "abc" leaves it unchanged.
					m.Minimum = GetNullableInteger(((RawParameterDefaultModel)rawModel).Minimum) ?? m.Minimum;
					m.Maximum = GetNullableInteger(((RawParameterDefaultModel)rawModel).Maximum) ?? m.Maximum;
					// Each range entry is a pair of (label, bound) tuples. For example ("low","5")
					// and ("high","x") become ("low",5) and ("high",int.MaxValue).
					m.Ranges = @default.Ranges?.Select(
							r => new Tuple<Tuple<string, int>, Tuple<string, int>>(
								new Tuple<string, int>(r.Item1.Item1, GetNullableInteger(r.Item1.Item2) ?? int.MinValue),
								new Tuple<string, int>(r.Item2.Item1, GetNullableInteger(r.Item2.Item2) ?? int.MaxValue))
						) ?? m.Ranges;

					// A resolution text such as "2.5" is not an integer and so keeps the current
					// resolution.
					m.Resolution = GetNullableInteger(((RawParameterDefaultModel)rawModel).Resolution) ?? m.Resolution;
					m.Unit = ((RawParameterDefaultModel)rawModel).Unit ?? m.Unit;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Unsigned handler; it mirrors the integer handler but parses with GetNullableUInteger.
		/// </summary>
		protected static bool UpdateUInteger(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterUIntegerModel m) {
				if (rawModel is RawParameterUIntegerModel raw) {
					m.DefaultValue = raw.DefaultValue ?? m.DefaultValue;

					// Text with a minus sign, such as "-1", does not parse as uint and so keeps
					// the current limit.
					m.Minimum = raw.Minimum ?? (GetNullableUInteger((rawModel as RawParameterDefaultModel)?.Minimum) ?? m.Minimum);
					m.Maximum = raw.Maximum ?? (GetNullableUInteger((rawModel as RawParameterDefaultModel)?.Maximum) ?? m.Maximum);
					// Unparsable range bounds fall back to uint.MinValue (0) for the lower end and
					// uint.MaxValue for the upper end.
					m.Ranges = raw.Ranges ?? (rawModel as RawParameterDefaultModel)?.Ranges?.Select(
							r => new Tuple<Tuple<string, uint>, Tuple<string, uint>>(
								new Tuple<string, uint>(r.Item1.Item1, GetNullableUInteger(r.Item1.Item2) ?? uint.MinValue),
								new Tuple<string, uint>(r.Item2.Item1, (uint)(GetNullableUInteger(r.Item2.Item2) ?? uint.MaxValue)))
						) ?? m.Ranges;

					// Resolution takes the typed value, else the parsed default model text, else
					// the current value.
					m.Resolution = raw.Resolution ?? (GetNullableUInteger((rawModel as RawParameterDefaultModel)?.Resolution) ?? m.Resolution);
					m.Unit = raw.Unit ?? (rawModel as RawParameterDefaultModel)?.Unit ?? m.Unit;
					return true;
				}
				if (rawModel is RawParameterDefaultModel @default) {
					m.DefaultValue = @default.DefaultValue ?? m.DefaultValue;

					// As in the integer handler, each limit is replaced only when its text parses,
					// here as an unsigned integer.
					m.Minimum = GetNullableUInteger(((RawParameterDefaultModel)rawModel).Minimum) ?? m.Minimum;
					m.Maximum = GetNullableUInteger(((RawParameterDefaultModel)rawModel).Maximum) ?? m.Maximum;
					m.Ranges = @default.Ranges?.Select(
						r => new Tuple<Tuple<string, uint>, Tuple<string, uint>>(
							new Tuple<string, uint>(r.Item1.Item1, GetNullableUInteger(r.Item1.Item2) ?? uint.MinValue),
							new Tuple<string, uint>(r.Item2.Item1, (uint)(GetNullableUInteger(r.Item2.Item2) ?? uint.MaxValue)))
					) ?? m.Ranges;

					m.Resolution = GetNullableUInteger(((RawParameterDefaultModel)rawModel).Resolution) ?? m.Resolution;
					m.Unit = ((RawParameterDefaultModel)rawModel).Unit ?? m.Unit;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Float handler. Limits, ranges and resolution parse as double, and Digits parses as an
		/// integer.
		/// </summary>
		protected static bool UpdateFloat(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterFloatModel m) {
				if (rawModel is RawParameterFloatModel raw) {
					m.DefaultValue = raw.DefaultValue ?? m.DefaultValue;

					m.Minimum = raw.Minimum ?? (GetNullableDouble((rawModel as RawParameterDefaultModel)?.Minimum) ?? m.Minimum);
					m.Maximum = raw.Maximum ?? (GetNullableDouble((rawModel as RawParameterDefaultModel)?.Maximum) ?? m.Maximum);
					// In both float paths an unparsable lower bound becomes 0 and an unparsable
					// upper bound becomes uint.MaxValue widened to double (4294967295). The
					// integer handler instead uses int.MinValue and int.MaxValue.
					m.Ranges = raw.Ranges ?? (rawModel as RawParameterDefaultModel)?.Ranges?.Select(
							r => new Tuple<Tuple<string, double>, Tuple<string, double>>(
								new Tuple<string, double>(r.Item1.Item1, GetNullableDouble(r.Item1.Item2) ?? 0),
								new Tuple<string, double>(r.Item2.Item1, GetNullableDouble(r.Item2.Item2) ?? uint.MaxValue))
						) ?? m.Ranges;

					m.Resolution = raw.Resolution ?? (GetNullableDouble((rawModel as RawParameterDefaultModel)?.Resolution) ?? m.Resolution);
					m.Unit = raw.Unit ?? (rawModel as RawParameterDefaultModel)?.Unit ?? m.Unit;
					// Digits comes from integer text, so "2" sets two digits while "2.0" keeps the
					// current value.
					m.Digits = raw.Digits ?? (GetNullableInteger((rawModel as RawParameterDefaultModel)?.Digits) ?? m.Digits);
					return true;
				}
				if (rawModel is RawParameterDefaultModel @default) {
					m.DefaultValue = @default.DefaultValue ?? m.DefaultValue;

					// GetNullableDouble accepts exponent forms, so a Minimum of "1e3" becomes
					// 1000.
					m.Minimum = GetNullableDouble(((RawParameterDefaultModel)rawModel).Minimum) ?? m.Minimum;
					m.Maximum = GetNullableDouble(((RawParameterDefaultModel)rawModel).Maximum) ?? m.Maximum;
					m.Ranges = @default.Ranges?.Select(
						r => new Tuple<Tuple<string, double>, Tuple<string, double>>(
							new Tuple<string, double>(r.Item1.Item1, GetNullableDouble(r.Item1.Item2) ?? 0),
							new Tuple<string, double>(r.Item2.Item1, GetNullableDouble(r.Item2.Item2) ?? uint.MaxValue))
					) ?? m.Ranges;

					m.Resolution = GetNullableDouble(((RawParameterDefaultModel)rawModel).Resolution) ?? m.Resolution;
					m.Unit = ((RawParameterDefaultModel)rawModel).Unit ?? m.Unit;
					m.Digits = GetNullableInteger(((RawParameterDefaultModel)rawModel).Digits) ?? m.Digits;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Channel handler; it needs channel models on both sides. It repeats the identity updates
		/// UpdateBase has already made, then updates Values, ShowDerived and RestrictSelection.
		/// </summary>
		protected static bool UpdateChannel(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterChannelModel m && rawModel is RawParameterChannelModel r) {
				m.Id = r.Id ?? m.Id;
				m.Key = r.Key ?? m.Key;
				m.Label = r.Label ?? m.Label;
				m.Index = r.Index ?? m.Index;
				m.Count = r.Count ?? m.Count;
				var conditions = r.DependencyConditions?.ToArray();
				var referencedParameters = r.DependencyParameter?.ToArray();
				// Here only a null list on either side keeps the dependencies, so empty lists
				// still lead to a rebuild. Since UpdateBase has already run, non-empty lists reach
				// the factory twice.
				if (conditions != null && referencedParameters != null) {
					m.Dependencies = dependenciesFactory.Create(referencedParameters!, conditions);
				}
				m.Values = r.Values ?? m.Values;
				m.ShowDerived = r.ShowDerived ?? m.ShowDerived;
				m.RestrictSelection = r.RestrictSelection ?? m.RestrictSelection;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Channel reference handler; it works like the channel handler but updates only Values
		/// among the kind-specific fields.
		/// </summary>
		protected static bool UpdateChannelRef(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterChannelRefModel m && rawModel is RawParameterChannelRefModel r) {
				m.Id = r.Id ?? m.Id;
				m.Key = r.Key ?? m.Key;
				m.Label = r.Label ?? m.Label;
				m.Index = r.Index ?? m.Index;
				m.Count = r.Count ?? m.Count;
				var conditions = r.DependencyConditions?.ToArray();
				var referencedParameters = r.DependencyParameter?.ToArray();
				// Same dependency rule as the channel handler: both lists must be non-null, but
				// may be empty.
				if (conditions != null && referencedParameters != null) {
					m.Dependencies = dependenciesFactory.Create(referencedParameters!, conditions);
				}
				m.Values = r.Values ?? m.Values;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Datapoint view handler; it re-parses filters only when new values are present.
		/// </summary>
		protected static bool UpdateDatapointview(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterDatapointviewModel m) {
				if (rawModel is RawParameterDatapointviewModel r) {
					m.Id = r.Id ?? m.Id;
					m.Key = r.Key ?? m.Key;
					m.Label = r.Label ?? m.Label;
					m.Index = r.Index ?? m.Index;
					m.Count = r.Count ?? m.Count;
					var conditions = r.DependencyConditions?.ToArray();
					var referencedParameters = r.DependencyParameter?.ToArray();
					if (conditions != null && referencedParameters != null) {
						m.Dependencies = dependenciesFactory.Create(referencedParameters!, conditions);
					}
					// The is true test treats a null value list and an empty one alike and keeps
					// the existing filters in both cases.
					if (r.Values?.Any() is true) {
						m.Values = parameterDatapointviewFilterFactory.Parse(r.Values.ToArray());
					}
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// JSON array handler; it rebuilds the JSON text from the raw definition elements.
		/// </summary>
		protected static bool UpdateJsonArray(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			if (packageModel is PackageParameterJsonArrayModel m) {
				if (rawModel is RawParameterJsonArrayModel r) {
					// The JSON text is built before any field is assigned.
					var value = CreateJsonValue(r.JsonDefinitions.ToArray());
					m.Id = r.Id ?? m.Id;
					m.Key = r.Key ?? m.Key;
					m.Label = r.Label ?? m.Label;
					m.Index = r.Index ?? m.Index;
					// When no definition element has attributes, value is null and the existing
					// Value is kept.
					m.Value = value ?? m.Value;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Serialises the array without indentation, so the result is one line of JSON. It returns
		/// null when there are no usable elements.
		/// </summary>
		private static string? CreateJsonValue(params System.Xml.Linq.XElement[] jsonObjectElements) {
			var array = CreateJsonArray(jsonObjectElements)?.ToString(Newtonsoft.Json.Formatting.None);
			return array;
		}

		/// <summary>
		/// Returns null instead of an empty array when no element yields an object, so callers can
		/// tell that there is nothing to use.
		/// </summary>
		private static Newtonsoft.Json.Linq.JArray? CreateJsonArray(params System.Xml.Linq.XElement[] jsonObjectElements) {
			// Elements without attributes map to null and are filtered out, so only attributed
			// elements reach the array.
			var objects = jsonObjectElements.Select(CreateJsonObject).Where(obj => obj != null).ToArray();
			if (objects?.Any() == true) {
				return new Newtonsoft.Json.Linq.JArray(objects.Cast<object?>());
			}

			return null;
		}

		/// <summary>
		/// Maps one element to a flat JSON object of its attributes. Child elements and text
		/// content are ignored.
		/// </summary>
		private static Newtonsoft.Json.Linq.JObject? CreateJsonObject(System.Xml.Linq.XElement jsonObjectElement) {
			if (jsonObjectElement.HasAttributes == false) {
				return null;
			}

			// Each attribute becomes a string property named by its local name, without namespace.
			// An element with attributes a="1" and b="two" gives {"a":"1","b":"two"}; numbers stay
			// strings.
			var array = new Newtonsoft.Json.Linq.JObject(
				jsonObjectElement.Attributes()
					.Select(
						attributes => new Newtonsoft.Json.Linq.JProperty(attributes.Name.LocalName, attributes.Value)
					)
			);
			return array;
		}

		/// <summary>
		/// Parses invariant-culture integer text and returns null for null, malformed or
		/// out-of-range input. Leading and trailing whitespace and a leading sign are allowed, so "
		/// -7 " gives -7 and "4.5" gives null.
		/// </summary>
		private static int? GetNullableInteger(string? value) {
			if (int.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var result)) {
				return result;
			}
			return null;
		}

		/// <summary>
		/// Same as GetNullableInteger for uint. A value above uint.MaxValue, or any negative number
		/// other than zero, gives null.
		/// </summary>
		private static uint? GetNullableUInteger(string? value) {
			if (uint.TryParse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var result)) {
				return result;
			}
			return null;
		}

		/// <summary>
		/// Parses with NumberStyles.Any and the invariant culture, so exponents and thousands
		/// separators are accepted. "0.25" gives 0.25 and "1e3" gives 1000, and failure gives null.
		/// </summary>
		private static double? GetNullableDouble(string? value) {
			if (double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var result)) {
				return result;
			}
			return null;
		}

		/// <summary>
		/// Applies the shared fields first and then at most one kind-specific handler. If no
		/// handler matches, only the shared fields change.
		/// </summary>
		private void Update(IPackageParameterModelBase packageModel, IRawParameterModelBase rawModel, IParameterDependenciesFactory dependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory) {
			UpdateBase(packageModel, rawModel, dependenciesFactory, parameterDatapointviewFilterFactory);

			// The handlers run in list order, and the loop returns as soon as one reports that it
			// handled the pair.
			foreach (var action in updateMethods) {
				if (action(packageModel, rawModel, dependenciesFactory, parameterDatapointviewFilterFactory)) {
					return;
				}
			}
		}
	}
}
