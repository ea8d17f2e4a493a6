/*
 * Turns parameter definitions read from a package into UI parameter models. Create stores the
 * parameter number, channel number and last index in fields, then picks a builder by the runtime
 * type of the definition. Each builder resolves its id, key, label and index through the package
 * variable resolver using those fields, converts dependencies and change attributes, and hands
 * everything to the parameter model creator. A string parameter can take its default from a
 * matching string definition in the enclosing parameter set. Unsupported types, and exceptions in
 * the channel, channel reference, datapointview and JSON array builders, are logged and give null.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    /// <summary>
    /// Holds per-call state in fields, so the private builders only give the intended result when
    /// they run inside Create, after it has stored the numbers for the current definition.
    /// </summary>
    public class ParameterModelFactory : IParameterModelFactory
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterModelFactory));
        private readonly IPackageVariableResolver packageVariableResolver;
        private readonly IParameterModelCreator parameterModelCreator;
        /// <summary>
        /// Parameter number from the latest Create call. It is passed with parentNumber to every
        /// text resolution, including id, key, label and the int, uint and float defaults.
        /// </summary>
        private int counter;
        /// <summary>
        /// Channel number from the latest Create call. It is the second number handed to the
        /// resolver for text values.
        /// </summary>
        private int parentNumber;
        /// <summary>
        /// Last parameter index from the latest Create call. It is used only by GetIndex when the
        /// Index text is resolved into an integer.
        /// </summary>
        private int lastIndex;

        /// <summary>
        /// Stores the resolver, which turns variable text into concrete values, and the creator,
        /// which builds the final models. Every builder depends on both.
        /// </summary>
        public ParameterModelFactory(
            IPackageVariableResolver packageVariableResolver,
            IParameterModelCreator parameterModelCreator)
        {
            this.packageVariableResolver = packageVariableResolver;
            this.parameterModelCreator = parameterModelCreator;
        }

        /// <summary>
        /// Returns null in two cases: the definition type has no case below, or one of the
        /// try/catch builders logs an exception. Callers must check for null before using the
        /// result.
        /// </summary>
        public IParameterModel Create(IPackageParameterSetModel packageParameterSetModel, IPackageParameterModelBase packageParameterModel, int parameterNumber = 1, int channelNumber = 1, int lastParameterIndex = 0)
        {
            // These assignments must come before the switch, because every builder reads the
            // fields through GetValueFromVariable, GetIndex and the default parsers. Skipping them
            // would resolve values with numbers left over from the previous call.
            this.counter = parameterNumber;
            this.parentNumber = channelNumber;
            this.lastIndex = lastParameterIndex;
            // Type patterns are tested from top to bottom, and the first interface the object
            // implements wins. An object implementing two of these interfaces is built by the
            // earlier case, so reordering the cases can change the result.
            switch (packageParameterModel)
            {
                case IPackageParameterHeaderModel packageParameterHeaderModel:
                    return this.CreateParameterModel(packageParameterHeaderModel);
                case IPackageParameterGroupModel packageParameterGroupModel:
                    return this.CreateParameterModel(packageParameterGroupModel);
                case IPackageParameterBoolModel packageParameterBoolModel:
                    return this.CreateParameterModel(packageParameterBoolModel);
                case IPackageParameterStringModel packageParameterStringModel:
                    // Only the string case receives the parameter set, because only the string
                    // builder looks up a bound definition to get its default value.
                    return this.CreateParameterModel(packageParameterSetModel, packageParameterStringModel);
                case IPackageParameterEnumModel packageParameterEnumModel:
                    return this.CreateParameterModel(packageParameterEnumModel);
                case IPackageParameterIntegerModel packageParameterIntegerModel:
                    return this.CreateParameterModel(packageParameterIntegerModel);
                case IPackageParameterUIntegerModel packageParameterUIntegerModel:
                    return this.CreateParameterModel(packageParameterUIntegerModel);
                case IPackageParameterFloatModel packageParameterFloatModel:
                    return this.CreateParameterModel(packageParameterFloatModel);
                case IPackageParameterChannelModel packageParameterChannelModel:
                    return this.CreateParameterModel(packageParameterChannelModel);
                case IPackageParameterChannelRefModel packageParameterChannelRefModel:
                    return this.CreateParameterModel(packageParameterChannelRefModel);
                case IPackageParameterDatapointviewModel packageParameterDatapointviewModel:
                    return this.CreateParameterModel(packageParameterDatapointviewModel);
                case IPackageParameterJsonArrayModel packageParameterJsonArrayModel:
                    return this.CreateParameterModel(packageParameterJsonArrayModel);
                // Reached for any definition whose runtime type matches none of the listed
                // interfaces. The type name is logged, and no model is created.
                default:
                    Log.Error($"This type of parameterModel ({packageParameterModel.GetType().Name}) is not implemented.");
                    return null;
            }
        }

        /// <summary>
        /// Builds a header model from resolved id, key and label plus the resolved index. A header
        /// carries a separator flag but no value or default.
        /// </summary>
        private IParameterHeaderModel CreateParameterModel(IPackageParameterHeaderModel packageParameterHeaderModel)
        {
            var id = this.GetValueFromVariable(packageParameterHeaderModel.Id);
            var key = this.GetValueFromVariable(packageParameterHeaderModel.Key);
            var label = this.GetValueFromVariable(packageParameterHeaderModel.Label);
            // Index is stored as text and resolved against lastIndex, so a definition can give its
            // index relative to the previous one instead of as a fixed number.
            var index = this.GetIndex(packageParameterHeaderModel.Index);
            // The dependency projection is lazy, so a new ParameterDependency is created each time
            // the sequence is enumerated. The change attributes are rebuilt on each enumeration in
            // the same way.
            return this.parameterModelCreator.CreateHeaderParameter(
                key,
                id,
                packageParameterHeaderModel.Separator,
                index,
                label,
                packageParameterHeaderModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                packageParameterHeaderModel.ObvobexHint,
                packageParameterHeaderModel.Persist,
                packageParameterHeaderModel.CopyToChannel,
                packageParameterHeaderModel.Adoptable,
                packageParameterHeaderModel.GdsMetaInformation,
                packageParameterHeaderModel.GroupId,
                this.CreateChangeAttributeses(packageParameterHeaderModel.ChangeAttributes),
                packageParameterHeaderModel.Reference,
                packageParameterHeaderModel.ReferenceSet,
                packageParameterHeaderModel.ReferenceKey,
                packageParameterHeaderModel.ReferenceType);
        }

        /// <summary>
        /// Same flow as the header builder, except that the group's Expanded flag is passed where a
        /// header passes Separator.
        /// </summary>
        private IParameterGroupModel CreateParameterModel(IPackageParameterGroupModel packageParameterGroupModel)
        {
            var id = this.GetValueFromVariable(packageParameterGroupModel.Id);
            var key = this.GetValueFromVariable(packageParameterGroupModel.Key);
            var label = this.GetValueFromVariable(packageParameterGroupModel.Label);
            var index = this.GetIndex(packageParameterGroupModel.Index);
            return this.parameterModelCreator.CreateGroupParameter(
                key,
                id,
                packageParameterGroupModel.Expanded,
                index,
                label,
                packageParameterGroupModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                packageParameterGroupModel.ObvobexHint,
                packageParameterGroupModel.Persist,
                packageParameterGroupModel.CopyToChannel,
                packageParameterGroupModel.Adoptable,
                packageParameterGroupModel.GdsMetaInformation,
                packageParameterGroupModel.GroupId,
                this.CreateChangeAttributeses(packageParameterGroupModel.ChangeAttributes),
                packageParameterGroupModel.Reference,
                packageParameterGroupModel.ReferenceSet,
                packageParameterGroupModel.ReferenceKey,
                packageParameterGroupModel.ReferenceType);
        }

        /// <summary>
        /// Builds a bool model. The parsed default goes into both value positions of the creator
        /// call, so both start out equal.
        /// </summary>
        private IParameterBoolModel CreateParameterModel(IPackageParameterBoolModel packageParameterBoolModel)
        {
            var id = this.GetValueFromVariable(packageParameterBoolModel.Id);
            var key = this.GetValueFromVariable(packageParameterBoolModel.Key);
            var label = this.GetValueFromVariable(packageParameterBoolModel.Label);
            var index = this.GetIndex(packageParameterBoolModel.Index);
            // Unlike the int, uint and float defaults, the bool default is parsed from the raw
            // text without variable resolution. A variable placeholder here therefore yields
            // false.
            var defaultValue = this.GetDefaultBoolValue(packageParameterBoolModel.DefaultValue);
            return this.parameterModelCreator.CreateBoolParameter(
                key,
                defaultValue,
                id,
                defaultValue,
                index,
                label,
                packageParameterBoolModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                packageParameterBoolModel.ObvobexHint,
                packageParameterBoolModel.Persist,
                packageParameterBoolModel.CopyToChannel,
                packageParameterBoolModel.Adoptable,
                packageParameterBoolModel.GdsMetaInformation,
                packageParameterBoolModel.GroupId,
                this.CreateChangeAttributeses(packageParameterBoolModel.ChangeAttributes),
                packageParameterBoolModel.Reference,
                packageParameterBoolModel.ReferenceSet,
                packageParameterBoolModel.ReferenceKey,
                packageParameterBoolModel.ReferenceType);
        }

        /// <summary>
        /// Builds a string model whose default can come from a string definition with the same raw
        /// Id in the given parameter set.
        /// </summary>
        private IParameterStringModel CreateParameterModel(IPackageParameterSetModel localizedParameterSetsHostModel,
            IPackageParameterStringModel packageParameterStringModel)
        {
            // The lookup uses the unresolved Id. When no string definition in the set has that Id,
            // the result is null. When more than one does, SingleOrDefault throws, and no catch
            // here handles it.
            var boundParameter = this.GetParameter<IPackageParameterStringModel>(localizedParameterSetsHostModel, packageParameterStringModel.Id);
            var id = this.GetValueFromVariable(packageParameterStringModel.Id);
            var key = this.GetValueFromVariable(packageParameterStringModel.Key);
            var label = this.GetValueFromVariable(packageParameterStringModel.Label);
            var index = this.GetIndex(packageParameterStringModel.Index);
            return this.parameterModelCreator.CreateStringParameter(
                key,
                boundParameter?.DefaultValue ?? packageParameterStringModel.DefaultValue,
                id,
                boundParameter?.DefaultValue ?? packageParameterStringModel.DefaultValue,
                index,
                packageParameterStringModel.ValidityExpression,
                packageParameterStringModel.Encoding,
                packageParameterStringModel.ByteLength,
                label,
                packageParameterStringModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                packageParameterStringModel.ObvobexHint,
                packageParameterStringModel.Persist,
                packageParameterStringModel.CopyToChannel,
                packageParameterStringModel.Adoptable,
                packageParameterStringModel.GdsMetaInformation,
                packageParameterStringModel.GroupId,
                this.CreateChangeAttributeses(packageParameterStringModel.ChangeAttributes),
                packageParameterStringModel.Reference,
                packageParameterStringModel.ReferenceSet,
                packageParameterStringModel.ReferenceKey,
                packageParameterStringModel.ReferenceType);
        }

        /// <summary>
        /// Builds an enum model. The default is passed as raw text, without resolution or parsing,
        /// and the allowed values are copied into an array when this method runs.
        /// </summary>
        private IParameterEnumModel CreateParameterModel(IPackageParameterEnumModel packageParameterEnumModel)
        {
            var id = this.GetValueFromVariable(packageParameterEnumModel.Id);
            var key = this.GetValueFromVariable(packageParameterEnumModel.Key);
            var label = this.GetValueFromVariable(packageParameterEnumModel.Label);
            var index = this.GetIndex(packageParameterEnumModel.Index);
            return this.parameterModelCreator.CreateEnumParameter(
                key,
                packageParameterEnumModel.DefaultValue,
                packageParameterEnumModel.Values.ToArray(),
                id,
                packageParameterEnumModel.DefaultValue,
                index,
                label,
                packageParameterEnumModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                packageParameterEnumModel.ObvobexHint,
                packageParameterEnumModel.Persist,
                packageParameterEnumModel.CopyToChannel,
                packageParameterEnumModel.Adoptable,
                packageParameterEnumModel.GdsMetaInformation,
                packageParameterEnumModel.GroupId,
                this.CreateChangeAttributeses(packageParameterEnumModel.ChangeAttributes),
                packageParameterEnumModel.Reference,
                packageParameterEnumModel.ReferenceSet,
                packageParameterEnumModel.ReferenceKey,
                packageParameterEnumModel.ReferenceType);
        }

        /// <summary>
        /// Builds an int model. The resolved and parsed default fills both value positions, while
        /// minimum, maximum, resolution and unit are passed through unchanged.
        /// </summary>
        private IParameterIntModel CreateParameterModel(IPackageParameterIntegerModel packageParameterIntegerModel)
        {
            var id = this.GetValueFromVariable(packageParameterIntegerModel.Id);
            var key = this.GetValueFromVariable(packageParameterIntegerModel.Key);
            var label = this.GetValueFromVariable(packageParameterIntegerModel.Label);
            var index = this.GetIndex(packageParameterIntegerModel.Index);
            // Falls back to 0 when the resolved text is not a valid int, so a bad default gives a
            // model whose default is zero instead of an error.
            var defaultValue = this.GetDefaultIntValue(packageParameterIntegerModel.DefaultValue);
            return this.parameterModelCreator.CreateIntParameter(
                key,
                defaultValue,
                id,
                defaultValue,
                packageParameterIntegerModel.Minimum,
                packageParameterIntegerModel.Maximum,
                packageParameterIntegerModel.Resolution,
                packageParameterIntegerModel.Unit,
                index,
                label,
                packageParameterIntegerModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                packageParameterIntegerModel.ObvobexHint,
                packageParameterIntegerModel.Persist,
                packageParameterIntegerModel.CopyToChannel,
                packageParameterIntegerModel.Adoptable,
                packageParameterIntegerModel.GdsMetaInformation,
                packageParameterIntegerModel.GroupId,
                this.CreateChangeAttributeses(packageParameterIntegerModel.ChangeAttributes),
                packageParameterIntegerModel.Reference,
                packageParameterIntegerModel.ReferenceSet,
                packageParameterIntegerModel.ReferenceKey,
                packageParameterIntegerModel.ReferenceType);
        }

        /// <summary>
        /// Same as the int builder, but with an unsigned default. Negative or non-numeric text
        /// becomes 0U.
        /// </summary>
        private IParameterUIntModel CreateParameterModel(IPackageParameterUIntegerModel packageParameterUIntegerModel)
        {
            var id = this.GetValueFromVariable(packageParameterUIntegerModel.Id);
            var key = this.GetValueFromVariable(packageParameterUIntegerModel.Key);
            var label = this.GetValueFromVariable(packageParameterUIntegerModel.Label);
            var index = this.GetIndex(packageParameterUIntegerModel.Index);
            var defaultValue = this.GetDefaultUintValue(packageParameterUIntegerModel.DefaultValue);
            return this.parameterModelCreator.CreateUIntParameter(
                key,
                defaultValue,
                id,
                defaultValue,
                packageParameterUIntegerModel.Minimum,
                packageParameterUIntegerModel.Maximum,
                packageParameterUIntegerModel.Resolution,
                packageParameterUIntegerModel.Unit,
                index,
                label,
                packageParameterUIntegerModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                packageParameterUIntegerModel.ObvobexHint,
                packageParameterUIntegerModel.Persist,
                packageParameterUIntegerModel.CopyToChannel,
                packageParameterUIntegerModel.Adoptable,
                packageParameterUIntegerModel.GdsMetaInformation,
                packageParameterUIntegerModel.GroupId,
                this.CreateChangeAttributeses(packageParameterUIntegerModel.ChangeAttributes),
                packageParameterUIntegerModel.Reference,
                packageParameterUIntegerModel.ReferenceSet,
                packageParameterUIntegerModel.ReferenceKey,
                packageParameterUIntegerModel.ReferenceType);
        }

        /// <summary>
        /// Builds a channel model with empty strings in both value positions, so the selection
        /// starts empty. Any exception thrown during resolution, value copying or creation is
        /// logged, and null is returned.
        /// </summary>
        private IParameterChannelModel CreateParameterModel(IPackageParameterChannelModel packageParameterChannelModel)
        {
            try
            {
                var id = this.GetValueFromVariable(packageParameterChannelModel.Id);
                var key = this.GetValueFromVariable(packageParameterChannelModel.Key);
                var label = this.GetValueFromVariable(packageParameterChannelModel.Label);
                var index = this.GetIndex(packageParameterChannelModel.Index);
                return this.parameterModelCreator.CreateChannelParameter(
                    key,
                    string.Empty,
                    packageParameterChannelModel.Values.ToArray(),
                    id,
                    string.Empty,
                    packageParameterChannelModel.ShowDerived,
                    packageParameterChannelModel.RestrictSelection,
                    index,
                    label,
                    packageParameterChannelModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                    packageParameterChannelModel.ObvobexHint,
                    packageParameterChannelModel.Persist,
                    packageParameterChannelModel.CopyToChannel,
                    packageParameterChannelModel.Adoptable,
                    packageParameterChannelModel.GdsMetaInformation,
                    packageParameterChannelModel.GroupId,
                    this.CreateChangeAttributeses(packageParameterChannelModel.ChangeAttributes),
                    packageParameterChannelModel.Reference,
                    packageParameterChannelModel.ReferenceSet,
                    packageParameterChannelModel.ReferenceKey,
                    packageParameterChannelModel.ReferenceType);
            }
            catch (System.Exception e)
            {
                // Only the exception message is logged, and null then travels back out of Create
                // to the caller.
                Log.Error($"The channel parameter is not valid ({e.Message}).");
                return null;
            }
        }

        /// <summary>
        /// Same as the channel builder, but without the ShowDerived and RestrictSelection flags. It
        /// also uses empty strings for both values and turns any exception into a logged null.
        /// </summary>
        private IParameterChannelRefModel CreateParameterModel(IPackageParameterChannelRefModel packageParameterChannelRefModel)
        {
            try
            {
                var id = this.GetValueFromVariable(packageParameterChannelRefModel.Id);
                var key = this.GetValueFromVariable(packageParameterChannelRefModel.Key);
                var label = this.GetValueFromVariable(packageParameterChannelRefModel.Label);
                var index = this.GetIndex(packageParameterChannelRefModel.Index);
                return this.parameterModelCreator.CreateChannelRefParameter(
                    key,
                    string.Empty,
                    packageParameterChannelRefModel.Values.ToArray(),
                    id,
                    string.Empty,
                    index,
                    label,
                    packageParameterChannelRefModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                    packageParameterChannelRefModel.ObvobexHint,
                    packageParameterChannelRefModel.Persist,
                    packageParameterChannelRefModel.CopyToChannel,
                    packageParameterChannelRefModel.Adoptable,
                    packageParameterChannelRefModel.GdsMetaInformation,
                    packageParameterChannelRefModel.GroupId,
                    this.CreateChangeAttributeses(packageParameterChannelRefModel.ChangeAttributes),
                    packageParameterChannelRefModel.Reference,
                    packageParameterChannelRefModel.ReferenceSet,
                    packageParameterChannelRefModel.ReferenceKey,
                    packageParameterChannelRefModel.ReferenceType);
            }
            catch (System.Exception e)
            {
                Log.Error($"The channel parameter is not valid ({e.Message}).");
                return null;
            }
        }

        /// <summary>
        /// Mirrors the channel reference builder for datapointview definitions. The values are
        /// copied into an array, both value positions start empty, and exceptions become a logged
        /// null.
        /// </summary>
        private IParameterDatapointviewModel CreateParameterModel(IPackageParameterDatapointviewModel packageParameterDatapointviewModel)
        {
            try
            {
                var id = this.GetValueFromVariable(packageParameterDatapointviewModel.Id);
                var key = this.GetValueFromVariable(packageParameterDatapointviewModel.Key);
                var label = this.GetValueFromVariable(packageParameterDatapointviewModel.Label);
                var index = this.GetIndex(packageParameterDatapointviewModel.Index);
                return this.parameterModelCreator.CreateDatapointviewParameter(
                    key,
                    string.Empty,
                    packageParameterDatapointviewModel.Values.ToArray(),
                    id,
                    string.Empty,
                    index,
                    label,
                    packageParameterDatapointviewModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                    packageParameterDatapointviewModel.ObvobexHint,
                    packageParameterDatapointviewModel.Persist,
                    packageParameterDatapointviewModel.CopyToChannel,
                    packageParameterDatapointviewModel.Adoptable,
                    packageParameterDatapointviewModel.GdsMetaInformation,
                    packageParameterDatapointviewModel.GroupId,
                    this.CreateChangeAttributeses(packageParameterDatapointviewModel.ChangeAttributes),
                    packageParameterDatapointviewModel.Reference,
                    packageParameterDatapointviewModel.ReferenceSet,
                    packageParameterDatapointviewModel.ReferenceKey,
                    packageParameterDatapointviewModel.ReferenceType);
            }
            catch (System.Exception e)
            {
                Log.Error($"The datapointview parameter is not valid ({e.Message}).");
                return null;
            }
        }

        /// <summary>
        /// Builds a JSON array model. The definition's Value is passed unchanged as the first value
        /// and an empty string as the second. Exceptions are logged and give null.
        /// </summary>
        private IParameterJsonArrayModel CreateParameterModel(IPackageParameterJsonArrayModel packageParameterJsonArrayModel)
        {
            try
            {
                var id = this.GetValueFromVariable(packageParameterJsonArrayModel.Id);
                var key = this.GetValueFromVariable(packageParameterJsonArrayModel.Key);
                var label = this.GetValueFromVariable(packageParameterJsonArrayModel.Label);
                var index = this.GetIndex(packageParameterJsonArrayModel.Index);
                return this.parameterModelCreator.CreateJsonArrayParameter(
                    key,
                    packageParameterJsonArrayModel.Value,
                    id,
                    string.Empty,
                    index,
                    label,
                    packageParameterJsonArrayModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                    packageParameterJsonArrayModel.ObvobexHint,
                    packageParameterJsonArrayModel.Persist,
                    packageParameterJsonArrayModel.CopyToChannel,
                    packageParameterJsonArrayModel.Adoptable,
                    packageParameterJsonArrayModel.GdsMetaInformation,
                    packageParameterJsonArrayModel.GroupId,
                    this.CreateChangeAttributeses(packageParameterJsonArrayModel.ChangeAttributes),
                    packageParameterJsonArrayModel.Reference,
                    packageParameterJsonArrayModel.ReferenceSet,
                    packageParameterJsonArrayModel.ReferenceKey,
                    packageParameterJsonArrayModel.ReferenceType);
            }
            catch (System.Exception e)
            {
                Log.Error($"The json array parameter is not valid ({e.Message}).");
                return null;
            }
        }

        /// <summary>
        /// Builds a float model. It differs from the int builder in its double default and in the
        /// extra Digits setting passed after resolution.
        /// </summary>
        private IParameterFloatModel CreateParameterModel(IPackageParameterFloatModel packageParameterFloatModel)
        {
            var id = this.GetValueFromVariable(packageParameterFloatModel.Id);
            var key = this.GetValueFromVariable(packageParameterFloatModel.Key);
            var label = this.GetValueFromVariable(packageParameterFloatModel.Label);
            var index = this.GetIndex(packageParameterFloatModel.Index);
            // A default that cannot be parsed becomes 0. The parsing rules are described in
            // GetDefaultFloatValue.
            var defaultValue = this.GetDefaultFloatValue(packageParameterFloatModel.DefaultValue);
            return this.parameterModelCreator.CreateFloatParameter(
                key,
                defaultValue,
                id,
                defaultValue,
                packageParameterFloatModel.Minimum,
                packageParameterFloatModel.Maximum,
                packageParameterFloatModel.Resolution,
                packageParameterFloatModel.Digits,
                packageParameterFloatModel.Unit,
                index,
                label,
                packageParameterFloatModel.Dependencies.Select(dep => new ParameterDependency(dep.Parameter, dep.Condition)),
                packageParameterFloatModel.ObvobexHint,
                packageParameterFloatModel.Persist,
                packageParameterFloatModel.CopyToChannel,
                packageParameterFloatModel.Adoptable,
                packageParameterFloatModel.GdsMetaInformation,
                packageParameterFloatModel.GroupId,
                this.CreateChangeAttributeses(packageParameterFloatModel.ChangeAttributes),
                packageParameterFloatModel.Reference,
                packageParameterFloatModel.ReferenceSet,
                packageParameterFloatModel.ReferenceKey,
                packageParameterFloatModel.ReferenceType);
        }

        /// <summary>
        /// Searches only the definitions in the set that are of type TParameter, so a definition of
        /// another type with the same Id is ignored.
        /// </summary>
        private TParameter GetParameter<TParameter>(IPackageParameterSetModel parameterSetModel, string id)
            where TParameter : IPackageParameterModelBase
        {
            // Compares Ids with ordinal string equality, so a difference in letter case means no
            // match.
            return parameterSetModel.Parameters.OfType<TParameter>().SingleOrDefault(parameter => parameter.Id == id);
        }

        /// <summary>
        /// Resolves variable text using the current parameter and channel numbers. Id, key and
        /// label all go through this helper, so they change together with those numbers.
        /// </summary>
        private string GetValueFromVariable(string value)
        {
            return this.packageVariableResolver.GetTextValue(value, this.counter, this.parentNumber);
        }

        /// <summary>
        /// Turns the index text into an integer with lastIndex as the reference value. This method
        /// is the only reader of that field.
        /// </summary>
        private int GetIndex(string index)
        {
            return this.packageVariableResolver.GetValue(index, this.lastIndex);
        }

        private bool GetDefaultBoolValue(string value)
        {
            // bool.TryParse ignores letter case and surrounding whitespace. "True" and " true "
            // give true, while "false", "1", "yes", an empty string and null all give false.
            return bool.TryParse(value, out var parsedValue) && parsedValue;
        }

        private int GetDefaultIntValue(string value)
        {
            // The text is resolved first and then parsed with the current culture's integer rules.
            // Example: "42" gives 42; "4294967296" overflows int, so TryParse fails and the result
            // is 0.
            return int.TryParse(this.packageVariableResolver.GetTextValue(value, this.counter, this.parentNumber), out int defaultValue) ? defaultValue : 0;
        }

        private uint GetDefaultUintValue(string value)
        {
            // Same steps as the int default, but with uint limits. Example: "-1" cannot be parsed
            // as uint and gives 0; "4294967295" gives uint.MaxValue.
            return uint.TryParse(this.packageVariableResolver.GetTextValue(value, this.counter, this.parentNumber), out uint defaultValue) ? defaultValue : 0U;
        }

        private double GetDefaultFloatValue(string value)
        {
            // Uses the invariant culture with NumberStyles.Any, so "." is the decimal point and
            // "," is a group separator. Example: "1.5" gives 1.5, "1,234.5" gives 1234.5, and
            // "1,5" gives 15.
            return double.TryParse(this.packageVariableResolver.GetTextValue(value, this.counter, this.parentNumber), NumberStyles.Any, CultureInfo.InvariantCulture, out double defaultValue) ? defaultValue : 0;
        }

        private IEnumerable<IParameterChangeAttributes> CreateChangeAttributeses(IEnumerable<IPackageParameterChangeAttributes> packageChangeAttributeses)
        {
            // A null collection becomes an empty array, so the creator never receives null for
            // change attributes. Dependencies have no such guard.
            return packageChangeAttributeses?.Select(this.CreateChangeAttributes) ?? Array.Empty<IParameterChangeAttributes>();
        }

        /// <summary>
        /// Copies one change attribute. Its set attributes are converted into an array right away,
        /// so each conversion produces a fixed snapshot.
        /// </summary>
        private IParameterChangeAttributes CreateChangeAttributes(IPackageParameterChangeAttributes packageChangeAttributes)
        {
            return new ParameterChangeAttributes
            {
                DependencyParameter = packageChangeAttributes.DependencyParameter,
                SetAttributes = this.CreateSetAttributes(packageChangeAttributes.SetAttributes).ToArray()
            };
        }

        private IEnumerable<IParameterSetAttribute> CreateSetAttributes(IEnumerable<IPackageParameterSetAttribute> setAttributes)
        {
            // Lazy projection. CreateChangeAttributes materializes it with ToArray, so each set
            // attribute is converted exactly once per conversion.
            return setAttributes.Select(this.CreateSetAttribute);
        }

        /// <summary>
        /// Copies each field of a package set attribute into the UI-side type unchanged, including
        /// its dependency conditions and limits.
        /// </summary>
        private IParameterSetAttribute CreateSetAttribute(IPackageParameterSetAttribute setAttribute)
        {
            return new ParameterSetAttribute
            {
                DependencyConditions = setAttribute.DependencyConditions,
                Value = setAttribute.Value,
                Min = setAttribute.Min,
                Max = setAttribute.Max,
                Unit = setAttribute.Unit,
                ObvobexHint = setAttribute.ObvobexHint
            };
        }
    }
}
