/*
 * Builds the UI's parameter models: each public method creates one concrete model kind, copies its
 * arguments into it through an object initializer and returns it behind its interface. The shared
 * fields are filled the same way in every method, and Id falls back to the key when no id is
 * given. Typed default values are turned into strings. For every kind except header and group, the
 * meta-information elements pass through a lazy helper that moves each top-level element into one
 * fixed XML namespace. The class keeps no instance state, so each call stands alone and calls can
 * come in any order.
 */
namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Stores nothing per instance; the only shared value is the static namespace, so one instance
    /// can serve any number of callers.
    /// </summary>
    public class ParameterModelCreator : IParameterModelCreator
    {
        /// <summary>
        /// Resolved once when the type is initialised and used by UpdateNamespaceOfNodes as the
        /// target namespace for every renamed element, so changing it changes the element names of
        /// all models built afterwards.
        /// </summary>
        private static readonly XNamespace SelsatiaNamespace = XmlNamespace.Configuration;

        /// <summary>
        /// Header models take no value or default. Id falls back to key, so
        /// CreateHeaderParameter("General") yields Id and Key both "General". Unlike most other
        /// kinds, gdsMetaInformation is stored as passed, so a null stays null and the elements
        /// keep their own namespace.
        /// </summary>
        public IParameterHeaderModel CreateHeaderParameter(string key, string? id = null, bool separator = false, int index = 0, string? label = null,
            IEnumerable<IParameterDependency>? dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide, bool persist = false, bool copyToChannel = false,
            ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement>? gdsMetaInformation = null, string? groupId = null,
            IEnumerable<IParameterChangeAttributes>? changeAtributes = null, bool reference = false, string? referenceSet = null, string? referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None)
        {
            // Separator is set only on header models. The four reference fields are copied
            // unchanged here as in every other factory method, with no check that a set and key
            // are given when reference is true.
            return new ParameterHeaderModel
            {
                Id = id ?? key,
                Dependencies = dependencies,
                Index = index,
                Key = key,
                Label = label,
                ObvobexHint = obvobexHint,
                CopyToChannel = copyToChannel,
                Persist = persist,
                Adoptable = adoptable,
                GdsMetaInformation = gdsMetaInformation,
                Separator = separator,
                GroupId = groupId,
                ChangeAttributes = changeAtributes,
                Reference = reference,
                ReferenceSet = referenceSet,
                ReferenceKey = referenceKey,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// Group models carry an Expanded flag, which is true unless the caller says otherwise. As
        /// with headers, the meta-information sequence is stored as passed, without the namespace
        /// step, and a null dependencies argument stays null.
        /// </summary>
        public IParameterGroupModel CreateGroupParameter(string key, string? id = null, bool expanded = true,
            int index = 0, string? label = null, IEnumerable<IParameterDependency>? dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide, bool persist = false, bool copyToChannel = false,
            ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement>? gdsMetaInformation = null, string? groupId = null,
            IEnumerable<IParameterChangeAttributes>? changeAtributes = null, bool reference = false, string? referenceSet = null, string? referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None)
        {
            return new ParameterGroupModel
            {
                Id = id ?? key,
                Dependencies = dependencies,
                Index = index,
                Key = key,
                Label = label,
                ObvobexHint = obvobexHint,
                CopyToChannel = copyToChannel,
                Persist = persist,
                Adoptable = adoptable,
                GdsMetaInformation = gdsMetaInformation,
                Expanded = expanded,
                GroupId = groupId,
                ChangeAttributes = changeAtributes,
                Reference = reference,
                ReferenceSet = referenceSet,
                ReferenceKey = referenceKey,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// The bool default is stored as text through bool.ToString, so false becomes "False" and
        /// true becomes "True", while the live value stays a bool. This and every later kind send
        /// gdsMetaInformation through UpdateNamespaceOfNodes, which turns a null argument into an
        /// empty sequence.
        /// </summary>
        public IParameterBoolModel CreateBoolParameter(string key, bool value, string? id = null, bool defaultValue = false, int index = 0, string? label = null,
            IEnumerable<IParameterDependency>? dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide, bool persist = false, bool copyToChannel = false,
            ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement>? gdsMetaInformation = null, string? groupId = null,
            IEnumerable<IParameterChangeAttributes>? changeAtributes = null, bool reference = false, string? referenceSet = null, string? referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None)
        {
            // With id left null, Id takes the key, so a null key would leave both Id and Key null;
            // callers need to pass a real key.
            return new ParameterBoolModel
            {
                Id = id ?? key,
                DefaultValue = defaultValue.ToString(),
                Dependencies = dependencies,
                Index = index,
                Key = key,
                Label = label,
                Value = value,
                ObvobexHint = obvobexHint,
                CopyToChannel = copyToChannel,
                Persist = persist,
                Adoptable = adoptable,
                GdsMetaInformation = UpdateNamespaceOfNodes(gdsMetaInformation),
                GroupId = groupId,
                ChangeAttributes = changeAtributes,
                Reference = reference,
                ReferenceSet = referenceSet,
                ReferenceKey = referenceKey,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// String models add a validity expression, an encoding (UTF-8 unless given) and a byte
        /// length that defaults to 0, and none of these is checked against value here. A null
        /// defaultValue is kept as null rather than replaced by an empty string.
        /// </summary>
        public IParameterStringModel CreateStringParameter(string key, string value, string? id = null, string? defaultValue = null, int index = 0,
            string? validityExpression = null, EncodingTypeEnum encoding = EncodingTypeEnum.Utf8, int byteLength = 0, string? label = null,
            IEnumerable<IParameterDependency>? dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide, bool persist = false, bool copyToChannel = false,
            ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement>? gdsMetaInformation = null, string? groupId = null,
            IEnumerable<IParameterChangeAttributes>? changeAtributes = null, bool reference = false, string? referenceSet = null, string? referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None)
        {
            return new ParameterStringModel
            {
                Id = id ?? key,
                DefaultValue = defaultValue,
                Dependencies = dependencies,
                Index = index,
                Key = key,
                Label = label,
                Value = value,
                ObvobexHint = obvobexHint,
                ValidityExpression = validityExpression,
                Encoding = encoding,
                ByteLength = byteLength,
                CopyToChannel = copyToChannel,
                Persist = persist,
                Adoptable = adoptable,
                GdsMetaInformation = UpdateNamespaceOfNodes(gdsMetaInformation),
                GroupId = groupId,
                ChangeAttributes = changeAtributes,
                Reference = reference,
                ReferenceSet = referenceSet,
                ReferenceKey = referenceKey,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// The allowed values are copied into an array at creation, so later changes to the source
        /// sequence do not reach the model, and a lazy query is evaluated exactly once. Value is
        /// not checked against that list. A null values argument makes ToArray throw
        /// ArgumentNullException, so no model is returned.
        /// </summary>
        public IParameterEnumModel CreateEnumParameter(string key, string value, IEnumerable<string> values,
            string? id = null, string? defaultValue = null, int index = 0, string? label = null, IEnumerable<IParameterDependency>? dependencies = null,
            ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide, bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None,
            IEnumerable<XElement>? gdsMetaInformation = null, string? groupId = null, IEnumerable<IParameterChangeAttributes>? changeAtributes = null, bool reference = false,
            string? referenceSet = null, string? referenceKey = null, ParameterReferenceType referenceType = ParameterReferenceType.None)
        {
            return new ParameterEnumModel
            {
                Id = id ?? key,
                DefaultValue = defaultValue,
                Dependencies = dependencies,
                Index = index,
                Key = key,
                Label = label,
                Value = value,
                Values = values.ToArray(),
                ObvobexHint = obvobexHint,
                CopyToChannel = copyToChannel,
                Persist = persist,
                Adoptable = adoptable,
                GdsMetaInformation = UpdateNamespaceOfNodes(gdsMetaInformation),
                GroupId = groupId,
                ChangeAttributes = changeAtributes,
                Reference = reference,
                ReferenceSet = referenceSet,
                ReferenceKey = referenceKey,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// The bounds default to int.MinValue and int.MaxValue, so an int parameter is unbounded
        /// unless limits are given, and it steps by 1. The default is kept as text, so defaultValue
        /// 42 becomes "42".
        /// </summary>
        public IParameterIntModel CreateIntParameter(string key, int value, string? id = null, int defaultValue = 0, int minimum = int.MinValue, int maximum = int.MaxValue,
            int resolution = 1, string? unit = null, int index = 0, string? label = null, IEnumerable<IParameterDependency>? dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide,
            bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement>? gdsMetaInformation = null,
            string? groupId = null, IEnumerable<IParameterChangeAttributes>? changeAtributes = null, bool reference = false, string? referenceSet = null, string? referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None)
        {
            // Min, Max and Value are stored as given, with no check that minimum <= value <=
            // maximum, so limits swapped at the call site pass through unnoticed.
            return new ParameterIntModel
            {
                Id = id ?? key,
                DefaultValue = defaultValue.ToString(),
                Dependencies = dependencies,
                Index = index,
                Key = key,
                Label = label,
                Value = value,
                Max = maximum,
                Min = minimum,
                Resolution = resolution,
                Unit = unit,
                ObvobexHint = obvobexHint,
                CopyToChannel = copyToChannel,
                Persist = persist,
                Adoptable = adoptable,
                GdsMetaInformation = UpdateNamespaceOfNodes(gdsMetaInformation),
                GroupId = groupId,
                ChangeAttributes = changeAtributes,
                Reference = reference,
                ReferenceSet = referenceSet,
                ReferenceKey = referenceKey,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// Same shape as the int kind, but unsigned. The range defaults to 0 through uint.MaxValue,
        /// so negative limits cannot be expressed, and the default is stored as its decimal text:
        /// 300u becomes "300".
        /// </summary>
        public IParameterUIntModel CreateUIntParameter(string key, uint value, string? id = null, uint defaultValue = 0, uint minimum = 0, uint maximum = uint.MaxValue,
            uint resolution = 1, string? unit = null, int index = 0, string? label = null, IEnumerable<IParameterDependency>? dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide,
            bool persist = false,  bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement>? gdsMetaInformation = null,
            string? groupId = null, IEnumerable<IParameterChangeAttributes>? changeAtributes = null, bool reference = false, string? referenceSet = null, string? referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None)
        {
            return new ParameterUIntModel
            {
                Id = id ?? key,
                DefaultValue = defaultValue.ToString(),
                Dependencies = dependencies,
                Index = index,
                Key = key,
                Label = label,
                Value = value,
                Max = maximum,
                Min = minimum,
                Resolution = resolution,
                Unit = unit,
                ObvobexHint = obvobexHint,
                CopyToChannel = copyToChannel,
                Persist = persist,
                Adoptable = adoptable,
                GdsMetaInformation = UpdateNamespaceOfNodes(gdsMetaInformation),
                GroupId = groupId,
                ChangeAttributes = changeAtributes,
                Reference = reference,
                ReferenceSet = referenceSet,
                ReferenceKey = referenceKey,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// Float models default to the full double range, a step of 0.1 and one decimal digit.
        /// DefaultValue is formatted with the current culture, so 0.5 becomes "0.5" under a culture
        /// with a dot separator but "0,5" where the comma is the decimal separator. Anything
        /// reading it back has to parse with the same culture.
        /// </summary>
        public IParameterFloatModel CreateFloatParameter(string key, double value,
            string? id = null, double defaultValue = 0, double minimum = double.MinValue, double maximum = double.MaxValue, double resolution = 0.1,
            int digits = 1, string? unit = null, int index = 0, string? label = null, IEnumerable<IParameterDependency>? dependencies = null,
            ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide, bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None,
            IEnumerable<XElement>? gdsMetaInformation = null, string? groupId = null, IEnumerable<IParameterChangeAttributes>? changeAtributes = null, bool reference = false,
            string? referenceSet = null, string? referenceKey = null, ParameterReferenceType referenceType = ParameterReferenceType.None)
        {
            // A null dependencies argument is replaced by an empty sequence, so this model's
            // Dependencies is never null. Most other kinds keep a null as passed.
            return new ParameterFloatModel
            {
                Id = id ?? key,
                DefaultValue = defaultValue.ToString(CultureInfo.CurrentCulture),
                Dependencies = dependencies ?? Enumerable.Empty<IParameterDependency>(),
                Index = index,
                Key = key,
                Label = label,
                Value = value,
                DecimalDigits = digits,
                Max = maximum,
                Min = minimum,
                Resolution = resolution,
                Unit = unit,
                ObvobexHint = obvobexHint,
                CopyToChannel = copyToChannel,
                Persist = persist,
                Adoptable = adoptable,
                GdsMetaInformation = UpdateNamespaceOfNodes(gdsMetaInformation),
                GroupId = groupId,
                ChangeAttributes = changeAtributes,
                Reference = reference,
                ReferenceSet = referenceSet,
                ReferenceKey = referenceKey,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// Channel models copy the selectable channels into an array and add ShowDerived (off by
        /// default) and a selection restriction that defaults to All. A null defaultValue becomes
        /// an empty string, while value is stored as passed.
        /// </summary>
        public IParameterChannelModel CreateChannelParameter(string key, string value, IEnumerable<string> values,
            string? id = null, string? defaultValue = null, bool showDerived = false, ParameterChannelSelectionType restrictSelection = ParameterChannelSelectionType.All, int index = 0, string? label = null,
            IEnumerable<IParameterDependency>? dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide, bool persist = false, bool copyToChannel = false,
            ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement>? gdsMetaInformation = null, string? groupId = null,
            IEnumerable<IParameterChangeAttributes>? changeAtributes = null, bool reference = false, string? referenceSet = null,
            string? referenceKey = null, ParameterReferenceType referenceType = ParameterReferenceType.None)
        {
            // No field is cross-checked against another, so value need not appear among the copied
            // values.
            return new ParameterChannelModel
            {
                Id = id ?? key,
                Dependencies = dependencies,
                Index = index,
                Key = key,
                Label = label,
                Value = value,
                DefaultValue = defaultValue ?? string.Empty,
                Values = values.ToArray(),
                ShowDerived = showDerived,
                RestrictSelection = restrictSelection,
                ObvobexHint = obvobexHint,
                CopyToChannel = copyToChannel,
                Persist = persist,
                Adoptable = adoptable,
                GdsMetaInformation = UpdateNamespaceOfNodes(gdsMetaInformation),
                GroupId = groupId,
                ChangeAttributes = changeAtributes,
                Reference = reference,
                ReferenceSet = referenceSet,
                ReferenceKey = referenceKey,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// Channel reference models normalise both text fields: a null value or defaultValue is
        /// stored as an empty string, so later code can compare them without null checks. The
        /// values list is copied with ToArray and must not be null.
        /// </summary>
        public IParameterChannelRefModel CreateChannelRefParameter(string key, string value, IEnumerable<string> values,
            string? id = null, string? defaultValue = null, int index = 0, string? label = null, IEnumerable<IParameterDependency>? dependencies = null,
            ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide, bool persist = false, bool copyToChannel = false,
            ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement>? gdsMetaInformation = null, string? groupId = null,
            IEnumerable<IParameterChangeAttributes>? changeAtributes = null, bool reference = false, string? referenceSet = null,
            string? referenceKey = null, ParameterReferenceType referenceType = ParameterReferenceType.None)
        {
            return new ParameterChannelRefModel
            {
                Id = id ?? key,
                Dependencies = dependencies,
                Index = index,
                Key = key,
                Label = label,
                Value = value ?? string.Empty,
                DefaultValue = defaultValue ?? string.Empty,
                Values = values.ToArray(),
                ObvobexHint = obvobexHint,
                CopyToChannel = copyToChannel,
                Persist = persist,
                Adoptable = adoptable,
                GdsMetaInformation = UpdateNamespaceOfNodes(gdsMetaInformation),
                GroupId = groupId,
                ChangeAttributes = changeAtributes,
                Reference = reference,
                ReferenceSet = referenceSet,
                ReferenceKey = referenceKey,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// Each entry of values is a dictionary keyed by ParameterDatapointviewFilterValue, and the
        /// outer sequence is copied into an array at creation. A null value or defaultValue becomes
        /// an empty string.
        /// </summary>
        public IParameterDatapointviewModel CreateDatapointviewParameter(string key, string value, IEnumerable<IDictionary<ParameterDatapointviewFilterValue, string>> values,
            string? id = null, string? defaultValue = null, int index = 0, string? label = null, IEnumerable<IParameterDependency>? dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide,
            bool persist = false, bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement>? gdsMetaInformation = null,
            string? groupId = null, IEnumerable<IParameterChangeAttributes>? changeAtributes = null, bool reference = false, string? referenceSet = null,
            string? referenceKey = null, ParameterReferenceType referenceType = ParameterReferenceType.None)
        {
            return new ParameterDatapointviewModel
            {
                Id = id ?? key,
                Dependencies = dependencies,
                Index = index,
                Key = key,
                Label = label,
                Value = value ?? string.Empty,
                DefaultValue = defaultValue ?? string.Empty,
                Values = values.ToArray(),
                ObvobexHint = obvobexHint,
                CopyToChannel = copyToChannel,
                Persist = persist,
                Adoptable = adoptable,
                GdsMetaInformation = UpdateNamespaceOfNodes(gdsMetaInformation),
                GroupId = groupId,
                ChangeAttributes = changeAtributes,
                Reference = reference,
                ReferenceSet = referenceSet,
                ReferenceKey = referenceKey,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// JSON array models keep value as passed; the text is not parsed or validated here. A null
        /// default becomes an empty string and a null dependencies argument becomes an empty
        /// sequence, as for float models.
        /// </summary>
        public IParameterJsonArrayModel CreateJsonArrayParameter(string key, string value,
            string? id = null, string? defaultValue = null, int index = 0, string? label = null, IEnumerable<IParameterDependency>? dependencies = null, ObvobexHintEnum obvobexHint = ObvobexHintEnum.Hide, bool persist = false,
            bool copyToChannel = false, ParameterAdoptionType adoptable = ParameterAdoptionType.None, IEnumerable<XElement>? gdsMetaInformation = null, string? groupId = null,
            IEnumerable<IParameterChangeAttributes>? changeAtributes = null, bool reference = false, string? referenceSet = null, string? referenceKey = null,
            ParameterReferenceType referenceType = ParameterReferenceType.None)
        {
            return new ParameterJsonArrayModel
            {
                Id = id ?? key,
                Dependencies = dependencies ?? Enumerable.Empty<IParameterDependency>(),
                Index = index,
                Key = key,
                Label = label,
                Value = value,
                DefaultValue = defaultValue ?? string.Empty,
                ObvobexHint = obvobexHint,
                CopyToChannel = copyToChannel,
                Persist = persist,
                Adoptable = adoptable,
                GdsMetaInformation = UpdateNamespaceOfNodes(gdsMetaInformation),
                GroupId = groupId,
                ChangeAttributes = changeAtributes,
                Reference = reference,
                ReferenceSet = referenceSet,
                ReferenceKey = referenceKey,
                ReferenceType = referenceType
            };
        }

        /// <summary>
        /// Iterator method: nothing runs until the returned sequence is enumerated. The renaming
        /// therefore happens when a consumer first walks GdsMetaInformation, and again on each
        /// later walk. Because it is an iterator it never returns null, even though its return type
        /// allows it.
        /// </summary>
        private IEnumerable<XElement>? UpdateNamespaceOfNodes(IEnumerable<XElement>? updateNodes = null)
        {
            // Falls back to an empty sequence, so a null argument yields no items instead of
            // throwing when enumerated.
            foreach (var node in updateNodes ?? Enumerable.Empty<XElement>())
            {
                // Renames the caller's element in place and keeps its local name: an element named
                // Limit in any namespace becomes Limit in SelsatiaNamespace, visible in any tree
                // that holds it. Only the top-level element is renamed, and its children and
                // attributes keep their names. The name is rebuilt from LocalName each time, so
                // enumerating more than once gives the same result.
                node.Name = SelsatiaNamespace + node.Name.LocalName;
                // Yields the same element object the caller passed in, so the model and the caller
                // see one shared, renamed element.
                yield return node;
            }
        }
    }
}
