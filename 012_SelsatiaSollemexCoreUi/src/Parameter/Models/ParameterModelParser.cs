/*
 * Converts parameter definitions between XML elements and typed parameter models, in both
 * directions. Parse reads the type attribute to pick one model class and fills its type-specific
 * fields, with fallbacks for missing or unparsable attributes. It then sets the fields shared by
 * every ParameterModelBase, and it logs and returns null instead of throwing. Serialize writes a
 * Parameter or UnusedParameter element holding the key, the value and the attributes from
 * CreateOptionalAttributes, which leaves out many values that Parse would assume anyway. Update
 * reparses an element and copies a few fields into an existing model. Dependencies, datapoint view
 * filters and change attributes are handed to the three injected collaborators.
 */
namespace Selsatia.Sollemex.Core.Ui.Parameter.Models

{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Globalization;
  using System.Linq;
  using System.Text;
  using System.Xml;
  using System.Xml.Linq;
  using Contracts.Package;
  using Contracts.Parameter;
  using Universal.Infrastructure;
  using Universal.Logging;
  using Universal.Types;

  /// <summary>
  /// Parser for parameter models
  /// </summary>
  public class ParameterModelParser : IParameterModelParser
  {
    /// <summary>
    /// Namespace given to the elements Serialize creates and to unqualified meta elements. The
    /// attribute names below carry no namespace, so attributes are read and written unqualified.
    /// </summary>
    private static readonly XNamespace SelsatiaNamespace = XmlNamespace.Configuration;

    /// <summary>
    /// Used when a parse fails and when Serialize meets a model type it does not recognise.
    /// </summary>
    private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(ParameterModelParser));
    /// <summary>
    /// Converters for the enum-valued attributes. Parse uses them to read the text, and Serialize
    /// uses them to write it. Serialize also converts each enum's default, so the skip checks
    /// compare text with text.
    /// </summary>
    private static readonly TypeConverter ObvobexHintConverter = TypeDescriptor.GetConverter(typeof(ObvobexHintEnum));
    private static readonly TypeConverter ParameterChannelSectionTypeConverter = TypeDescriptor.GetConverter(typeof(ParameterChannelSelectionType));
    private static readonly TypeConverter ParameterAdoptionTypeConverter = TypeDescriptor.GetConverter(typeof(ParameterAdoptionType));
    private static readonly TypeConverter ParameterReferenceTypeConverter = TypeDescriptor.GetConverter(typeof(ParameterReferenceType));
    private static readonly TypeConverter EncodingTypeConverter = TypeDescriptor.GetConverter(typeof(EncodingTypeEnum));

    /// <summary>
    /// Child element name, qualified with the configuration namespace, under which Parse looks for
    /// change attributes.
    /// </summary>
    private struct XmlNode
    {
      internal static readonly XName ChangeAttributes = XmlNamespace.Configuration + "changeAttributes";
    }

    /// <summary>
    /// Attribute names as they appear in the XML. XML names are case-sensitive, so Key and Value
    /// must be capitalised while the others start in lower case.
    /// </summary>
    private struct XmlAttribute
    {
      internal static readonly XName Key = "Key";
      internal static readonly XName Value = "Value";

      internal static readonly XName Id = "Id";
      internal static readonly XName Type = "type";
      internal static readonly XName Values = "values";
      internal static readonly XName Label = "label";
      internal static readonly XName Index = "index";
      internal static readonly XName DefaultValue = "defaultValue";
      internal static readonly XName DependencyParameter = "dependencyParameter";
      internal static readonly XName DependencyConditions = "dependencyCondition";

      internal static readonly XName Resolution = "resolution";
      internal static readonly XName Unit = "unit";
      internal static readonly XName DecimalDigits = "decimalDigits";
      internal static readonly XName Min = "min";
      internal static readonly XName Max = "max";

      internal static readonly XName ShowDerived = "showDerived";
      internal static readonly XName RestrictSelection = "restrictSelection";

      internal static readonly XName ObvobexHint = "obvobexHint";

      internal static readonly XName Validity = "validity";
      internal static readonly XName Encoding = "encoding";
      internal static readonly XName ByteLength = "byteLength";

      internal static readonly XName CopyToChannel = "copyToChannel";
      internal static readonly XName Persist = "persist";
      internal static readonly XName Adoptable = "adoptable";

      internal static readonly XName GroupId = "groupId";

      internal static readonly XName Expanded = "expanded";
      internal static readonly XName Separator = "separator";

      internal static readonly XName Reference = "reference";
      internal static readonly XName ReferenceSet = "referenceSet";
      internal static readonly XName ReferenceKey = "referenceKey";
      internal static readonly XName ReferenceType= "referenceType";
    }

    /// <summary>
    /// Values stored in a model when an attribute is absent or does not parse. A float, integer or
    /// unsigned parameter without min or max gets the whole range of its type. The null Unit
    /// constants also serve as skip conditions in Serialize.
    /// </summary>
    private struct DefaultAttributeValues
    {
      public const bool BoolValue = default(bool);

      public const double FloatMin = double.MinValue;
      public const double FloatMax = double.MaxValue;
      public const double FloatResolution = 0.1d;
      public const string FloatUnit = null;
      public const int FloatDecimalDigits = 0;

      public const int IntegerMin = int.MinValue;
      public const int IntegerMax = int.MaxValue;
      public const int IntegerResolution = 1;
      public const string IntegerUnit = null;

      public const uint UIntMin = uint.MinValue;
      public const uint UIntMax = uint.MaxValue;
      public const uint UIntResolution = 1;
      public const string UIntUnit = null;

      public const bool ChannelShowDerived = false;
      public const ParameterChannelSelectionType ChannelRestrictSelection = default(ParameterChannelSelectionType);
    }

    /// <summary>
    /// Values that Parse assumes when an attribute is absent. CreateOptionalAttributes compares
    /// against them to decide whether an attribute can be left out. Type is "string", which is also
    /// the case handled by the default branch of Parse's switch.
    /// </summary>
    private struct UnstoredAttributeValues
    {
      public const string Type = "string";
      public const string Label = null;
      public const int Index = default(int);
      public const string DependencyParameter = null;
      public const string DependencyConditions = null;
      public const string DefaultValue = null;
      public const ObvobexHintEnum ObvobexHint = default(ObvobexHintEnum);
      public const bool CopyToChannel = false;
      public const bool Persist = false;
      public const ParameterAdoptionType Adoptable = default(ParameterAdoptionType);
      public const string ValidityExpression = null;
      public const EncodingTypeEnum Encoding = default(EncodingTypeEnum);
      public const int ByteLength = 0;
      public const bool Separator = false;
      public const bool Expanded = false;
      public const bool Reference = false;
      public const string ReferenceSet = null;
      public const string ReferenceKey = null;
      public const ParameterReferenceType ReferenceType = default(ParameterReferenceType);
    }

    /// <summary>
    /// The dependencies factory turns the two dependency attributes into dependency objects. The
    /// filter factory converts datapoint view values in both directions, and the change attributes
    /// parser handles changeAttributes children in both directions.
    /// </summary>
    private readonly IParameterDependenciesFactory parameterDependenciesFactory;
    private readonly IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory;
    private readonly IParameterChangeAttributesParser parameterChangeAttributesParser;

    /// <summary>
    /// Creates an instance of the parser for parameter models
    /// </summary>
    public ParameterModelParser(IParameterDependenciesFactory parameterDependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory, IParameterChangeAttributesParser parameterChangeAttributesParser)
    {
      this.parameterDependenciesFactory = parameterDependenciesFactory;
      this.parameterDatapointviewFilterFactory = parameterDatapointviewFilterFactory;
      this.parameterChangeAttributesParser = parameterChangeAttributesParser;
    }

    /// <summary>
    /// Parses an Xml to a parameterModel
    /// </summary>
    /// <param name="parameterXml">xml definition of a parameter</param>
    /// <returns>Parameter definition</returns>
    public IParameterModel Parse(XElement parameterXml)
    {
      // Any exception thrown while the model is being built is caught below and turned into a
      // logged null. This includes exceptions from a converter, a factory or the change attributes
      // parser, so callers must check for null rather than catch.
      try
      {
        // An absent attribute gives null here, and each branch then applies its own fallback.
        var key = parameterXml.Attribute(XmlAttribute.Key)?.Value;
        var value = parameterXml.Attribute(XmlAttribute.Value)?.Value;
        var defaultValue = parameterXml.Attribute(XmlAttribute.DefaultValue)?.Value;

        // A missing type attribute means "string". An unknown type name also reaches the default
        // branch, so both produce a ParameterStringModel.
        var type = parameterXml.Attribute(XmlAttribute.Type)?.Value ?? UnstoredAttributeValues.Type;

        // A missing or white-space key is not an exception: it skips this block and reaches the
        // log and null return below.
        if (!string.IsNullOrWhiteSpace(key))
        {
          IParameterModel model;
          switch (type)
          {
            case "header":
              // Separator and Expanded are used only when they parse as bool. bool.TryParse
              // accepts true or false in any case, with white space around it; anything else gives
              // false.
              var isSeparatorSet = bool.TryParse(parameterXml.Attribute(XmlAttribute.Separator)?.Value, out var separatorIsSet);
              model = new ParameterHeaderModel {Separator = isSeparatorSet ? separatorIsSet : UnstoredAttributeValues.Separator};
              break;
            case "group":
              var isExpandedSet = bool.TryParse(parameterXml.Attribute(XmlAttribute.Expanded)?.Value, out var expandedIsSet);
              model = new ParameterGroupModel {Expanded = isExpandedSet ? expandedIsSet : UnstoredAttributeValues.Expanded};
              break;

            case "bool":
              // Value comes from value, then from defaultValue, then falls back to false.
              // DefaultValue keeps the raw text only when it parses as bool, so a defaultValue of
              // "yes" is stored as null while Value falls back to false.
              var hasDefaultBool = bool.TryParse(defaultValue, out var defaultBoolValue);
              var isValueOfTypeBool = bool.TryParse(value, out var valueBoolValue); // In case there was no value

              model = new ParameterBoolModel
              {
                Value = isValueOfTypeBool
                            ? valueBoolValue
                            : (hasDefaultBool ? defaultBoolValue : DefaultAttributeValues.BoolValue),
                DefaultValue = hasDefaultBool ? defaultValue : null
              };
              break;
            case "float":
              // Numbers are parsed with the invariant culture, so the decimal separator is a point
              // and "1,5" fails and counts as absent. NumberStyles.Float allows a sign, an
              // exponent and surrounding white space.
              var hasDefaultFloat = double.TryParse(defaultValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var defaultFloatValue);
              var isMinSet = double.TryParse(parameterXml.Attribute(XmlAttribute.Min)?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var minNumber);
              var isMaxSet = double.TryParse(parameterXml.Attribute(XmlAttribute.Max)?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var maxNumber);
              // When neither Value nor defaultValue parses, the value is (|max| - |min|) / 2,
              // raised to min or lowered to max where it falls outside them. These are the parsed
              // numbers, not the stored Min and Max. With min=10 and max=30 this gives 10, with
              // min=20 and max=30 it gives 20. If min or max is absent, TryParse leaves it at 0,
              // so with min=10 and no max the result is 10.
              var isValueOfTypeFloat = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var valueFloatValue); // In case there was no value

              // An unparsed Min or Max stores the full double range. Resolution falls back to 0.1
              // and DecimalDigits to 0. DefaultValue keeps the raw text only when it parses, so a
              // defaultValue of "abc" is stored as null.
              model = new ParameterFloatModel
              {
                Min = isMinSet ? minNumber : DefaultAttributeValues.FloatMin,
                Max = isMaxSet ? maxNumber : DefaultAttributeValues.FloatMax,
                Value = isValueOfTypeFloat
                          ? valueFloatValue
                          : hasDefaultFloat
                            ? defaultFloatValue
                            : Math.Max(Math.Min((Math.Abs(maxNumber) - Math.Abs(minNumber)) / 2, maxNumber), minNumber),
                DefaultValue = hasDefaultFloat ? defaultValue : null,
                Resolution = double.TryParse(parameterXml.Attribute(XmlAttribute.Resolution)?.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var resolutionNumber) ? resolutionNumber : DefaultAttributeValues.FloatResolution,
                Unit = parameterXml.Attribute(XmlAttribute.Unit)?.Value,
                DecimalDigits = int.TryParse(parameterXml.Attribute(XmlAttribute.DecimalDigits)?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var decimalDigits) ? decimalDigits : DefaultAttributeValues.FloatDecimalDigits
              };
              break;
            case "integer":
              // This follows the same fallback order as the float branch: Value, then
              // defaultValue, then half of |max| - |min| kept within min..max, using the parsed
              // numbers, with an absent bound counted as 0. Integer division truncates: min=0 and
              // max=5 give 2.
              var hasDefaultInteger = int.TryParse(defaultValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var defaultIntegerValue);
              // An unparsed bound is stored as int.MinValue or int.MaxValue, and Resolution falls
              // back to 1. DefaultValue keeps the raw text only when it parses as an int.
              var isIntegerMinSet = int.TryParse(parameterXml.Attribute(XmlAttribute.Min)?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var minInteger);
              var isIntegerMaxSet = int.TryParse(parameterXml.Attribute(XmlAttribute.Max)?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var maxInteger);
              var isValueOfTypeInt = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var intValue); // In case there was no value
              // The long casts stop Math.Abs from throwing OverflowException on int.MinValue and
              // keep the subtraction in range. With min=-2147483648 and max=0, |max| - |min| is
              // -2147483648. Halved, that is -1073741824, which lies within the bounds and fits
              // back into an int.
              model = new ParameterIntModel
              {
                Min = isIntegerMinSet ? minInteger : DefaultAttributeValues.IntegerMin,
                Max = isIntegerMaxSet ? maxInteger : DefaultAttributeValues.IntegerMax,
                Value = isValueOfTypeInt
                            ? intValue
                            : hasDefaultInteger
                            ? defaultIntegerValue
                            : (int) Math.Max(Math.Min((Math.Abs((long) maxInteger) - Math.Abs((long) minInteger)) / 2, maxInteger), minInteger),
                DefaultValue = hasDefaultInteger ? defaultValue : null,
                Resolution = int.TryParse(parameterXml.Attribute(XmlAttribute.Resolution)?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var resolutionInteger) ? resolutionInteger : DefaultAttributeValues.IntegerResolution,
                Unit = parameterXml.Attribute(XmlAttribute.Unit)?.Value
              };
              break;
            case "unsigned":
              // Value falls back to defaultValue and then to (|max| - |min|) / 2, kept within
              // min..max like the float branch. The (long) cast keeps the subtraction from
              // wrapping: min=10 and max=30 give 10, min=20 and max=30 give 20. The result is cast
              // back to uint.
              var hasDefaultUInt = uint.TryParse(defaultValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var defaultUIntValue);
              // Value must stay after Min and Max in this initializer, because its fallback reads
              // the min and max out variables they declare. When unparsed, those variables are 0,
              // while the stored Min and Max are 0 and uint.MaxValue. A negative number such as
              // "-5" fails uint.TryParse and counts as absent.
              model = new ParameterUIntModel
              {
                DefaultValue = hasDefaultUInt ? defaultValue : null,
                Min = (uint) (uint.TryParse(parameterXml.Attribute(XmlAttribute.Min)?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var min) ? min : DefaultAttributeValues.UIntMin),
                Max = (uint) (uint.TryParse(parameterXml.Attribute(XmlAttribute.Max)?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var max) ? max : DefaultAttributeValues.UIntMax),
                Resolution = (uint) (uint.TryParse(parameterXml.Attribute(XmlAttribute.Resolution)?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var resolution) ? resolution : DefaultAttributeValues.UIntResolution),
                Unit = parameterXml.Attribute(XmlAttribute.Unit)?.Value,
                Value = uint.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var @uint) ? @uint : hasDefaultUInt ? defaultUIntValue : (uint) Math.Max(Math.Min((Math.Abs(max) - (long) Math.Abs(min)) / 2, max), min)
              };
              break;
            case "enum":
              // Values is the values attribute split on ';', or null when that attribute is
              // absent. Split keeps empty entries, so "a;b;;" gives four entries and the last two
              // are empty. Value and DefaultValue are the raw strings and are not checked against
              // Values.
              model = new ParameterEnumModel
              {
                DefaultValue = defaultValue,
                Values = parameterXml.Attribute(XmlAttribute.Values)?.Value.Split(';'),
                Value = value
              };
              break;
            case "char":
              // Only the first character of value is kept; an empty or absent value gives
              // default(char). DefaultValue stays the whole raw string.
              model = new ParameterCharModel
              {
                DefaultValue = defaultValue,
                Value = value != null ? value.FirstOrDefault() : default(char)
              };
              break;
            case "channel":
              // A null result from the converter falls back to the default selection type. If the
              // converter throws, the catch below makes Parse return null. ShowDerived falls back
              // to false unless it parses as bool.
              var restrictSelection = (ParameterChannelSelectionType?) ParameterChannelSectionTypeConverter.ConvertFrom(parameterXml.Attribute(XmlAttribute.RestrictSelection)?.Value) ?? DefaultAttributeValues.ChannelRestrictSelection;
              model = new ParameterChannelModel
              {
                Value = value,
                DefaultValue = defaultValue,
                Values = parameterXml.Attribute(XmlAttribute.Values)?.Value.Split(';'),
                ShowDerived = bool.TryParse(parameterXml.Attribute(XmlAttribute.ShowDerived)?.Value, out var showDerived) ? showDerived : DefaultAttributeValues.ChannelShowDerived,
                RestrictSelection = restrictSelection
              };
              break;
            case "channelRef":
              model = new ParameterChannelRefModel
              {
                Value = value,
                DefaultValue = defaultValue,
                Values = parameterXml.Attribute(XmlAttribute.Values)?.Value.Split(';')
              };
              break;
            case "datapointview":
              // The split values, or null when the attribute is absent, go to the filter factory,
              // which builds the filter objects held in Values.
              model = new ParameterDatapointviewModel
              {
                Value = value,
                DefaultValue = defaultValue,
                Values = this.parameterDatapointviewFilterFactory.Parse(parameterXml.Attribute(XmlAttribute.Values)?.Value.Split(';'))
              };
              break;
            default:
              // Also reached for type="string" and for any unrecognised type. ByteLength falls
              // back to 0 when absent or not an integer. Encoding falls back to the default enum
              // value when the converter yields null.
              model = new ParameterStringModel
              {
                Value = value,
                DefaultValue = defaultValue,
                ValidityExpression = parameterXml.Attribute(XmlAttribute.Validity)?.Value,
                Encoding = (EncodingTypeEnum?) EncodingTypeConverter.ConvertFrom(parameterXml.Attribute(XmlAttribute.Encoding)?.Value) ?? UnstoredAttributeValues.Encoding,
                ByteLength = ReceiveIntegerValue(parameterXml.Attribute(XmlAttribute.ByteLength)?.Value, defaultValue: UnstoredAttributeValues.ByteLength)
              };
              break;
          }

          // The fields that every model shares are filled after the switch, so each branch above
          // sets only its own fields.
          if (model is ParameterModelBase modelBase)
          {
            modelBase.Key = key;
            // Id falls back to the key when absent or white space, which is why Serialize leaves
            // out an Id that equals the key.
            modelBase.Id = parameterXml.Attribute(XmlAttribute.Id)?.Value is { } id && !string.IsNullOrWhiteSpace(id) ? id : key;
            modelBase.Label = parameterXml.Attribute(XmlAttribute.Label)?.Value;
            modelBase.Index = ReceiveIntegerValue(parameterXml.Attribute(XmlAttribute.Index)?.Value, defaultValue: UnstoredAttributeValues.Index);
            // Both raw dependency strings go to the factory together, and either may be null.
            modelBase.Dependencies = ReceiveDependencies(parameterXml.Attribute(XmlAttribute.DependencyParameter)?.Value, parameterXml.Attribute(XmlAttribute.DependencyConditions)?.Value);
            modelBase.ObvobexHint = (ObvobexHintEnum?) ObvobexHintConverter.ConvertFrom(parameterXml.Attribute(XmlAttribute.ObvobexHint)?.Value) ?? UnstoredAttributeValues.ObvobexHint;
            // Index, CopyToChannel, Persist and Reference fall back to 0 or false when absent or
            // unparsable.
            modelBase.CopyToChannel = ReceiveBoolValue(parameterXml.Attribute(XmlAttribute.CopyToChannel)?.Value, defaultValue: UnstoredAttributeValues.CopyToChannel);
            modelBase.Persist = ReceiveBoolValue(parameterXml.Attribute(XmlAttribute.Persist)?.Value, defaultValue: UnstoredAttributeValues.Persist);
            modelBase.Adoptable = (ParameterAdoptionType?) ParameterAdoptionTypeConverter.ConvertFrom(parameterXml.Attribute(XmlAttribute.Adoptable)?.Value) ?? UnstoredAttributeValues.Adoptable;
            // GroupId is never null: an absent or white-space value becomes an empty string.
            modelBase.GroupId = parameterXml.Attribute(XmlAttribute.GroupId)?.Value is { } groupId && !string.IsNullOrWhiteSpace(groupId) ? groupId : string.Empty;
            // Every changeAttributes child in the configuration namespace is passed as one array,
            // which is empty when there are none. Children with that local name but no namespace
            // are not matched.
            modelBase.ChangeAttributes = this.parameterChangeAttributesParser.Parse(parameterXml.Elements(XmlNode.ChangeAttributes).ToArray());
            modelBase.Reference = ReceiveBoolValue(parameterXml.Attribute(XmlAttribute.Reference)?.Value, defaultValue: UnstoredAttributeValues.Reference);
            modelBase.ReferenceSet = parameterXml.Attribute(XmlAttribute.ReferenceSet)?.Value;
            modelBase.ReferenceKey = parameterXml.Attribute(XmlAttribute.ReferenceKey)?.Value;
            modelBase.ReferenceType = (ParameterReferenceType?)ParameterReferenceTypeConverter.ConvertFrom(parameterXml.Attribute(XmlAttribute.ReferenceType)?.Value) ?? UnstoredAttributeValues.ReferenceType;
          }

          return model;
        }

        // Reached only when the key is missing or white space.
        Log.Error($"unable to parse parameter xml: {parameterXml}");
        return null;
      }
      catch (Exception)
      {
        // The exception itself is discarded; only the element's XML text is logged.
        Log.Error($"unable to parse parameter xml: {parameterXml}");
        return null;
      }
    }

    /// <summary>
    /// Serialize a parameterModel to a xml definition
    /// </summary>
    /// <param name="parameterModel">Model for serialization</param>
    /// <param name="unused">Unused parameter</param>
    /// <returns>Xml definition of the parameter</returns>
    public XElement Serialize(IParameterModel parameterModel, bool unused = false)
    {
      // unused only chooses the element name; the content is the same either way.
      var nodeName = unused ? "UnusedParameter" : "Parameter";

      // Unlike Parse, which returns null for a missing key, this throws.
      if (string.IsNullOrWhiteSpace(parameterModel.Key))
      {
        throw new ArgumentException("Key must not be null or whitspaces.");
      }
      // The type pattern fails for null, so when the change attributes parser returns null the
      // element is built without change attributes. A null ChangeAttributes is passed on as null.
      if (this.parameterChangeAttributesParser.Serialize(parameterModel.ChangeAttributes?.ToArray()) is XElement[] serializedChangeAttributes)
      {
        // Value is always written, as an empty string when ValueString is null. The optional
        // attributes and the metadata elements follow it.
        return new XElement(SelsatiaNamespace + nodeName,
          new XAttribute(XmlAttribute.Key, parameterModel.Key),
          new XAttribute(XmlAttribute.Value, parameterModel.ValueString ?? string.Empty),
          CreateOptionalAttributes(parameterModel),
          UpdateNamespaceOfNodes(parameterModel.GdsMetaInformation),
          serializedChangeAttributes
        );
      }
      else
      {
        return new XElement(SelsatiaNamespace + nodeName,
          new XAttribute(XmlAttribute.Key, parameterModel.Key),
          new XAttribute(XmlAttribute.Value, parameterModel.ValueString ?? string.Empty),
          CreateOptionalAttributes(parameterModel),
          UpdateNamespaceOfNodes(parameterModel.GdsMetaInformation)
        );
      }
    }

    /// <summary>
    /// Lazily walks a snapshot of the given elements and renames each one that has no namespace
    /// into the configuration namespace. This changes the element objects themselves, while
    /// elements that already have a namespace keep it. A null sequence yields nothing. Because the
    /// method is lazy, the renaming happens when the XElement constructor enumerates it.
    /// </summary>
    private static IEnumerable<XElement> UpdateNamespaceOfNodes(IEnumerable<XElement> updateNodes)
    {
      foreach (var node in updateNodes?.ToArray() ?? Array.Empty<XElement>())
      {
        if (string.IsNullOrWhiteSpace(node.Name.NamespaceName))
        {
          node.Name = SelsatiaNamespace + node.Name.LocalName;
        }

        yield return node;
      }
    }

    /// <summary>
    /// Updates a parameterModel with values from the xml
    /// </summary>
    /// <param name="parameterModel">the parameterModel to be updated</param>
    /// <param name="parameterXml">The xml definition of the parameter to be updated</param>
    public void Update(IParameterModel parameterModel, XElement parameterXml)
    {
      // Parsing builds a complete new model, but only some of its fields are copied. When parsing
      // fails, nothing changes, not even ObvobexHint.
      var newModel = this.Parse(parameterXml);
      if (newModel != null)
      {
        // Values are exchanged only between models of the same type. For float, integer and
        // unsigned models, Min, Max and Unit are copied along with Value. Resolution,
        // DefaultValue, Label and the other shared fields keep their old values.
        if (parameterModel is ParameterStringModel stringModel && newModel is ParameterStringModel newStringModel)
        {
          stringModel.Value = newStringModel.Value;
        }
        else if (parameterModel is ParameterBoolModel boolModel && newModel is ParameterBoolModel newBoolModel)
        {
          boolModel.Value = newBoolModel.Value;
        }
        else if (parameterModel is ParameterCharModel charModel && newModel is ParameterCharModel newCharModel)
        {
          charModel.Value = newCharModel.Value;
        }
        else if (parameterModel is ParameterFloatModel floatModel && newModel is ParameterFloatModel newFloatModel)
        {
          floatModel.Value = newFloatModel.Value;
          floatModel.Min = newFloatModel.Min;
          floatModel.Max = newFloatModel.Max;
          floatModel.Unit = newFloatModel.Unit;
        }
        else if (parameterModel is ParameterIntModel intModel && newModel is ParameterIntModel newIntModel)
        {
          intModel.Value = newIntModel.Value;
          intModel.Min = newIntModel.Min;
          intModel.Max = newIntModel.Max;
          intModel.Unit = newIntModel.Unit;
        }
        else if (parameterModel is ParameterUIntModel uintModel && newModel is ParameterUIntModel newUintModel)
        {
          uintModel.Value = newUintModel.Value;
          uintModel.Min = newUintModel.Min;
          uintModel.Max = newUintModel.Max;
          uintModel.Unit = newUintModel.Unit;
        }
        else if (parameterModel is ParameterChannelModel channelModel && newModel is ParameterChannelModel newChannelModel)
        {
          channelModel.Value = newChannelModel.Value;
        }
        else if (parameterModel is ParameterChannelRefModel channelRefModel && newModel is ParameterChannelRefModel newChannelRefModel)
        {
          channelRefModel.Value = newChannelRefModel.Value;
        }
        else if (parameterModel is ParameterDatapointviewModel datapointviewModel && newModel is ParameterDatapointviewModel newDatapointviewModel)
        {
          datapointviewModel.Value= newDatapointviewModel.Value;
        }

        // ObvobexHint is copied whenever parsing succeeds, even when the model types differ.
        parameterModel.ObvobexHint = newModel.ObvobexHint;
      }
    }

    /// <summary>
    /// Returns defaultValue for null, non-numeric or out-of-range text. Parsing uses the invariant
    /// culture, so " 12 " and "-3" parse but "1,000" does not.
    /// </summary>
    private static int ReceiveIntegerValue(string value, int defaultValue)
    {
      return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsedValue)
               ? parsedValue
               : defaultValue;
    }

    /// <summary>
    /// bool.TryParse accepts only true or false, in any case and with white space around it. Text
    /// such as "1" or "yes" gives defaultValue.
    /// </summary>
    private static bool ReceiveBoolValue(string value, bool defaultValue)
    {
      return bool.TryParse(value, out var parsedValue) ? parsedValue : defaultValue;
    }

    /// <summary>
    /// Both strings, each possibly null, are passed to the factory unchanged.
    /// </summary>
    private IEnumerable<IParameterDependency> ReceiveDependencies(string dependencyParameter, string dependencyConditions)
    {
      return this.parameterDependenciesFactory.Create(dependencyParameter, dependencyConditions);
    }

    /// <summary>
    /// Creates optional attributes that depends from a concrete parameter
    /// </summary>
    private IEnumerable<XAttribute> CreateOptionalAttributes(IParameterModel parameterModel)
    {
      // Attributes are added in a fixed order: the shared ones first, then those of the concrete
      // model type. A value is left out when its skip condition finds it equal to what Parse would
      // assume for a missing attribute.
      var attributes = new List<XAttribute>();

      // Id is left out when empty, white space or equal to the key, because Parse then sets Id to
      // the key anyway.
      this.CreateNecessaryAttribute(attributes, XmlAttribute.Id, parameterModel.Id, value => string.IsNullOrWhiteSpace(value) || parameterModel.Key.Equals(value));
      this.CreateNecessaryAttribute(attributes, XmlAttribute.Index, parameterModel.Index, value => value == UnstoredAttributeValues.Index);
      this.CreateNecessaryAttribute(attributes, XmlAttribute.Label, parameterModel.Label, value => value == UnstoredAttributeValues.Label);
      this.CreateNecessaryAttribute(attributes, XmlAttribute.Type, parameterModel.Type, value => value == UnstoredAttributeValues.Type);

      this.CreateNecessaryAttribute(attributes, XmlAttribute.DefaultValue, parameterModel.DefaultValue, value => value == UnstoredAttributeValues.DefaultValue);

      // Dependencies are written as two parallel ';'-joined lists, with parameters and conditions
      // in the same order. Dependencies (A, x) and (B, y) give dependencyParameter="A;B" and
      // dependencyCondition="x;y". With no dependencies, both lists are empty strings and are
      // skipped.
      this.CreateNecessaryAttribute(attributes, XmlAttribute.DependencyParameter, parameterModel.Dependencies != null && parameterModel.Dependencies.Any()
                                                                                    ? parameterModel.Dependencies.Select(dep => dep.Parameter).Aggregate((result, add) => result + ";" + add)
                                                                                    : string.Empty, value => value == string.Empty);
      this.CreateNecessaryAttribute(attributes, XmlAttribute.DependencyConditions, parameterModel.Dependencies != null && parameterModel.Dependencies.Any()
                                                                                     ? parameterModel.Dependencies.Select(dep => dep.Condition).Aggregate((result, add) => result + ";" + add)
                                                                                     : string.Empty, value => value == string.Empty);

      // Each enum value is compared as converter text with the converter text of its default, so a
      // value equal to the default is left out.
      this.CreateNecessaryAttribute(attributes, XmlAttribute.ObvobexHint, ObvobexHintConverter.ConvertToString(parameterModel.ObvobexHint), value => value == ObvobexHintConverter.ConvertToString(UnstoredAttributeValues.ObvobexHint));
      this.CreateNecessaryAttribute(attributes, XmlAttribute.Adoptable, ParameterAdoptionTypeConverter.ConvertToString(parameterModel.Adoptable), value => value == ParameterAdoptionTypeConverter.ConvertToString(UnstoredAttributeValues.Adoptable));
      this.CreateNecessaryAttribute(attributes, XmlAttribute.CopyToChannel, parameterModel.CopyToChannel, value => value == UnstoredAttributeValues.CopyToChannel);
      this.CreateNecessaryAttribute(attributes, XmlAttribute.Persist, parameterModel.Persist, value => value == UnstoredAttributeValues.Persist);
      this.CreateNecessaryAttribute(attributes, XmlAttribute.Reference, parameterModel.Reference, value => value == UnstoredAttributeValues.Reference);
      this.CreateNecessaryAttribute(attributes, XmlAttribute.ReferenceSet, parameterModel.ReferenceSet, value => value == UnstoredAttributeValues.ReferenceSet);
      this.CreateNecessaryAttribute(attributes, XmlAttribute.ReferenceKey, parameterModel.ReferenceKey, value => value == UnstoredAttributeValues.ReferenceKey);
      this.CreateNecessaryAttribute(attributes, XmlAttribute.ReferenceType, ParameterReferenceTypeConverter.ConvertToString(parameterModel.ReferenceType), value => value == ParameterReferenceTypeConverter.ConvertToString(UnstoredAttributeValues.ReferenceType));

      // Min, Max, Resolution and DecimalDigits have no skip condition, so they are always written,
      // even when they hold the full-range defaults. XmlConvert produces culture-independent text,
      // which matches the invariant-culture parsing in Parse.
      if (parameterModel is ParameterFloatModel floatModel)
      {
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Min, XmlConvert.ToString(floatModel.Min));
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Max, XmlConvert.ToString(floatModel.Max));
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Resolution, XmlConvert.ToString(floatModel.Resolution));
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Unit, floatModel.Unit, value => value == DefaultAttributeValues.FloatUnit);
        this.CreateNecessaryAttribute(attributes, XmlAttribute.DecimalDigits, floatModel.DecimalDigits);
      }
      else if (parameterModel is ParameterIntModel intModel)
      {
        // The numbers are passed to XAttribute as numbers, and XAttribute turns them into text
        // through XmlConvert, so the text does not depend on the culture. All three are always
        // written.
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Min, intModel.Min);
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Max, intModel.Max);
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Resolution, intModel.Resolution);
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Unit, intModel.Unit, value => value == DefaultAttributeValues.IntegerUnit);
      }
      else if (parameterModel is ParameterUIntModel uintModel)
      {
        // As for integers, Min, Max and Resolution are always written.
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Min, uintModel.Min);
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Max, uintModel.Max);
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Resolution, uintModel.Resolution);
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Unit, uintModel.Unit, value => value == DefaultAttributeValues.UIntUnit);
      }
      else if (parameterModel is ParameterEnumModel enumModel)
      {
        // A null Values is left out, so Parse gives null back.
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Values, CreateContentFromValues(";", enumModel.Values), value => value == null);
      }
      else if (parameterModel is ParameterChannelModel channelModel)
      {
        // Values is skipped only when the list is null. An empty list is written as an empty
        // attribute, which Parse splits back into one empty entry.
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Values, CreateContentFromValues(";", channelModel.Values), value => value == null);
        // ShowDerived and RestrictSelection are always written, and null converter text becomes an
        // empty attribute.
        this.CreateNecessaryAttribute(attributes, XmlAttribute.ShowDerived, channelModel.ShowDerived);
        this.CreateNecessaryAttribute(attributes, XmlAttribute.RestrictSelection, ParameterChannelSectionTypeConverter.ConvertToString(channelModel.RestrictSelection) ?? "");
      }
      else if (parameterModel is ParameterChannelRefModel channelRefModel)
      {
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Values, CreateContentFromValues(";", channelRefModel.Values), value => value == null);
      }
      else if (parameterModel is ParameterDatapointviewModel datapointviewModel)
      {
        // The filters are turned back into strings by the same factory that Parse uses. They are
        // joined with ';' and always written, even when the list is empty.
        var serializedValues = this.parameterDatapointviewFilterFactory.Serialize(datapointviewModel.Values.ToArray()).ToArray();
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Values, CreateContentFromValues(";", serializedValues));
      }
      else if (parameterModel is ParameterHeaderModel headerModel)
      {
        // Separator and Expanded are written with bool.ToString, which gives "True" or "False".
        // Parse reads either form, since bool.TryParse ignores case.
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Separator, headerModel.Separator.ToString(CultureInfo.InvariantCulture), value => value == XmlConvert.ToString(UnstoredAttributeValues.Separator));
      }
      else if (parameterModel is ParameterGroupModel groupModel)
      {
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Expanded, groupModel.Expanded.ToString(CultureInfo.InvariantCulture), value => value == XmlConvert.ToString(UnstoredAttributeValues.Expanded));
      }
      else if (parameterModel is ParameterStringModel stringModel)
      {
        // Validity is left out when null, Encoding when its text equals that of the default, and
        // ByteLength when it is 0.
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Validity, stringModel.ValidityExpression, value => value == UnstoredAttributeValues.ValidityExpression);
        this.CreateNecessaryAttribute(attributes, XmlAttribute.Encoding, EncodingTypeConverter.ConvertToString(stringModel.Encoding), value => value == EncodingTypeConverter.ConvertToString(UnstoredAttributeValues.Encoding));
        this.CreateNecessaryAttribute(attributes, XmlAttribute.ByteLength, XmlConvert.ToString(stringModel.ByteLength), value => value == XmlConvert.ToString(UnstoredAttributeValues.ByteLength));
      }
      else if ((parameterModel is ParameterBoolModel) || (parameterModel is ParameterCharModel))
      {
        // All neede attribute are already set
      }
      else
      {
        // An unknown model type is still serialized, but only with the shared attributes.
        Log.Error($"The parameter {parameterModel} is not recognized.");
      }

      return attributes;
    }

    /// <summary>
    /// The values are joined with the separator, and then one trailing character is removed, so
    /// this assumes a one-character separator. For example, ["a","b"] becomes "a;b". An empty array
    /// gives "", and a null array gives null.
    /// </summary>
    private string CreateContentFromValues(string separator = ";", params string[] values)
    {
      if (values == null)
      {
        return null;
      }

      var valuesSerializedBuilder = new StringBuilder();
      // A value that contains ';' comes back from Parse's Split as several entries, and a single
      // empty value [""] is written as "".
      foreach (var value in values)
      {
        valuesSerializedBuilder.Append(value).Append(separator);
      }

      return (valuesSerializedBuilder.Length > 0) ? valuesSerializedBuilder.Remove(valuesSerializedBuilder.Length - 1, 1).ToString() : string.Empty;
    }

    /// <summary>
    /// Adds the attribute unless skipCondition returns true; with no skipCondition it always adds.
    /// The XAttribute constructor throws ArgumentNullException for a null value, so a value that
    /// can be null needs a skip condition or a non-null fallback, as RestrictSelection has.
    /// </summary>
    private void CreateNecessaryAttribute<TValue>(IList<XAttribute> attributes, XName attribute, TValue value, Predicate<TValue> skipCondition = null)
    {
      if (skipCondition?.Invoke(value) != true)
      {
        attributes.Add(new XAttribute(attribute, value));
      }
    }
  }
}
