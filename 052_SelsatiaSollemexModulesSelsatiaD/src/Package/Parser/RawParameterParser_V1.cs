/*
 * Turns a parameter XML block into raw parameter models. Parse walks the unqualified parameter
 * children of an element, and ParseParameter picks a model class from the type attribute. Each
 * typed method first fills the shared fields through ParseParameterBase, then reads its own
 * attributes onto the template instance it was given and returns that same instance. Range
 * attributes all go through one double-based parser and are then converted to int, uint or
 * invariant strings for each model. Change attributes are handed to the keyed parser taken in the
 * constructor, and other child elements are kept as raw meta information.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    /// <summary>
    /// Attribute readers such as ReceiveStringAttribute come from RawParserBase. The methods here
    /// decide which attributes go into which model and how list and range strings are split.
    /// </summary>
    public class RawParameterParser_V1 : RawParserBase, IRawParameterParser
    {
        /// <summary>
        /// Set once at construction and used by every ParseParameterBase call.
        /// </summary>
        private readonly IRawParameterChangeAttributesParser parameterChangeAttributesParser;

        public RawParameterParser_V1(IIndex<int, IRawParameterChangeAttributesParser> parameterChangeAttributesParsers)
        {
            // Only the parser registered under key 1 in the Autofac keyed index is kept. Any other
            // keyed parsers in the index are ignored.
            parameterChangeAttributesParser = parameterChangeAttributesParsers[1];
        }

        public virtual bool CanParse(XElement element)
        {
            // Accepts either the container itself, matched by local name only, or any element that
            // directly holds children named "parameter". XName.Get without a namespace matches
            // only unqualified names. Example: an empty <parameters/> element still returns true.
            return element.Name.LocalName.Equals(XmlTag.Parameters, StringComparison.InvariantCulture) ||
                   element.Elements(XName.Get(XmlTag.Parameter)).Any();
        }

        public virtual IEnumerable<IRawParameterModelBase> Parse(XElement element)
        {
            // A null element yields an empty list instead of an exception, through the
            // null-conditional call and the empty-array fallback.
            var result = new List<IRawParameterModelBase>();
            (element?.Elements(XName.Get(XmlTag.Parameter)) ?? Array.Empty<XElement>()).ForEach(parameterElement =>
            {
                // Each parameter child adds exactly one model. ParseParameter never returns null,
                // because unknown types fall back to the default model.
                result.Add(ParseParameter(parameterElement));
            });
            return result;
        }

        public virtual IRawParameterModelBase ParseParameter(XElement element)
        {
            // A missing type attribute becomes an empty string, so the Equals calls below never
            // see null. It then matches no branch and ends in the default model.
            var type = ReceiveStringAttribute(element, XmlAttribute.Type) ?? string.Empty;

            // Type values are compared case-sensitively with the invariant culture, so "Bool" or
            // "INTEGER" match nothing and fall through to the default model.
            if (type.Equals(XmlValue.Header, StringComparison.InvariantCulture))
            {
                return ParseHeaderParameter(element, new RawParameterHeaderModel());
            }
            if (type.Equals(XmlValue.Group, StringComparison.InvariantCulture))
            {
                return ParseGroupParameter(element, new RawParameterGroupModel());
            }
            if (type.Equals(XmlValue.Bool, StringComparison.InvariantCulture))
            {
                return ParseBoolParameter(element, new RawParameterBoolModel());
            }
            if (type.Equals(XmlValue.String, StringComparison.InvariantCulture))
            {
                return ParseStringParameter(element, new RawParameterStringModel());
            }
            if (type.Equals(XmlValue.Enum, StringComparison.InvariantCulture))
            {
                return ParseEnumParameter(element, new RawParameterEnumModel());
            }
            if (type.Equals(XmlValue.Int, StringComparison.InvariantCulture))
            {
                return ParseIntegerParameter(element, new RawParameterIntegerModel());
            }
            if (type.Equals(XmlValue.UInt, StringComparison.InvariantCulture))
            {
                return ParseUIntegerParameter(element, new RawParameterUIntegerModel());
            }
            if (type.Equals(XmlValue.Float, StringComparison.InvariantCulture))
            {
                return ParseFloatParameter(element, new RawParameterFloatModel());
            }
            if (type.Equals(XmlValue.Channel, StringComparison.InvariantCulture))
            {
                return ParseChannelParameter(element, new RawParameterChannelModel());
            }
            if (type.Equals(XmlValue.ChannelRef, StringComparison.InvariantCulture))
            {
                return ParseChannelRefParameter(element, new RawParameterChannelRefModel());
            }
            if (type.Equals(XmlValue.DatapointView, StringComparison.InvariantCulture))
            {
                return ParseDatapointviewParameter(element, new RawParameterDatapointviewModel());
            }
            if (type.Equals(XmlValue.JsonArray, StringComparison.InvariantCulture))
            {
                return ParseJsonArrayParameter(element, new RawParameterJsonArrayModel());
            }
            // Reached for a missing, unknown or differently cased type. It is also reached for
            // "handler", which XmlValue defines but no branch here tests.
            return ParseDefaultParameter(element, new RawParameterDefaultModel());
        }

        /// <summary>
        /// Each typed parse method calls this first, so its own fields are written after the common
        /// ones.
        /// </summary>
        protected void ParseParameterBase(XElement element, RawParameterModelBase parameterModel)
        {
            parameterModel.Id = ReceiveStringAttribute(element, XmlAttribute.Id);
            parameterModel.Key = ReceiveStringAttribute(element, XmlAttribute.Key);
            parameterModel.Label = ReceiveStringAttribute(element, XmlAttribute.Label);
            parameterModel.Index = ReceiveStringAttribute(element, XmlAttribute.Index);
            parameterModel.Count = ReceiveIntegerAttribute(element, XmlAttribute.Count);
            // Dependency parameters and conditions are two separate lists, both read with ';'
            // passed as the separator.
            parameterModel.DependencyParameter = ReceiveStringArrayAttribute(element, XmlAttribute.DependencyParameter, ';');
            parameterModel.DependencyConditions = ReceiveStringArrayAttribute(element, XmlAttribute.DependencyCondition, ';');
            // The string attribute is turned into a nullable enum by the cached TypeConverter for
            // that enum. Adoptable and ReferenceType below follow the same pattern.
            parameterModel.ObvobexHint = (ObvobexHintEnum?)ObvobexHintConverter.ConvertFrom(ReceiveStringAttribute(element, XmlAttribute.ObvobexHint));
            parameterModel.CopyToChannel = ReceiveBoolAttribute(element, XmlAttribute.CopyToChannel);
            parameterModel.Persist = ReceiveBoolAttribute(element, XmlAttribute.Persist);
            parameterModel.Adoptable = (ParameterAdoptionType?) ParameterAdoptionTypeConverter.ConvertFrom(ReceiveStringAttribute(element, XmlAttribute.Adoptable));
            parameterModel.UsedInConfiguration = ReceiveBoolAttribute(element, XmlAttribute.UsedInConfiguration);
            parameterModel.GroupId = ReceiveStringAttribute(element, XmlAttribute.GroupId);
            parameterModel.HelpText = ReceiveStringAttribute(element, XmlAttribute.HelpText);
            // ChangeAttributes is never left null. When the change-attributes parser rejects the
            // element, an empty array is stored; otherwise its results are materialized with
            // ToArray.
            parameterModel.ChangeAttributes = parameterChangeAttributesParser.CanParse(element) ? parameterChangeAttributesParser.Parse(element).ToArray() : Array.Empty<IRawParameterChangeAttributes>();
            parameterModel.Reference = ReceiveBoolAttribute(element, XmlAttribute.Reference);
            parameterModel.ReferenceSet = ReceiveStringAttribute(element, XmlAttribute.ReferenceSet);
            parameterModel.ReferenceKey = ReceiveStringAttribute(element, XmlAttribute.ReferenceKey);
            parameterModel.ReferenceType = (ParameterReferenceType?)ParameterReferenceTypeConverter.ConvertFrom(ReceiveStringAttribute(element, XmlAttribute.ReferenceType));
            
            // Every direct child element is a candidate for meta information, whatever its name or
            // namespace.
            var metaData = element.Elements().ToArray();
            if (metaData != null)
            {
                IList<XElement> metaInformation = new List<XElement>();
                foreach (var metaElement in metaData)
                {
                    // Only the two names in NonGdsElements are filtered out, compared by local
                    // name and case-sensitively.
                    if (!NonGdsElements.Contains(metaElement.Name.LocalName))
                    {
                        metaInformation.Add(metaElement);
                    }
                }

                // GdsMetaInformation is assigned only when at least one child passes the filter.
                // An element whose children are all jsonObject or changeAttributes keeps the
                // model's initial value.
                if (metaInformation.Any())
                {
                    parameterModel.GdsMetaInformation = metaInformation.ToArray();
                }
            }
        }

        /// <summary>
        /// Like the other typed methods, this one is generic. A derived parser can pass a subclass
        /// of the model and get the same instance back, filled, without a cast.
        /// </summary>
        protected THeaderParameter ParseHeaderParameter<THeaderParameter>(XElement element, THeaderParameter template) where THeaderParameter : RawParameterHeaderModel
        {
            ParseParameterBase(element, template);
            template.Separator = ReceiveBoolAttribute(element, XmlAttribute.Separator);
            return template;
        }

        protected TGroupParameter ParseGroupParameter<TGroupParameter>(XElement element, TGroupParameter template) where TGroupParameter : RawParameterGroupModel
        {
            ParseParameterBase(element, template);
            template.Expanded = ReceiveBoolAttribute(element, XmlAttribute.Expanded);
            return template;
        }

        protected TBoolParameter ParseBoolParameter<TBoolParameter>(XElement element, TBoolParameter template) where TBoolParameter : RawParameterBoolModel
        {
            ParseParameterBase(element, template);
            // The bool default stays a raw string here; it is not read as a bool the way Separator
            // or Expanded are.
            template.DefaultValue = ReceiveStringAttribute(element, XmlAttribute.DefaultValue);
            return template;
        }

        protected TStringParameter ParseStringParameter<TStringParameter>(XElement element, TStringParameter template) where TStringParameter : RawParameterStringModel
        {
            ParseParameterBase(element, template);
            template.DefaultValue = ReceiveStringAttribute(element, XmlAttribute.DefaultValue);
            template.ValidityExpression = ReceiveStringAttribute(element, XmlAttribute.Validity);
            template.Encoding = (EncodingTypeEnum?) EncodingTypeConverter.ConvertFrom(ReceiveStringAttribute(element, XmlAttribute.Encoding));
            template.ByteLength = ReceiveIntegerAttribute(element, XmlAttribute.ByteLength);
            return template;
        }

        protected TEnumParameter ParseEnumParameter<TEnumParameter>(XElement element, TEnumParameter template) where TEnumParameter : RawParameterEnumModel
        {
            ParseParameterBase(element, template);
            template.DefaultValue = ReceiveStringAttribute(element, XmlAttribute.DefaultValue);
            var valueString = ReceiveStringAttribute(element, XmlAttribute.Values);
            // Values is assigned only when the attribute has non-whitespace text; otherwise the
            // model keeps its initial Values. Empty entries are dropped but spaces are kept, so
            // "a;;b; c" gives "a", "b" and " c".
            if (!string.IsNullOrWhiteSpace(valueString))
            {
                template.Values = valueString.Split(RangeSplitChar, StringSplitOptions.RemoveEmptyEntries);
            }
            return template;
        }

        protected TIntegerParameter ParseIntegerParameter<TIntegerParameter>(XElement element, TIntegerParameter template) where TIntegerParameter : RawParameterIntegerModel
        {
            ParseParameterBase(element, template);
            template.DefaultValue = ReceiveStringAttribute(element, XmlAttribute.DefaultValue);
            template.Minimum = ReceiveIntegerAttribute(element, XmlAttribute.Min);
            template.Maximum = ReceiveIntegerAttribute(element, XmlAttribute.Max);
            template.Resolution = ReceiveIntegerAttribute(element, XmlAttribute.Resolution);
            // Range bounds are parsed as doubles and cast to int, which truncates toward zero:
            // "[1.9 5.5]" gives (">=",1) and ("<=",5). Ranges keeps its previous value when no
            // part parses.
            var rangeString = ReceiveRangeValueInteger(ReceiveStringAttribute(element, XmlAttribute.Ranges));
            if (rangeString != null)
            {
                template.Ranges = rangeString;
            }
            template.Unit = ReceiveStringAttribute(element, XmlAttribute.Unit);
            return template;
        }

        protected TUIntParameter ParseUIntegerParameter<TUIntParameter>(XElement element, TUIntParameter template) where TUIntParameter : RawParameterUIntegerModel
        {
            ParseParameterBase(element, template);
            template.DefaultValue = ReceiveStringAttribute(element, XmlAttribute.DefaultValue);
            template.Minimum = ReceiveUIntegerAttribute(element, XmlAttribute.Min);
            template.Maximum = ReceiveUIntegerAttribute(element, XmlAttribute.Max);
            template.Resolution = ReceiveUIntegerAttribute(element, XmlAttribute.Resolution);
            // Same range handling as the integer model, with a cast to uint instead of int.
            var rangeString = ReceiveRangeValueUInteger(ReceiveStringAttribute(element, XmlAttribute.Ranges));
            if (rangeString != null)
            {
                template.Ranges = rangeString;
            }
            template.Unit = ReceiveStringAttribute(element, XmlAttribute.Unit);
            return template;
        }

        protected TFloatParameter ParseFloatParameter<TFloatParameter>(XElement element, TFloatParameter template) where TFloatParameter : RawParameterFloatModel
        {
            ParseParameterBase(element, template);
            template.DefaultValue = ReceiveStringAttribute(element, XmlAttribute.DefaultValue);
            template.Minimum = ReceiveDoubleAttribute(element, XmlAttribute.Min);
            template.Maximum = ReceiveDoubleAttribute(element, XmlAttribute.Max);
            template.Resolution = ReceiveDoubleAttribute(element, XmlAttribute.Resolution);
            // Digits is read from the "decimalDigits" attribute.
            template.Digits = ReceiveIntegerAttribute(element, XmlAttribute.Digits);
            // Float ranges keep the parsed double bounds unchanged.
            var rangeString = ReceiveRangeValueDouble(ReceiveStringAttribute(element, XmlAttribute.Ranges));
            if (rangeString != null)
            {
                template.Ranges = rangeString;
            }
            template.Unit = ReceiveStringAttribute(element, XmlAttribute.Unit);
            return template;
        }

        protected TChannelParameter ParseChannelParameter<TChannelParameter>(XElement element, TChannelParameter template) where TChannelParameter : RawParameterChannelModel
        {
            ParseParameterBase(element, template);
            var valueString = ReceiveStringAttribute(element, XmlAttribute.Values);
            if (!string.IsNullOrWhiteSpace(valueString))
            {
                template.Values = valueString.Split(RangeSplitChar, StringSplitOptions.RemoveEmptyEntries);
            }
            // ShowDerived is a bool here, unlike in the default model, and RestrictSelection is
            // converted to a nullable enum.
            template.ShowDerived = ReceiveBoolAttribute(element, XmlAttribute.ShowDerived);
            template.RestrictSelection = (ParameterChannelSelectionType?) ParameterChannelSelectionTypeConverter.ConvertFrom(ReceiveStringAttribute(element, XmlAttribute.RestrictSelection));
            return template;
        }

        /// <summary>
        /// Channel references and datapoint views add only the Values list to the common fields.
        /// </summary>
        protected TChannelRefParameter ParseChannelRefParameter<TChannelRefParameter>(XElement element, TChannelRefParameter template) where TChannelRefParameter : RawParameterChannelRefModel
        {
            ParseParameterBase(element, template);
            var valueString = ReceiveStringAttribute(element, XmlAttribute.Values);
            if (!string.IsNullOrWhiteSpace(valueString))
            {
                template.Values = valueString.Split(RangeSplitChar, StringSplitOptions.RemoveEmptyEntries);
            }
            return template;
        }

        protected TDatapointviewParameter ParseDatapointviewParameter<TDatapointviewParameter>(XElement element, TDatapointviewParameter template) where TDatapointviewParameter : RawParameterDatapointviewModel
        {
            ParseParameterBase(element, template);
            var valueString = ReceiveStringAttribute(element, XmlAttribute.Values);
            if (!string.IsNullOrWhiteSpace(valueString))
            {
                template.Values = valueString.Split(RangeSplitChar, StringSplitOptions.RemoveEmptyEntries);
            }
            return template;
        }

        protected TJsonParameter ParseJsonArrayParameter<TJsonParameter>(XElement element, TJsonParameter template) where TJsonParameter : RawParameterJsonArrayModel
        {
            ParseParameterBase(element, template);
            // JsonDefinitions holds the raw jsonObject child elements. ParseParameterBase excludes
            // the same children from GdsMetaInformation, so they are not stored twice.
            template.JsonDefinitions = element.Elements().Where(JsonObjectElement.Invoke).ToArray();
            return template;
        }

        /// <summary>
        /// Catch-all model for unknown types. It keeps ShowDerived, Min, Max, Resolution and Digits
        /// as raw strings, and only Encoding, ByteLength and Ranges are converted.
        /// </summary>
        protected TDefaultParameter ParseDefaultParameter<TDefaultParameter>(XElement element, TDefaultParameter template) where TDefaultParameter : RawParameterDefaultModel
        {
            ParseParameterBase(element, template);
            template.DefaultValue = ReceiveStringAttribute(element, XmlAttribute.DefaultValue);
            var valueString = ReceiveStringAttribute(element, XmlAttribute.Values);
            if (!string.IsNullOrWhiteSpace(valueString))
            {
                template.Values = valueString.Split(RangeSplitChar, StringSplitOptions.RemoveEmptyEntries);
            }
            template.ShowDerived = ReceiveStringAttribute(element, XmlAttribute.ShowDerived);
            template.Minimum = ReceiveStringAttribute(element, XmlAttribute.Min);
            template.Maximum = ReceiveStringAttribute(element, XmlAttribute.Max);
            // Ranges are parsed as doubles and written back as invariant-culture strings, which
            // normalizes the text: "[1.50 2e1]" becomes (">=","1.5") and ("<=","20").
            var rangeString = ReceiveRangeValueDefault(ReceiveStringAttribute(element, XmlAttribute.Ranges));
            if (rangeString != null)
            {
                template.Ranges = rangeString;
            }
            template.Resolution = ReceiveStringAttribute(element, XmlAttribute.Resolution);
            template.Digits = ReceiveStringAttribute(element, XmlAttribute.Digits);
            template.Unit = ReceiveStringAttribute(element, XmlAttribute.Unit);
            template.ValidityExpression = ReceiveStringAttribute(element, XmlAttribute.Validity);
            template.Encoding = (EncodingTypeEnum?)EncodingTypeConverter.ConvertFrom(ReceiveStringAttribute(element, XmlAttribute.Encoding));
            template.ByteLength = ReceiveIntegerAttribute(element, XmlAttribute.ByteLength);
            return template;
        }

        /// <summary>
        /// Returns null whenever ReceiveRangeValueDouble does, which the caller uses to leave
        /// Ranges untouched. Select is lazy, so the string conversion runs each time the result is
        /// enumerated.
        /// </summary>
        private IEnumerable<Tuple<Tuple<string, string>, Tuple<string, string>>> ReceiveRangeValueDefault(string value)
        {
            var doubles = ReceiveRangeValueDouble(value);
            return doubles?.Select(range => new Tuple<Tuple<string, string>, Tuple<string, string>>(
                new Tuple<string, string>(range.Item1.Item1, range.Item1.Item2.ToString(CultureInfo.InvariantCulture)),
                new Tuple<string, string>(range.Item2.Item1, range.Item2.Item2.ToString(CultureInfo.InvariantCulture))));
        }
        
        /// <summary>
        /// The comparators pass through unchanged; only the bounds are cast.
        /// </summary>
        private IEnumerable<Tuple<Tuple<string, int>, Tuple<string, int>>> ReceiveRangeValueInteger(string value)
        {
            var doubles = ReceiveRangeValueDouble(value);
            return doubles?.Select(range => new Tuple<Tuple<string, int>, Tuple<string, int>>(
                new Tuple<string, int>(range.Item1.Item1, (int) range.Item1.Item2),
                new Tuple<string, int>(range.Item2.Item1, (int) range.Item2.Item2)));
        }

        private IEnumerable<Tuple<Tuple<string, uint>, Tuple<string, uint>>> ReceiveRangeValueUInteger(string value)
        {
            var doubles = ReceiveRangeValueDouble(value);
            return doubles?.Select(range => new Tuple<Tuple<string, uint>, Tuple<string, uint>>(
                new Tuple<string, uint>(range.Item1.Item1, (uint) range.Item1.Item2),
                new Tuple<string, uint>(range.Item2.Item1, (uint) range.Item2.Item2)));
        }

        /// <summary>
        /// Parses a ';'-separated list of ranges into (start comparator, start value) and (end
        /// comparator, end value) pairs. Parts that do not parse are dropped. Null is returned
        /// instead of an empty list when the input is blank or no part parses. Example: "[0 10];(1
        /// 2)" gives one range, while "(1 2)" alone gives null.
        /// </summary>
        private IEnumerable<Tuple<Tuple<string, double>, Tuple<string, double>>> ReceiveRangeValueDouble(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            var parts = value.Split(RangeSplitChar, StringSplitOptions.RemoveEmptyEntries);
            // Still reachable when the text holds only separators, such as ";;".
            if (parts.Length == 0) return null;
            var result = new List<Tuple<Tuple<string, double>, Tuple<string, double>>>();
            foreach (var part in parts)
            {
                var range = ReceiveRangeDouble(part);
                if (range != null) result.Add(range);
            }
            return result.Count > 0 ? result : null;
        }

        /// <summary>
        /// Expects a bracket, the start value, one space, the end value and a closing bracket. For
        /// "[0 10]" the space is at index 2, so Substring(1, 2) yields "0 " and Substring(3, 6 - 2
        /// - 2) yields "10". That gives ("&gt;=",0) and ("&lt;=",10).
        /// </summary>
        private Tuple<Tuple<string, double>, Tuple<string, double>> ReceiveRangeDouble(string range)
        {
            var startComparator = ReceiveComparator(range.ToCharArray()[0]);
            // The length argument equals the index of the space, so the slice always ends with
            // that space, which NumberStyles.Any tolerates. A part with no space after its first
            // character makes IndexOf return -1, and Substring then throws.
            var startValue = ReceiveDoubleValue(range.Substring(1, range.IndexOf(' ', 1)));
            var endValue = ReceiveDoubleValue(range.Substring(range.IndexOf(' ', 1) + 1, range.Length - range.IndexOf(' ', 1) - 2));
            var endComparator = ReceiveComparator(range.ToCharArray()[range.Length - 1], true);
            
            // An unrecognized bracket or an unparseable number rejects the whole range rather than
            // producing a half-open one. For example, the second part of "[0 10]; [5 6]" fails
            // because its first character is a space, not a bracket.
            if (startComparator != null && startValue != null && endValue != null && endComparator != null)
                return new Tuple<Tuple<string, double>, Tuple<string, double>>(
                    new Tuple<string, double>(startComparator, startValue.Value),
                    new Tuple<string, double>(endComparator, endValue.Value));

            return null;
        }


        private double? ReceiveDoubleValue(string value)
        {
            // NumberStyles.Any with the invariant culture allows surrounding whitespace, a sign,
            // exponents and ',' as a group separator, so "1,000" parses as 1000.
            if (!string.IsNullOrWhiteSpace(value) && double.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result)) return result;

            return null;
        }

        /// <summary>
        /// Start and end brackets map differently. '[' is inclusive at the start ("&gt;=") and
        /// exclusive at the end ("&lt;"); ']' is exclusive at the start ("&gt;") and inclusive at
        /// the end ("&lt;="). So "]0 1[" means greater than 0 and less than 1, and any other
        /// character yields null.
        /// </summary>
        private string ReceiveComparator(char character, bool endValue = false)
        {
            if (character == ']')
            {
                return endValue ? "<=" : ">";
            }
            if (character == '[')
            {
                return endValue ? "<" : ">=";
            }
            return null;
        }
        
        /// <summary>
        /// Separator for range lists and for the Values lists of the enum, channel, channel
        /// reference, datapoint view and default models.
        /// </summary>
        private static readonly char[] RangeSplitChar = {';'};
        /// <summary>
        /// Child element names that are kept out of GdsMetaInformation. They have the same text as
        /// the XmlTag JsonObject and ChangeAttributes constants.
        /// </summary>
        private static readonly string[] NonGdsElements = { "jsonObject", "changeAttributes" };
        
        /// <summary>
        /// Each converter is looked up once per enum type and shared by all instances and parses.
        /// </summary>
        private static readonly TypeConverter ObvobexHintConverter = TypeDescriptor.GetConverter(typeof(ObvobexHintEnum));
        private static readonly TypeConverter ParameterChannelSelectionTypeConverter = TypeDescriptor.GetConverter(typeof(ParameterChannelSelectionType));
        private static readonly TypeConverter ParameterAdoptionTypeConverter = TypeDescriptor.GetConverter(typeof(ParameterAdoptionType));
        private static readonly TypeConverter EncodingTypeConverter = TypeDescriptor.GetConverter(typeof(EncodingTypeEnum));
        private static readonly TypeConverter ParameterReferenceTypeConverter = TypeDescriptor.GetConverter(typeof(ParameterReferenceType));
        /// <summary>
        /// Compares the local name ordinally, so namespaced jsonObject children still match but
        /// other casings do not.
        /// </summary>
        private static readonly Predicate<XElement> JsonObjectElement = element => element.Name.LocalName.Equals(XmlTag.JsonObject);

        /// <summary>
        /// Attribute names read from each parameter element, protected so derived parsers can reuse
        /// them. Some differ from the property they fill: UsedInConfiguration reads "configuration"
        /// and Digits reads "decimalDigits".
        /// </summary>
        protected struct XmlAttribute
        {
            public const string Id = "id";
            public const string Key = "key";
            public const string Label = "label";
            public const string Index = "index";
            public const string Type = "type";
            public const string DefaultValue = "defaultValue";
            public const string Values = "values";
            public const string DependencyParameter = "dependencyParameter";
            public const string DependencyCondition = "dependencyCondition";
            public const string Min = "min";
            public const string Max = "max";
            public const string Resolution = "resolution";
            public const string Ranges = "ranges";
            public const string Unit = "unit";
            public const string Digits = "decimalDigits";
            public const string ShowDerived = "showDerived";
            public const string RestrictSelection = "restrictSelection";
            public const string Count = "count";
            public const string ObvobexHint = "obvobexHint";
            public const string Validity = "validity";
            public const string CopyToChannel = "copyToChannel";
            public const string Persist = "persist";
            public const string Encoding = "encoding";
            public const string ByteLength = "byteLength";
            public const string Adoptable = "adoptable";
            public const string UsedInConfiguration = "configuration";
            public const string GroupId = "groupId";
            public const string Separator = "separator";
            public const string Expanded = "expanded";
            public const string HelpText = "helpText";
            public const string Reference = "reference";
            public const string ReferenceSet = "referenceSet";
            public const string ReferenceKey = "referenceKey";
            public const string ReferenceType = "referenceType";

            public const string StringValue = "value";
        }

        /// <summary>
        /// Parameter is matched only as an unqualified name in CanParse and Parse. Parameters is
        /// compared by local name only.
        /// </summary>
        protected struct XmlTag
        {
            public const string Parameters = "parameters";
            public const string Parameter = "parameter";
            public const string JsonObject = "jsonObject";
            public const string ChangeAttributes = "changeAttributes";
            public const string SetAttribute = "set";
        }

        /// <summary>
        /// Values of the type attribute, compared case-sensitively in ParseParameter.
        /// </summary>
        protected struct XmlValue
        {  
            public const string Bool = "bool";
            public const string String = "string";
            public const string Enum = "enum";
            public const string Int = "integer";
            public const string UInt = "unsigned";
            public const string Float = "float";
            public const string Channel = "channel";
            public const string ChannelRef = "channelRef";
            public const string DatapointView = "datapointView";
            public const string JsonArray = "jsonArray";
            public const string Header = "header";
            public const string Group = "group";
            public const string Handler = "handler";
        }
    }
}
