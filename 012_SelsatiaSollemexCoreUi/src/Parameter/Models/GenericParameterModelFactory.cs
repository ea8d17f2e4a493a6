/*
 * Turns package parameter descriptions into generic UI parameter models, one per call. The public
 * CreateParameterModel stores the caller's parameter number, channel number and last index in
 * fields, then tests the input against each package parameter interface in turn and hands it to
 * the matching private builder. Each builder sends Id, Key, Label and Index through the injected
 * variable resolver together with that stored context, and copies or converts the remaining
 * properties. Default values are parsed into typed values with fixed fallbacks, and change
 * attributes are mapped into parameter-side objects. Unknown types and failing channel-like
 * builders are logged and yield null.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    /// <summary>
    /// Holds mutable per-call context in fields, so one instance is meant to serve one
    /// CreateParameterModel call at a time; the builders read whatever values were stored last.
    /// </summary>
    public class GenericParameterModelFactory : IGenericParameterModelFactory
    {
        /// <summary>
        /// Resolves the text and index expressions of a package parameter; every Id, Key, Label,
        /// Index and numeric default passes through it.
        /// </summary>
        private readonly IPackageVariableResolver packageVariableResolver;
        /// <summary>
        /// Parameter number from the latest public call, passed to the resolver as its second
        /// argument for every text lookup.
        /// </summary>
        private int counter;
        /// <summary>
        /// Channel number from the latest public call, passed to the resolver as its third argument
        /// for every text lookup.
        /// </summary>
        private int parentNumber;
        /// <summary>
        /// Last parameter index from the latest public call, passed to the resolver's GetValue when
        /// the Index text is turned into an int.
        /// </summary>
        private int lastIndex;

        public GenericParameterModelFactory(
          IPackageVariableResolver packageVariableResolver)
        {
            this.packageVariableResolver = packageVariableResolver;
        }

        /// <summary>
        /// The defaults (parameter 1, channel 1, last index 0) apply when a caller gives no
        /// context. The host model is used only by the string builder, to look up a localized
        /// default.
        /// </summary>
        public IGenericParameterModel CreateParameterModel(
          IPackageParameterHostModel packageParameterHostModel,
          IPackageParameterModelBase packageParameterModel,
          int parameterNumber = 1,
          int channelNumber = 1,
          int lastParameterIndex = 0)
        {
            // These three fields must be set before any builder runs, because
            // GetValueFromVariable, GetIndex and the numeric parsers read them instead of taking
            // parameters.
            counter = parameterNumber;
            parentNumber = channelNumber;
            lastIndex = lastParameterIndex;
            // The type tests run in a fixed order and the first match wins, so an object
            // implementing several of these interfaces is built only as the earliest one listed
            // (bool before string, string before enum, and so on).
            IPackageParameterBoolModel packageParameterBoolModel1 =
              packageParameterModel as IPackageParameterBoolModel;
            if (packageParameterBoolModel1 != null)
                return CreateParameterModel(packageParameterBoolModel1);
            IPackageParameterStringModel packageParameterStringModel =
              packageParameterModel as IPackageParameterStringModel;
            if (packageParameterStringModel != null)
                return CreateParameterModel(packageParameterHostModel,
                  packageParameterStringModel);
            IPackageParameterEnumModel packageParameterEnumModel =
              packageParameterModel as IPackageParameterEnumModel;
            if (packageParameterEnumModel != null)
                return CreateParameterModel(packageParameterEnumModel);
            IPackageParameterIntegerModel packageParameterIntegerModel =
              packageParameterModel as IPackageParameterIntegerModel;
            if (packageParameterIntegerModel != null)
                return CreateParameterModel(packageParameterIntegerModel);
            IPackageParameterUIntegerModel packageParameterUIntegerModel =
              packageParameterModel as IPackageParameterUIntegerModel;
            if (packageParameterUIntegerModel != null)
                return CreateParameterModel(packageParameterUIntegerModel);
            IPackageParameterFloatModel packageParameterFloatModel =
              packageParameterModel as IPackageParameterFloatModel;
            if (packageParameterFloatModel != null)
                return CreateParameterModel(packageParameterFloatModel);
            IPackageParameterChannelModel packageParameterChannelModel =
              packageParameterModel as IPackageParameterChannelModel;
            if (packageParameterChannelModel != null)
                return CreateParameterModel(packageParameterChannelModel);
            IPackageParameterChannelRefModel packageParameterChannelRefModel =
              packageParameterModel as IPackageParameterChannelRefModel;
            if (packageParameterChannelRefModel != null)
                return CreateParameterModel(packageParameterChannelRefModel);
            IPackageParameterDatapointviewModel packageParameterDatapointviewModel =
              packageParameterModel as IPackageParameterDatapointviewModel;
            if (packageParameterDatapointviewModel != null)
                return CreateParameterModel(packageParameterDatapointviewModel);
            IPackageParameterHeaderModel packageParameterHeaderModel =
              packageParameterModel as IPackageParameterHeaderModel;
            if (packageParameterHeaderModel != null)
                return CreateParameterModel(packageParameterHeaderModel);
            IPackageParameterGroupModel packageParameterGroupModel =
              packageParameterModel as IPackageParameterGroupModel;
            if (packageParameterGroupModel != null)
                return CreateParameterModel(packageParameterGroupModel);
            // Reached only when no interface matched. A null packageParameterModel also lands
            // here, since every "as" gives null, and GetType() then throws a
            // NullReferenceException rather than logging.
            Log.Error("This type of parameterModel (" +
              packageParameterModel.GetType().Name +
              ") is not implemented.");
            // Callers must handle a null result for unsupported parameter types.
            return null;
        }

        /// <summary>
        /// Builds a bool model. Its default is parsed directly and, unlike the numeric defaults, is
        /// not sent through the variable resolver first.
        /// </summary>
        private GenericParameterBoolModel CreateParameterModel(
          IPackageParameterBoolModel packageParameterBoolModel)
        {
            string valueFromVariable1 =
              GetValueFromVariable(packageParameterBoolModel.Id);
            string valueFromVariable2 =
              GetValueFromVariable(packageParameterBoolModel.Key);
            string valueFromVariable3 =
              GetValueFromVariable(packageParameterBoolModel.Label);
            int index = GetIndex(packageParameterBoolModel.Index);
            // For example "TRUE" or " true " parse to true, while "1", "yes", an empty string or
            // null all give false.
            bool defaultBoolValue =
              GetDefaultBoolValue(packageParameterBoolModel.DefaultValue);
            // DefaultValue is stored as bool.ToString(), so it becomes "True" or "False" whatever
            // spelling the package used; Value keeps the bool itself.
            return new GenericParameterBoolModel
            {
                Id = valueFromVariable1,
                DefaultValue = defaultBoolValue.ToString(),
                Dependencies = packageParameterBoolModel
                  .Dependencies.Select(dep =>
                  new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = index,
                Key = valueFromVariable2,
                Label = valueFromVariable3,
                Value = defaultBoolValue,
                ObvobexHint = packageParameterBoolModel.ObvobexHint,
                CopyToChannel = packageParameterBoolModel.CopyToChannel,
                Persist = packageParameterBoolModel.Persist,
                Adoptable = packageParameterBoolModel.Adoptable,
                GroupId = packageParameterBoolModel.GroupId,
                ChangeAttributes = CreateChangeAttributeses(
                  packageParameterBoolModel.ChangeAttributes),
                Reference = packageParameterBoolModel.Reference,
                ReferenceSet = packageParameterBoolModel.ReferenceSet,
                ReferenceKey = packageParameterBoolModel.ReferenceKey,
                ReferenceType = packageParameterBoolModel.ReferenceType
            };
        }

        /// <summary>
        /// Builds a string model whose default may be overridden by a same-named parameter in the
        /// host model, typically a localized copy of the package parameter.
        /// </summary>
        private GenericParameterStringModel CreateParameterModel(
          IPackageParameterHostModel localizedParameterHostModel,
          IPackageParameterStringModel packageParameterStringModel)
        {
            // Looks for a host parameter with the raw, unresolved Id. SingleOrDefault throws
            // InvalidOperationException if the host holds two parameters with that Id. A match
            // that is not a string model becomes null through "as".
            IPackageParameterStringModel parameterStringModel =
              localizedParameterHostModel?.
              Parameter.SingleOrDefault(param =>
              param.Id == packageParameterStringModel.Id) as
              IPackageParameterStringModel;
            // Falls back to the first host parameter with the same raw Key. When the host model is
            // null, both lookups give null and the package's own default is used.
            IPackageParameterStringModel packageParameterStringModel1 =
              parameterStringModel ??
              localizedParameterHostModel?.
              Parameter.FirstOrDefault(param =>
              param.Key == packageParameterStringModel.Key) as
              IPackageParameterStringModel;
            string valueFromVariable1 =
              GetValueFromVariable(packageParameterStringModel.Id);
            string valueFromVariable2 =
              GetValueFromVariable(packageParameterStringModel.Key);
            string valueFromVariable3 =
              GetValueFromVariable(packageParameterStringModel.Label);
            int index = GetIndex(packageParameterStringModel.Index);
            return new GenericParameterStringModel
            {
                Id = valueFromVariable1,
                DefaultValue = packageParameterStringModel1
                  ?.DefaultValue ?? packageParameterStringModel.DefaultValue,
                Dependencies = packageParameterStringModel
                  .Dependencies.Select(dep =>
                  new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = index,
                Key = valueFromVariable2,
                Label = valueFromVariable3,
                Value = packageParameterStringModel1?.
                DefaultValue ?? packageParameterStringModel.DefaultValue,
                ObvobexHint = packageParameterStringModel.ObvobexHint,
                ValidityExpression = packageParameterStringModel.ValidityExpression,
                Encoding = packageParameterStringModel.Encoding,
                ByteLength = packageParameterStringModel.ByteLength,
                CopyToChannel = packageParameterStringModel.CopyToChannel,
                Persist = packageParameterStringModel.Persist,
                Adoptable = packageParameterStringModel.Adoptable,
                GroupId = packageParameterStringModel.GroupId,
                ChangeAttributes = CreateChangeAttributeses(
                  packageParameterStringModel.ChangeAttributes),
                Reference = packageParameterStringModel.Reference,
                ReferenceSet = packageParameterStringModel.ReferenceSet,
                ReferenceKey = packageParameterStringModel.ReferenceKey,
                ReferenceType = packageParameterStringModel.ReferenceType
            };
        }

        /// <summary>
        /// Builds a header model; headers carry no Value or DefaultValue, only layout data such as
        /// Separator besides the common fields.
        /// </summary>
        private GenericParameterHeaderModel CreateParameterModel(
          IPackageParameterHeaderModel packageParameterHeaderModel)
        {
            string valueFromVariable1 =
              GetValueFromVariable(packageParameterHeaderModel.Id);
            string valueFromVariable2 =
              GetValueFromVariable(packageParameterHeaderModel.Key);
            string valueFromVariable3 =
              GetValueFromVariable(packageParameterHeaderModel.Label);
            int index = GetIndex(packageParameterHeaderModel.Index);
            return new GenericParameterHeaderModel
            {
                Id = valueFromVariable1,
                Dependencies = packageParameterHeaderModel
                  .Dependencies.Select(dep =>
                  new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = index,
                Key = valueFromVariable2,
                Label = valueFromVariable3,
                ObvobexHint = packageParameterHeaderModel.ObvobexHint,
                CopyToChannel = packageParameterHeaderModel.CopyToChannel,
                Persist = packageParameterHeaderModel.Persist,
                Adoptable = packageParameterHeaderModel.Adoptable,
                Separator = packageParameterHeaderModel.Separator,
                GroupId = packageParameterHeaderModel.GroupId,
                ChangeAttributes = CreateChangeAttributeses(
                  packageParameterHeaderModel.ChangeAttributes),
                Reference = packageParameterHeaderModel.Reference,
                ReferenceSet = packageParameterHeaderModel.ReferenceSet,
                ReferenceKey = packageParameterHeaderModel.ReferenceKey,
                ReferenceType = packageParameterHeaderModel.ReferenceType
            };
        }

        /// <summary>
        /// Builds a group model; like headers it has no value, and Expanded is copied from the
        /// package to set its initial state.
        /// </summary>
        private GenericParameterGroupModel CreateParameterModel(
          IPackageParameterGroupModel packageParameterGroupModel)
        {
            string valueFromVariable1 =
              GetValueFromVariable(packageParameterGroupModel.Id);
            string valueFromVariable2 =
              GetValueFromVariable(packageParameterGroupModel.Key);
            string valueFromVariable3 =
              GetValueFromVariable(packageParameterGroupModel.Label);
            int index = GetIndex(packageParameterGroupModel.Index);
            return new GenericParameterGroupModel
            {
                Id = valueFromVariable1,
                Dependencies = packageParameterGroupModel
                  .Dependencies.Select(dep =>
                  new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = index,
                Key = valueFromVariable2,
                Label = valueFromVariable3,
                ObvobexHint = packageParameterGroupModel.ObvobexHint,
                CopyToChannel = packageParameterGroupModel.CopyToChannel,
                Persist = packageParameterGroupModel.Persist,
                Adoptable = packageParameterGroupModel.Adoptable,
                Expanded = packageParameterGroupModel.Expanded,
                GroupId = packageParameterGroupModel.GroupId,
                ChangeAttributes = CreateChangeAttributeses(
                  packageParameterGroupModel.ChangeAttributes),
                Reference = packageParameterGroupModel.Reference,
                ReferenceSet = packageParameterGroupModel.ReferenceSet,
                ReferenceKey = packageParameterGroupModel.ReferenceKey,
                ReferenceType = packageParameterGroupModel.ReferenceType
            };
        }

        /// <summary>
        /// Builds an enum model. The default is copied as text and used as the initial Value
        /// without resolving or checking it against Values.
        /// </summary>
        private GenericParameterEnumModel CreateParameterModel(
          IPackageParameterEnumModel packageParameterEnumModel)
        {
            string valueFromVariable1 =
              GetValueFromVariable(packageParameterEnumModel.Id);
            string valueFromVariable2 =
              GetValueFromVariable(packageParameterEnumModel.Key);
            string valueFromVariable3 =
              GetValueFromVariable(packageParameterEnumModel.Label);
            int index = GetIndex(packageParameterEnumModel.Index);
            return new GenericParameterEnumModel
            {
                Id = valueFromVariable1,
                DefaultValue = packageParameterEnumModel.DefaultValue,
                Dependencies = packageParameterEnumModel
                  .Dependencies.Select(dep =>
                  new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = index,
                Key = valueFromVariable2,
                Label = valueFromVariable3,
                Value = packageParameterEnumModel.DefaultValue,
                Values = packageParameterEnumModel.Values.ToArray(),
                ObvobexHint = packageParameterEnumModel.ObvobexHint,
                CopyToChannel = packageParameterEnumModel.CopyToChannel,
                Persist = packageParameterEnumModel.Persist,
                Adoptable = packageParameterEnumModel.Adoptable,
                GroupId = packageParameterEnumModel.GroupId,
                ChangeAttributes = CreateChangeAttributeses(
                  packageParameterEnumModel.ChangeAttributes),
                Reference = packageParameterEnumModel.Reference,
                ReferenceSet = packageParameterEnumModel.ReferenceSet,
                ReferenceKey = packageParameterEnumModel.ReferenceKey,
                ReferenceType = packageParameterEnumModel.ReferenceType
            };
        }

        /// <summary>
        /// Builds a signed integer model whose default goes through the resolver and int parsing.
        /// </summary>
        private GenericParameterIntModel CreateParameterModel(
          IPackageParameterIntegerModel packageParameterIntegerModel)
        {
            string valueFromVariable1 =
              GetValueFromVariable(packageParameterIntegerModel.Id);
            string valueFromVariable2 =
              GetValueFromVariable(packageParameterIntegerModel.Key);
            string valueFromVariable3 =
              GetValueFromVariable(packageParameterIntegerModel.Label);
            int index = GetIndex(packageParameterIntegerModel.Index);
            // For example a resolved "42" gives 42, while "4.2", "abc" or "3000000000" (beyond
            // Int32) give 0.
            int parameterValueInt =
              GetParameterValueInt(packageParameterIntegerModel.DefaultValue);
            return new GenericParameterIntModel
            {
                Id = valueFromVariable1,
                DefaultValue = parameterValueInt.ToString(),
                Dependencies = packageParameterIntegerModel
                  .Dependencies.Select(dep =>
                  new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = index,
                Key = valueFromVariable2,
                Label = valueFromVariable3,
                Value = parameterValueInt,
                Max = packageParameterIntegerModel.Maximum,
                Min = packageParameterIntegerModel.Minimum,
                Resolution = packageParameterIntegerModel.Resolution,
                Unit = packageParameterIntegerModel.Unit,
                ObvobexHint = packageParameterIntegerModel.ObvobexHint,
                CopyToChannel = packageParameterIntegerModel.CopyToChannel,
                Persist = packageParameterIntegerModel.Persist,
                Adoptable = packageParameterIntegerModel.Adoptable,
                GroupId = packageParameterIntegerModel.GroupId,
                ChangeAttributes = CreateChangeAttributeses(
                  packageParameterIntegerModel.ChangeAttributes),
                Reference = packageParameterIntegerModel.Reference,
                ReferenceSet = packageParameterIntegerModel.ReferenceSet,
                ReferenceKey = packageParameterIntegerModel.ReferenceKey,
                ReferenceType = packageParameterIntegerModel.ReferenceType
            };
        }

        /// <summary>
        /// Builds an unsigned integer model; it follows the int builder except that parsing uses
        /// uint.
        /// </summary>
        private GenericParameterUIntModel CreateParameterModel(
          IPackageParameterUIntegerModel packageParameterUIntegerModel)
        {
            string valueFromVariable1 =
              GetValueFromVariable(packageParameterUIntegerModel.Id);
            string valueFromVariable2 =
              GetValueFromVariable(packageParameterUIntegerModel.Key);
            string valueFromVariable3 =
              GetValueFromVariable(packageParameterUIntegerModel.Label);
            int index = GetIndex(packageParameterUIntegerModel.Index);
            // A resolved "-1" or any text beyond UInt32 fails to parse and gives 0.
            uint parameterValueUint =
              GetParameterValueUint(packageParameterUIntegerModel.DefaultValue);
            return new GenericParameterUIntModel
            {
                Id = valueFromVariable1,
                DefaultValue = parameterValueUint.ToString(),
                Dependencies = packageParameterUIntegerModel
                  .Dependencies.Select(dep =>
                  new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = index,
                Key = valueFromVariable2,
                Label = valueFromVariable3,
                Value = parameterValueUint,
                Max = packageParameterUIntegerModel.Maximum,
                Min = packageParameterUIntegerModel.Minimum,
                Resolution = packageParameterUIntegerModel.Resolution,
                Unit = packageParameterUIntegerModel.Unit,
                ObvobexHint = packageParameterUIntegerModel.ObvobexHint,
                CopyToChannel = packageParameterUIntegerModel.CopyToChannel,
                Persist = packageParameterUIntegerModel.Persist,
                Adoptable = packageParameterUIntegerModel.Adoptable,
                GroupId = packageParameterUIntegerModel.GroupId,
                ChangeAttributes = CreateChangeAttributeses(
                  packageParameterUIntegerModel.ChangeAttributes),
                Reference = packageParameterUIntegerModel.Reference,
                ReferenceSet = packageParameterUIntegerModel.ReferenceSet,
                ReferenceKey = packageParameterUIntegerModel.ReferenceKey,
                ReferenceType = packageParameterUIntegerModel.ReferenceType
            };
        }

        /// <summary>
        /// Builds a channel model. It starts with empty Value and DefaultValue and takes its
        /// choices from the package's Values list.
        /// </summary>
        private GenericParameterChannelModel CreateParameterModel(
          IPackageParameterChannelModel packageParameterChannelModel)
        {
            // Any exception while resolving fields or copying Values is logged and turns into a
            // null result instead of reaching the caller. Exceptions raised later, when the
            // deferred Dependencies or ChangeAttributes sequences are enumerated, are not caught
            // here.
            try
            {
                string valueFromVariable1 =
                  GetValueFromVariable(packageParameterChannelModel.Id);
                string valueFromVariable2 =
                  GetValueFromVariable(packageParameterChannelModel.Key);
                string valueFromVariable3 =
                  GetValueFromVariable(packageParameterChannelModel.Label);
                int index = GetIndex(packageParameterChannelModel.Index);
                return new GenericParameterChannelModel
                {
                    Id = valueFromVariable1,
                    Dependencies = packageParameterChannelModel
                      .Dependencies.Select(dep =>
                      new ParameterDependency(dep.Parameter, dep.Condition)),
                    Index = index,
                    Key = valueFromVariable2,
                    Label = valueFromVariable3,
                    Value = string.Empty,
                    DefaultValue = string.Empty,
                    Values = packageParameterChannelModel.Values.ToArray(),
                    ShowDerived = packageParameterChannelModel.ShowDerived,
                    RestrictSelection = packageParameterChannelModel.RestrictSelection,
                    ObvobexHint = packageParameterChannelModel.ObvobexHint,
                    CopyToChannel = packageParameterChannelModel.CopyToChannel,
                    Persist = packageParameterChannelModel.Persist,
                    Adoptable = packageParameterChannelModel.Adoptable,
                    GroupId = packageParameterChannelModel.GroupId,
                    ChangeAttributes = CreateChangeAttributeses(
                      packageParameterChannelModel.ChangeAttributes),
                    Reference = packageParameterChannelModel.Reference,
                    ReferenceSet = packageParameterChannelModel.ReferenceSet,
                    ReferenceKey = packageParameterChannelModel.ReferenceKey,
                    ReferenceType = packageParameterChannelModel.ReferenceType
                };
            }
            catch (System.Exception ex)
            {
                // Only the exception message is logged; the stack trace and the exception object
                // are dropped.
                Log.Error("The channel parameter is not valid (" + ex.Message + ").");
                return null;
            }
        }

        /// <summary>
        /// Builds a channel reference model with the same empty initial value and the same
        /// exception handling as the channel builder, but without ShowDerived or RestrictSelection.
        /// </summary>
        private GenericParameterChannelRefModel CreateParameterModel(
          IPackageParameterChannelRefModel packageParameterChannelRefModel)
        {
            try
            {
                string valueFromVariable1 =
                  GetValueFromVariable(packageParameterChannelRefModel.Id);
                string valueFromVariable2 =
                  GetValueFromVariable(packageParameterChannelRefModel.Key);
                string valueFromVariable3 =
                  GetValueFromVariable(packageParameterChannelRefModel.Label);
                int index = GetIndex(packageParameterChannelRefModel.Index);
                return new GenericParameterChannelRefModel
                {
                    Id = valueFromVariable1,
                    Dependencies = packageParameterChannelRefModel
                      .Dependencies.Select(dep =>
                      new ParameterDependency(dep.Parameter, dep.Condition)),
                    Index = index,
                    Key = valueFromVariable2,
                    Label = valueFromVariable3,
                    Value = string.Empty,
                    DefaultValue = string.Empty,
                    Values = packageParameterChannelRefModel.Values.ToArray(),
                    ObvobexHint = packageParameterChannelRefModel.ObvobexHint,
                    CopyToChannel = packageParameterChannelRefModel.CopyToChannel,
                    Persist = packageParameterChannelRefModel.Persist,
                    Adoptable = packageParameterChannelRefModel.Adoptable,
                    GroupId = packageParameterChannelRefModel.GroupId,
                    ChangeAttributes = CreateChangeAttributeses(
                      packageParameterChannelRefModel.ChangeAttributes),
                    Reference = packageParameterChannelRefModel.Reference,
                    ReferenceSet = packageParameterChannelRefModel.ReferenceSet,
                    ReferenceKey = packageParameterChannelRefModel.ReferenceKey,
                    ReferenceType = packageParameterChannelRefModel.ReferenceType
                };
            }
            catch (System.Exception ex)
            {
                // Logs the same text as the channel builder, so the log alone cannot tell which of
                // the two kinds failed.
                Log.Error("The channel parameter is not valid (" + ex.Message + ").");
                return null;
            }
        }

        /// <summary>
        /// Builds a datapoint view model shaped like the channel reference model, with its own log
        /// message on failure.
        /// </summary>
        private GenericParameterDatapointviewModel CreateParameterModel(
          IPackageParameterDatapointviewModel packageParameterDatapointviewModel)
        {
            try
            {
                string valueFromVariable1 =
                  GetValueFromVariable(packageParameterDatapointviewModel.Id);
                string valueFromVariable2 =
                  GetValueFromVariable(packageParameterDatapointviewModel.Key);
                string valueFromVariable3 =
                  GetValueFromVariable(packageParameterDatapointviewModel.Label);
                int index = GetIndex(packageParameterDatapointviewModel.Index);
                return new GenericParameterDatapointviewModel
                {
                    Id = valueFromVariable1,
                    Dependencies = packageParameterDatapointviewModel
                      .Dependencies.Select(dep =>
                      new ParameterDependency(dep.Parameter, dep.Condition)),
                    Index = index,
                    Key = valueFromVariable2,
                    Label = valueFromVariable3,
                    Value = string.Empty,
                    DefaultValue = string.Empty,
                    Values = packageParameterDatapointviewModel.Values.ToArray(),
                    ObvobexHint = packageParameterDatapointviewModel.ObvobexHint,
                    CopyToChannel = packageParameterDatapointviewModel.CopyToChannel,
                    Persist = packageParameterDatapointviewModel.Persist,
                    Adoptable = packageParameterDatapointviewModel.Adoptable,
                    GroupId = packageParameterDatapointviewModel.GroupId,
                    ChangeAttributes = CreateChangeAttributeses(
                      packageParameterDatapointviewModel.ChangeAttributes),
                    Reference = packageParameterDatapointviewModel.Reference,
                    ReferenceSet = packageParameterDatapointviewModel.ReferenceSet,
                    ReferenceKey = packageParameterDatapointviewModel.ReferenceKey,
                    ReferenceType = packageParameterDatapointviewModel.ReferenceType
                };
            }
            catch (System.Exception ex)
            {
                Log.Error(
                  "The datapointview parameter is not valid (" + ex.Message + ").");
                return null;
            }
        }

        /// <summary>
        /// Builds a floating point model whose default is resolved, parsed with the invariant
        /// culture and stored as a double.
        /// </summary>
        private GenericParameterFloatModel CreateParameterModel(
          IPackageParameterFloatModel packageParameterFloatModel)
        {
            string valueFromVariable1 =
              GetValueFromVariable(packageParameterFloatModel.Id);
            string valueFromVariable2 =
              GetValueFromVariable(packageParameterFloatModel.Key);
            string valueFromVariable3 =
              GetValueFromVariable(packageParameterFloatModel.Label);
            int index = GetIndex(packageParameterFloatModel.Index);
            // With NumberStyles.Any and the invariant culture, "1,234.5" parses to 1234.5 and
            // "1e3" to 1000, while "1,5" parses to 15 because the comma is read as a group
            // separator. Unparsable text gives 0.0.
            double parameterValueFloat =
              GetParameterValueFloat(packageParameterFloatModel.DefaultValue);
            return new GenericParameterFloatModel
            {
                Id = valueFromVariable1,
                DefaultValue = parameterValueFloat.ToString(
                  System.Globalization.CultureInfo.InvariantCulture),
                Dependencies = packageParameterFloatModel
                  .Dependencies.Select(dep =>
                  new ParameterDependency(dep.Parameter, dep.Condition)),
                Index = index,
                Key = valueFromVariable2,
                Label = valueFromVariable3,
                Value = parameterValueFloat,
                DecimalDigits = packageParameterFloatModel.Digits,
                Max = packageParameterFloatModel.Maximum,
                Min = packageParameterFloatModel.Minimum,
                Resolution = packageParameterFloatModel.Resolution,
                Unit = packageParameterFloatModel.Unit,
                ObvobexHint = packageParameterFloatModel.ObvobexHint,
                CopyToChannel = packageParameterFloatModel.CopyToChannel,
                Persist = packageParameterFloatModel.Persist,
                Adoptable = packageParameterFloatModel.Adoptable,
                GroupId = packageParameterFloatModel.GroupId,
                ChangeAttributes = CreateChangeAttributeses(
                  packageParameterFloatModel.ChangeAttributes),
                Reference = packageParameterFloatModel.Reference,
                ReferenceSet = packageParameterFloatModel.ReferenceSet,
                ReferenceKey = packageParameterFloatModel.ReferenceKey,
                ReferenceType = packageParameterFloatModel.ReferenceType
            };
        }

        /// <summary>
        /// Resolves text using the stored parameter and channel numbers, so the same Id or Label
        /// template can resolve to different text for different calls.
        /// </summary>
        private string GetValueFromVariable(string value) =>
          packageVariableResolver.GetTextValue(value, counter, parentNumber);

        /// <summary>
        /// Turns the Index text into an int using the stored last index as the resolver's second
        /// argument.
        /// </summary>
        private int GetIndex(string index) =>
          packageVariableResolver.GetValue(index, lastIndex);

        /// <summary>
        /// Used only by the bool builder; bool.TryParse gives false on failure, so the "&amp;&amp;"
        /// returns false both for "false" and for unparsable input.
        /// </summary>
        private bool GetDefaultBoolValue(string value)
        {
            bool result;
            return bool.TryParse(value, out result) && result;
        }

        /// <summary>
        /// Resolves the text first and parses afterwards, so a template that resolves to digits
        /// still yields a number. The current culture's integer rules apply.
        /// </summary>
        private int GetParameterValueInt(string value)
        {
            int result;
            return !int.TryParse(packageVariableResolver.GetTextValue(value,
              counter,
              parentNumber), out result)
                ? 0
                : result;
        }

        /// <summary>
        /// Same flow as the int parser; any negative or out-of-range result maps to 0U.
        /// </summary>
        private uint GetParameterValueUint(string value)
        {
            uint result;
            return !uint.TryParse(packageVariableResolver.GetTextValue(value,
              counter,
              parentNumber), out result)
                ? 0U
                : result;
        }

        /// <summary>
        /// The only numeric parser that fixes the culture, keeping decimal parsing stable under any
        /// UI culture.
        /// </summary>
        private double GetParameterValueFloat(string value)
        {
            double result;
            return !double.TryParse(packageVariableResolver.GetTextValue(value,
              counter,
              parentNumber), System.Globalization.NumberStyles.Any,
              System.Globalization.CultureInfo.InvariantCulture, out result)
                ? 0.0
                : result;
        }

        /// <summary>
        /// A null list of package change attributes becomes an empty array, so every built model
        /// gets a non-null ChangeAttributes. A non-null list is mapped lazily and rebuilt on each
        /// enumeration.
        /// </summary>
        private IEnumerable<IParameterChangeAttributes> CreateChangeAttributeses(
          IEnumerable<IPackageParameterChangeAttributes> packageChangeAttributeses) =>
          packageChangeAttributeses?.
            Select(CreateChangeAttributes) ??
          Array.Empty<IParameterChangeAttributes>();

        /// <summary>
        /// Builds one change attribute. Its set attributes are materialized with ToArray, so each
        /// created object holds a fixed array.
        /// </summary>
        private IParameterChangeAttributes CreateChangeAttributes(
          IPackageParameterChangeAttributes packageChangeAttributes) =>
          new ParameterChangeAttributes
          {
              DependencyParameter = packageChangeAttributes.DependencyParameter,
              SetAttributes = CreateSetAttributes(packageChangeAttributes.
              SetAttributes).
                ToArray()
          };

        /// <summary>
        /// Expects a non-null sequence, since Select throws ArgumentNullException on null.
        /// </summary>
        private IEnumerable<IParameterSetAttribute> CreateSetAttributes(
          IEnumerable<IPackageParameterSetAttribute> setAttributes) =>
          setAttributes.Select(CreateSetAttribute);

        /// <summary>
        /// Copies the package set attribute field by field, without resolving or parsing any value.
        /// </summary>
        private IParameterSetAttribute CreateSetAttribute(
          IPackageParameterSetAttribute setAttribute) =>
          new ParameterSetAttribute
          {
              DependencyConditions = setAttribute.DependencyConditions,
              Value = setAttribute.Value,
              Min = setAttribute.Min,
              Max = setAttribute.Max,
              Unit = setAttribute.Unit,
              ObvobexHint = setAttribute.ObvobexHint
          };
        
        /// <summary>
        /// A static logger shared by all instances and used for unknown parameter types and for
        /// failing channel, channel reference and datapoint view builds.
        /// </summary>
        private static readonly ILog Log =
            EnUsLogManager.GetLogger(
              typeof(GenericParameterModelFactory));
    }
}
