/*
 * Converts parameter definitions between XML elements and typed parameter models, in both
 * directions. ParseSingleParameter reads an element's name, text and attributes, picks a model
 * class from the type attribute and builds it with one Create method per type; it returns null and
 * logs when the element cannot be used. UpdateParameters parses each child of a list element and
 * either appends the result to an existing list or copies its value into the model with the same
 * Id. Serialize goes the other way, turning each model into an element whose attributes come from
 * CreateAttributes and adding an Unused prefix to the name when the model is flagged as unused.
 * Both directions share the enum converters, the attribute names and the injected factories, so
 * the text written out is the text read back.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
  /// <summary>
  /// Keeps no mutable state after construction. Each call's data lives in locals and in the models
  /// or elements it returns, so one instance can be used for any number of parse and serialize
  /// calls.
  /// </summary>
  public class GenericParameterModelParser : IGenericParameterModelParser
  {
    /// <summary>
    /// Element-name prefix that marks a parameter as unused. SerializeSingleParameter adds it and
    /// ParseSingleParameter strips it, so a key of Gain is written as UnusedGain and read back as
    /// Gain.
    /// </summary>
    private const string UnusedPrefix = "Unused";

    /// <summary>
    /// Parse failures are logged at Error and missing optional text at Info. Both messages include
    /// the whole offending element.
    /// </summary>
    private static readonly log4net.ILog Log = EnUsLogManager.GetLogger( typeof( GenericParameterModelParser ) );
    /// <summary>
    /// Each converter is looked up once per enum type. The same converters read enum attributes and
    /// write them back, so the written text is the form ConvertFrom accepts.
    /// </summary>
    private static readonly TypeConverter ObvobexHintConverter = TypeDescriptor.GetConverter( typeof( ObvobexHintEnum ) );
    private static readonly TypeConverter ParameterChannelSectionTypeConverter = TypeDescriptor.GetConverter( typeof( ParameterChannelSelectionType ) );
    private static readonly TypeConverter ParameterAdoptionTypeConverter = TypeDescriptor.GetConverter( typeof( ParameterAdoptionType ) );
    private static readonly TypeConverter ParameterReferenceTypeConverter = TypeDescriptor.GetConverter( typeof( ParameterReferenceType ) );
    private static readonly TypeConverter EncodingTypeConverter = TypeDescriptor.GetConverter( typeof( EncodingTypeEnum ) );

    /// <summary>
    /// Written as the ParameterSet attribute on every serialized element. Parsing never reads that
    /// attribute back.
    /// </summary>
    private readonly string parameterSet;
    /// <summary>
    /// Turns the dependencyParameter and dependencyCondition attribute pair into dependency objects
    /// for every model that is created.
    /// </summary>
    private readonly IParameterDependenciesFactory parameterDependenciesFactory;
    /// <summary>
    /// Parses the split values list of datapointview parameters into filters and turns them back
    /// into strings when serializing.
    /// </summary>
    private readonly IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory;
    /// <summary>
    /// Reads and writes the nested changeAttributes child elements of a parameter.
    /// </summary>
    private readonly IParameterChangeAttributesParser parameterChangeAttributesParser;

    /// <summary>
    /// Stores the collaborators as given, with no null checks. A null factory only shows up when a
    /// call reaches it; during parsing that exception is caught and the element yields null.
    /// </summary>
    public GenericParameterModelParser( string parameterSet, IParameterDependenciesFactory parameterDependenciesFactory, IParameterDatapointviewFilterFactory parameterDatapointviewFilterFactory, IParameterChangeAttributesParser parameterChangeAttributesParser )
    {
      this.parameterSet = parameterSet;
      this.parameterDependenciesFactory = parameterDependenciesFactory;
      this.parameterDatapointviewFilterFactory = parameterDatapointviewFilterFactory;
      this.parameterChangeAttributesParser = parameterChangeAttributesParser;
    }

    /// <summary>
    /// Returns a model, or null when id, key or index cannot be used or any step throws. Every
    /// attribute is read up front whatever the type; the type attribute then picks the builder. A
    /// missing attribute reads as null and falls back to a per-field default.
    /// </summary>
    public IGenericParameterModel ParseSingleParameter( XElement parameterXml )
    {
      try
      {
        string type = parameterXml.Attribute( ParameterXmlNames.Type )?.Value;
        // Strips a leading Unused from the element name: UnusedGain gives the key Gain, and Gain
        // stays Gain. The comparison is case-sensitive, so unusedGain keeps its full name as the
        // key.
        string key = parameterXml.Name.LocalName.StartsWith( UnusedPrefix, StringComparison.InvariantCulture ) ? parameterXml.Name.LocalName.Substring( UnusedPrefix.Length ) : parameterXml.Name.LocalName;
        // This is the concatenated text of the element and its descendants. It is empty rather
        // than null when there is no text, so the checks below see an empty string.
        string value = parameterXml.Value;
        string label = parameterXml.Attribute( ParameterXmlNames.Label )?.Value;
        // -1 marks a missing or non-numeric index and leads to rejection below. An explicit index
        // of -1 is rejected the same way.
        int index = ReceiveIntegerValue( parameterXml.Attribute( ParameterXmlNames.Index )?.Value, -1 );
        string id = parameterXml.Attribute( ParameterXmlNames.Id )?.Value;
        string dependencyParameter = parameterXml.Attribute( ParameterXmlNames.DependencyParameter )?.Value;
        string dependencyConditions = parameterXml.Attribute( ParameterXmlNames.DependencyConditions )?.Value;
        string defaultValue = parameterXml.Attribute( ParameterXmlNames.DefaultValue )?.Value;
        // The converter gets null when the attribute is missing. The cast to a nullable type plus
        // ?? lets a null result fall back to None, but a converter that throws on null or an
        // unknown name sends the element to the catch below, which returns null.
        ObvobexHintEnum obvobexHint = (ObvobexHintEnum?)ObvobexHintConverter.ConvertFrom( parameterXml.Attribute( ParameterXmlNames.ObvobexHint )?.Value ) ?? ObvobexHintEnum.None;
        // Missing text, or text that is not a boolean such as yes, gives false. bool.TryParse
        // accepts True and true alike.
        bool copyToChannel = ReceiveBoolValue( parameterXml.Attribute( ParameterXmlNames.CopyToChannel )?.Value, false );
        bool persist = ReceiveBoolValue( parameterXml.Attribute( ParameterXmlNames.Persist )?.Value, false );
        // A null converter result falls back to the enum's zero value. Adoptable and referenceType
        // use the same pattern.
        EncodingTypeEnum encoding = (EncodingTypeEnum?)EncodingTypeConverter.ConvertFrom( parameterXml.Attribute( ParameterXmlNames.Encoding )?.Value ) ?? default;
        int byteLength = ReceiveIntegerValue( parameterXml.Attribute( ParameterXmlNames.ByteLength )?.Value, 0 );
        ParameterAdoptionType adoptable = (ParameterAdoptionType?)ParameterAdoptionTypeConverter.ConvertFrom( parameterXml.Attribute( ParameterXmlNames.Adoptable )?.Value ) ?? default;
        // Separator and expanded are read for every element, but only the header and group
        // branches use them.
        bool separator = bool.TryParse( parameterXml.Attribute( ParameterXmlNames.Separator )?.Value, out bool separatorValue ) ? separatorValue : false;
        bool expanded = bool.TryParse( parameterXml.Attribute( ParameterXmlNames.Expanded )?.Value, out bool expandedValue ) ? expandedValue : false;
        string groupId = parameterXml.Attribute( ParameterXmlNames.GroupId )?.Value;
        // Every changeAttributes child in the configuration namespace is passed over as one array,
        // which is empty when there are none. The parser's result is copied into an array, so the
        // model holds a fixed collection.
        IParameterChangeAttributes[] parameterChangeAttributes = parameterChangeAttributesParser.Parse( parameterXml.Elements( ParameterXmlNames.ChangeAttributes )?.ToArray() )?.ToArray();
        // Reference fields are read for every type and passed through unchanged. CreateAttributes
        // writes them only when they differ from the defaults, so a missing attribute here
        // round-trips as false, null or the default enum value.
        bool reference = bool.TryParse( parameterXml.Attribute( ParameterXmlNames.Reference )?.Value, out var isReference ) ? isReference : false;
        string referenceSet = parameterXml.Attribute( ParameterXmlNames.ReferenceSet )?.Value ?? default;
        string referenceKey = parameterXml.Attribute( ParameterXmlNames.ReferenceKey )?.Value ?? default;
        var referenceType = (ParameterReferenceType?)ParameterReferenceTypeConverter.ConvertFrom( parameterXml.Attribute( ParameterXmlNames.ReferenceType )?.Value ) ?? default;

        // Id and key need non-whitespace text and the index must have parsed. An id made only of
        // spaces counts as missing.
        if( string.IsNullOrWhiteSpace( id ) || string.IsNullOrWhiteSpace( key ) || index == -1 )
        {
          Log.Error( $"unable to parse parameter xml: {parameterXml}" );
          return null;
        }

        // A missing label, value or default is only logged. Creation goes on, and each Create
        // method decides how to fill the gap.
        if( string.IsNullOrWhiteSpace( label ) || string.IsNullOrWhiteSpace( value ) || string.IsNullOrWhiteSpace( defaultValue ) )
        {
          Log.Info( $"value , default value and/or label are/is missing for: {parameterXml}" );
        }

        // The type text is matched case-sensitively. A missing type attribute, or any text not
        // listed here, including string, builds a string model.
        switch( type )
        {
          case "header":
            return CreateHeaderParameter( id, key, label, index, separator, dependencyParameter, dependencyConditions, obvobexHint, copyToChannel, persist, adoptable, groupId, parameterChangeAttributes, reference, referenceSet, referenceKey, referenceType );
          case "group":
            return CreateGroupParameter( id, key, label, index, expanded, dependencyParameter, dependencyConditions, obvobexHint, copyToChannel, persist, adoptable, groupId, parameterChangeAttributes, reference, referenceSet, referenceKey, referenceType );
          case "bool":
            return CreateBoolParameter( id, key, label, index, value, dependencyParameter, dependencyConditions, defaultValue, obvobexHint, copyToChannel, persist, adoptable, groupId, parameterChangeAttributes, reference, referenceSet, referenceKey, referenceType );
          case "float":
            // Only float reads decimal digits. Integer and unsigned read the same min, max,
            // resolution and unit names without it.
            return CreateFloatParameter( id, key, label, index, value, dependencyParameter, dependencyConditions, defaultValue, obvobexHint, parameterXml.Attribute( ParameterXmlNames.Min )?.Value, parameterXml.Attribute( ParameterXmlNames.Max )?.Value, parameterXml.Attribute( ParameterXmlNames.Resolution )?.Value, parameterXml.Attribute( ParameterXmlNames.Unit )?.Value, parameterXml.Attribute( ParameterXmlNames.DecimalDigits )?.Value, copyToChannel, persist, adoptable, groupId, parameterChangeAttributes, reference, referenceSet, referenceKey, referenceType );
          case "integer":
            return CreateIntegerParameter( id, key, label, index, value, dependencyParameter, dependencyConditions, defaultValue, obvobexHint, parameterXml.Attribute( ParameterXmlNames.Min )?.Value, parameterXml.Attribute( ParameterXmlNames.Max )?.Value, parameterXml.Attribute( ParameterXmlNames.Resolution )?.Value, parameterXml.Attribute( ParameterXmlNames.Unit )?.Value, copyToChannel, persist, adoptable, groupId, parameterChangeAttributes, reference, referenceSet, referenceKey, referenceType );
          case "unsigned":
            return CreateUnsignedIntegerParameter( id, key, label, index, value, dependencyParameter, dependencyConditions, defaultValue, obvobexHint, parameterXml.Attribute( ParameterXmlNames.Min )?.Value, parameterXml.Attribute( ParameterXmlNames.Max )?.Value, parameterXml.Attribute( ParameterXmlNames.Resolution )?.Value, parameterXml.Attribute( ParameterXmlNames.Unit )?.Value, copyToChannel, persist, adoptable, groupId, parameterChangeAttributes, reference, referenceSet, referenceKey, referenceType );
          case "enum":
            // The values text is split on ';', so a;b;c gives three entries. A missing attribute
            // stays null, and an empty attribute gives one empty entry.
            return CreateEnumerationParameter( id, key, label, index, value, dependencyParameter, dependencyConditions, defaultValue, obvobexHint, parameterXml.Attribute( ParameterXmlNames.Values )?.Value.Split( ';' ), copyToChannel, persist, adoptable, groupId, parameterChangeAttributes, reference, referenceSet, referenceKey, referenceType );
          case "char":
            return CreateCharacterParameter( id, key, label, index, value, dependencyParameter, dependencyConditions, defaultValue, obvobexHint, copyToChannel, persist, adoptable, groupId, parameterChangeAttributes, reference, referenceSet, referenceKey, referenceType );
          case "channel":
            // restrictSelection is converted only for channel parameters. A null converter result
            // becomes the enum default before the call.
            var restrictSelection = (ParameterChannelSelectionType?)ParameterChannelSectionTypeConverter.ConvertFrom( parameterXml.Attribute( ParameterXmlNames.RestrictSelection )?.Value ) ?? default;
            return CreateChannelParameter( id, key, label, index, value, dependencyParameter, dependencyConditions, defaultValue, obvobexHint, parameterXml.Attribute( ParameterXmlNames.Values )?.Value.Split( ';' ), parameterXml.Attribute( ParameterXmlNames.ShowDerived )?.Value, restrictSelection, copyToChannel, persist, adoptable, groupId, parameterChangeAttributes, reference, referenceSet, referenceKey, referenceType );
          case "channelRef":
            return CreateChannelRefParameter( id, key, label, index, value, dependencyParameter, dependencyConditions, defaultValue, obvobexHint, parameterXml.Attribute( ParameterXmlNames.Values )?.Value.Split( ';' ), copyToChannel, persist, adoptable, groupId, parameterChangeAttributes, reference, referenceSet, referenceKey, referenceType );
          case "datapointview":
            // The split values are not stored as they are. CreateDatapointviewParameter has the
            // filter factory parse them into filters.
            return CreateDatapointviewParameter( id, key, label, index, value, dependencyParameter, dependencyConditions, defaultValue, obvobexHint, parameterXml.Attribute( ParameterXmlNames.Values )?.Value.Split( ';' ), copyToChannel, persist, adoptable, groupId, parameterChangeAttributes, reference, referenceSet, referenceKey, referenceType );
          default:
            return CreateStringParameter( id, key, label, index, value, dependencyParameter, dependencyConditions, defaultValue, obvobexHint, parameterXml.Attribute( ParameterXmlNames.Validity )?.Value, encoding, byteLength, copyToChannel, persist, adoptable, groupId, parameterChangeAttributes, reference, referenceSet, referenceKey, referenceType );
        }
      }
      catch( System.Exception )
      {
        // Any exception from a converter, a factory or model construction ends up here and yields
        // null. That is the same result as the validation failure above, so callers cannot tell
        // the two apart from the return value.
        Log.Error( $"unable to parse parameter xml: {parameterXml}" );
        return null;
      }
    }

    /// <summary>
    /// Runs lazily: nothing is serialized until the result is enumerated, and enumerating it twice
    /// serializes twice. Item2 of each tuple marks the parameter as unused, which adds the Unused
    /// prefix to its element name.
    /// </summary>
    public IEnumerable<XElement> Serialize( IEnumerable<Tuple<IGenericParameterModel, bool>> parameters )
    {
      foreach( Tuple<IGenericParameterModel, bool> tuple in parameters )
      {
        XElement singleParameter = SerializeSingleParameter( tuple.Item1, tuple.Item2 );
        if( singleParameter != null )
          yield return singleParameter;
      }
    }

    /// <summary>
    /// Merges the parsed children of parameterList into existingParameters. Unknown Ids are
    /// appended; for known Ids the value is copied into the existing object, so that object stays
    /// in place rather than being replaced. A null list leaves the existing list untouched.
    /// </summary>
    public void UpdateParameters( IGenericParameterModelBaseList existingParameters, XElement parameterList )
    {
      if( parameterList == null ) return;

      // Children are parsed one at a time as the loop advances. Elements that fail to parse are
      // dropped here, with only the log written by ParseSingleParameter to show for them.
      foreach( IGenericParameterModel parameter in parameterList.Elements().Select( ParseSingleParameter ).Where( singleParameter => singleParameter != null ) )
      {
        // Matches on Id, and the first hit wins. Appends happen inside this loop, so a later child
        // with the same Id as an earlier new one updates that freshly added model instead of
        // adding a second.
        IGenericParameterModel updatableParameter = existingParameters.FirstOrDefault( ( param ) => param.Id.Equals( parameter.Id ) );

        if( updatableParameter == null )
        {
          // Add takes a sequence, so the single model is wrapped in a one-element array.
          existingParameters.Add( new[] { parameter } );
          continue;
        }

        // A value case fires only when the old and new models share a class. For example, an
        // existing bool model met by a parsed string model falls to the default case and keeps its
        // old value.
        switch( updatableParameter )
        {
          // String models take only the new value. Their encoding, byte length and validity
          // expression keep the existing settings.
          case GenericParameterStringModel genericParameterStringModel when parameter is GenericParameterStringModel genericParameterStringModel2:
            genericParameterStringModel.Value = genericParameterStringModel2.Value;
            break;
          case GenericParameterBoolModel genericParameterBoolModel when parameter is GenericParameterBoolModel genericParameterBoolModel2:
            genericParameterBoolModel.Value = genericParameterBoolModel2.Value;
            break;
          case GenericParameterCharModel genericParameterCharModel when parameter is GenericParameterCharModel genericParameterCharModel2:
            genericParameterCharModel.Value = genericParameterCharModel2.Value;
            break;
          // Numeric models also take min, max and unit from the parsed model. Resolution, label,
          // default value, dependencies and the other attributes keep their existing values.
          case GenericParameterFloatModel genericParameterFloatModel when parameter is GenericParameterFloatModel genericParameterFloatModel2:
            genericParameterFloatModel.Value = genericParameterFloatModel2.Value;
            genericParameterFloatModel.Min = genericParameterFloatModel2.Min;
            genericParameterFloatModel.Max = genericParameterFloatModel2.Max;
            genericParameterFloatModel.Unit = genericParameterFloatModel2.Unit;
            break;
          case GenericParameterIntModel genericParameterIntModel when parameter is GenericParameterIntModel genericParameterIntModel2:
            genericParameterIntModel.Value = genericParameterIntModel2.Value;
            genericParameterIntModel.Min = genericParameterIntModel2.Min;
            genericParameterIntModel.Max = genericParameterIntModel2.Max;
            genericParameterIntModel.Unit = genericParameterIntModel2.Unit;
            break;
          case GenericParameterUIntModel genericParameterUIntModel when parameter is GenericParameterUIntModel genericParameterUIntModel2:
            genericParameterUIntModel.Value = genericParameterUIntModel2.Value;
            genericParameterUIntModel.Min = genericParameterUIntModel2.Min;
            genericParameterUIntModel.Max = genericParameterUIntModel2.Max;
            genericParameterUIntModel.Unit = genericParameterUIntModel2.Unit;
            break;
          // Channel models take the new value but keep their existing Values list, ShowDerived and
          // RestrictSelection.
          case GenericParameterChannelModel genericParameterChannelModel when parameter is GenericParameterChannelModel genericParameterChannelModel2:
            genericParameterChannelModel.Value = genericParameterChannelModel2.Value;
            break;
          case GenericParameterChannelRefModel genericParameterChannelRefModel when parameter is GenericParameterChannelRefModel genericParameterChannelRefModel2:
            genericParameterChannelRefModel.Value = genericParameterChannelRefModel2.Value;
            break;
          // Only the value is copied; the existing filters stay as they are.
          case GenericParameterDatapointviewModel genericParameterDatapointviewModel when parameter is GenericParameterDatapointviewModel genericParameterDatapointviewModel2:
            genericParameterDatapointviewModel.Value = genericParameterDatapointviewModel2.Value;
            break;
          // The new value is copied without checking it against the existing Values list.
          case GenericParameterEnumModel genericParameterEnumModel when parameter is GenericParameterEnumModel genericParameterEnumModel2:
            genericParameterEnumModel.Value = genericParameterEnumModel2.Value;
            break;
          // Headers and groups carry no value, so only the ObvobexHint below is refreshed for them.
          case GenericParameterHeaderModel _:
          case GenericParameterGroupModel _:
            break;
          default:
            // This branch only logs. The existing model keeps its value and every other property
            // except ObvobexHint, which is refreshed below.
            Log.Error( $"Unable to update '{updatableParameter.Id}' ({updatableParameter.GetType().Name}) with '{parameter.Id}' ({parameter.GetType().Name}).\nUsing fall back to string for updating the value." );
            break;
        }

        // This always holds here, since a null match already continued above. ObvobexHint is refreshed
        // for every matched parameter, even after a type mismatch.
        if( updatableParameter != null )
          updatableParameter.ObvobexHint = parameter.ObvobexHint;
      }
    }

    /// <summary>
    /// Headers carry no value or default, so the element's text and its defaultValue attribute are
    /// ignored. Separator is the only field specific to headers.
    /// </summary>
    private GenericParameterHeaderModel CreateHeaderParameter( string id, string key, string label, int index, bool separator, string parameter, string conditions, ObvobexHintEnum obvobexHint, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, string groupId, IEnumerable<IParameterChangeAttributes> parameterChangeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType )
    {
      return new GenericParameterHeaderModel
      {
        Id = id,
        Dependencies = ReceiveDependencies( parameter, conditions ),
        Index = index,
        Key = key,
        Label = label,
        ObvobexHint = obvobexHint,
        CopyToChannel = copyToChannel,
        Persist = persist,
        Adoptable = adoptable,
        Separator = separator,
        GroupId = groupId,
        ChangeAttributes = parameterChangeAttributes,
        Reference = reference,
        ReferenceSet = referenceSet,
        ReferenceKey = referenceKey,
        ReferenceType = referenceType,
      };
    }

    /// <summary>
    /// Same shape as the header model, with Expanded in place of Separator. Value and default are
    /// ignored here as well.
    /// </summary>
    private GenericParameterGroupModel CreateGroupParameter( string id, string key, string label, int index, bool expanded, string parameter, string conditions, ObvobexHintEnum obvobexHint, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, string groupId, IEnumerable<IParameterChangeAttributes> parameterChangeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType )
    {
      return new GenericParameterGroupModel
      {
        Id = id,
        Dependencies = ReceiveDependencies( parameter, conditions ),
        Index = index,
        Key = key,
        Label = label,
        ObvobexHint = obvobexHint,
        CopyToChannel = copyToChannel,
        Persist = persist,
        Adoptable = adoptable,
        Expanded = expanded,
        GroupId = groupId,
        ChangeAttributes = parameterChangeAttributes,
        Reference = reference,
        ReferenceSet = referenceSet,
        ReferenceKey = referenceKey,
        ReferenceType = referenceType,
      };
    }

    /// <summary>
    /// DefaultValue keeps the raw text only if it parses as a boolean; otherwise it is null. Value
    /// takes the parsed text, then the parsed default, then false. For example, a missing value
    /// with default True gives true, and both missing gives false.
    /// </summary>
    private GenericParameterBoolModel CreateBoolParameter( string id, string key, string label, int index, string value, string dependencyParameter, string dependencyConditions, string defaultValue, ObvobexHintEnum obvobexHint, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, string groupId, IEnumerable<IParameterChangeAttributes> parameterChangeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType )
    {
      var isParseResult = bool.TryParse( defaultValue, out bool defaultVal );
      return new GenericParameterBoolModel
      {
        Id = id,
        Key = key,
        Label = label,
        Index = index,
        Dependencies = ReceiveDependencies( dependencyParameter, dependencyConditions ),
        DefaultValue = isParseResult ? defaultValue : null,
        Value = bool.TryParse( value, out bool parsed ) ? parsed : ( isParseResult ? defaultVal : false ),
        ObvobexHint = obvobexHint,
        CopyToChannel = copyToChannel,
        Persist = persist,
        Adoptable = adoptable,
        GroupId = groupId,
        ChangeAttributes = parameterChangeAttributes,
        Reference = reference,
        ReferenceSet = referenceSet,
        ReferenceKey = referenceKey,
        ReferenceType = referenceType,
      };
    }

    /// <summary>
    /// Every numeric attribute is parsed with the invariant culture, so 1.5 is read and 1,5 is not.
    /// Unparsable bounds become double.MinValue and double.MaxValue, resolution becomes 0.1 and
    /// decimal digits become 0.
    /// </summary>
    private GenericParameterFloatModel CreateFloatParameter( string id, string key, string label, int index, string value, string dependencyParameter, string dependencyConditions, string defaultValue, ObvobexHintEnum obvobexHint, string minValue, string maxValue, string resolution, string unit, string decimalDigits, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, string groupId, IEnumerable<IParameterChangeAttributes> parameterChangeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType )
    {
      var isDefaultValueValid = double.TryParse( defaultValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double defaultVal );
      // When neither value nor default parses, Value is half of |max| minus |min|, clamped into
      // [min, max]. It uses the TryParse locals, which are 0 when an attribute did not parse. Min
      // 10 and max 50 give (50-10)/2 = 20. Min -10 and max 10 give 0. Min 10 with no max gives
      // locals 10 and 0, so -5, which is then clamped up to 10.
      return new GenericParameterFloatModel
      {
        Id = id,
        Key = key,
        Label = label,
        Index = index,
        Dependencies = ReceiveDependencies( dependencyParameter, dependencyConditions ),
        DefaultValue = isDefaultValueValid ? defaultValue : null,
        Min = double.TryParse( minValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double min ) ? min : double.MinValue,
        Max = double.TryParse( maxValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double max ) ? max : double.MaxValue,
        Resolution = double.TryParse( resolution, NumberStyles.Float, CultureInfo.InvariantCulture, out double resol ) ? resol : 0.1,
        Unit = unit,
        DecimalDigits = int.TryParse( decimalDigits, NumberStyles.Integer, CultureInfo.InvariantCulture, out int val ) ? val : 0,
        Value = double.TryParse( value, NumberStyles.Float, CultureInfo.InvariantCulture, out double parsed ) ? parsed : ( isDefaultValueValid ? defaultVal : Math.Max( Math.Min( ( Math.Abs( max ) - Math.Abs( min ) ) / 2, max ), min ) ),
        ObvobexHint = obvobexHint,
        CopyToChannel = copyToChannel,
        Persist = persist,
        Adoptable = adoptable,
        GroupId = groupId,
        ChangeAttributes = parameterChangeAttributes,
        Reference = reference,
        ReferenceSet = referenceSet,
        ReferenceKey = referenceKey,
        ReferenceType = referenceType,
      };
    }

    /// <summary>
    /// Integer version of the float builder. It parses with the invariant culture, defaults the
    /// bounds to int.MinValue and int.MaxValue and resolution to 1, and keeps DefaultValue only
    /// when it parses.
    /// </summary>
    private GenericParameterIntModel CreateIntegerParameter( string id, string key, string label, int index, string value, string dependencyParameter, string dependencyConditions, string defaultValue, ObvobexHintEnum obvobexHint, string minValue, string maxValue, string resolution, string unit, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, string groupId, IEnumerable<IParameterChangeAttributes> parameterChangeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType )
    {
      var isDefaultValueValid = int.TryParse( defaultValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int defaultVal );
      // The fallback value follows the float formula with the bounds widened to long, so
      // Math.Abs((long)int.MinValue) gives 2147483648 instead of throwing. Min 2 and max 8 give
      // (8-2)/2 = 3. As with float, the clamp uses the TryParse locals, which are 0 when a bound
      // is missing.
      return new GenericParameterIntModel
      {
        Id = id,
        Key = key,
        Label = label,
        Index = index,
        Dependencies = ReceiveDependencies( dependencyParameter, dependencyConditions ),
        DefaultValue = isDefaultValueValid ? defaultValue : null,
        Min = int.TryParse( minValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int min ) ? min : int.MinValue,
        Max = int.TryParse( maxValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out int max ) ? max : int.MaxValue,
        Resolution = int.TryParse( resolution, NumberStyles.Integer, CultureInfo.InvariantCulture, out int resol ) ? resol : 1,
        Unit = unit,
        Value = int.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsed ) ? parsed : ( isDefaultValueValid ? defaultVal : ( int ) Math.Max( Math.Min( ( Math.Abs( ( long ) max ) - Math.Abs( ( long ) min ) ) / 2, max ), min ) ),
        ObvobexHint = obvobexHint,
        CopyToChannel = copyToChannel,
        Persist = persist,
        Adoptable = adoptable,
        GroupId = groupId,
        ChangeAttributes = parameterChangeAttributes,
        Reference = reference,
        ReferenceSet = referenceSet,
        ReferenceKey = referenceKey,
        ReferenceType = referenceType,
      };
    }

    /// <summary>
    /// Unsigned builder. Bounds default to 0 and uint.MaxValue and resolution to 1. Negative text
    /// such as -1 does not parse and takes the default.
    /// </summary>
    private GenericParameterUIntModel CreateUnsignedIntegerParameter( string id, string key, string label, int index, string value, string dependencyParameter, string dependencyConditions, string defaultValue, ObvobexHintEnum obvobexHint, string minValue, string maxValue, string resolution, string unit, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, string groupId, IEnumerable<IParameterChangeAttributes> parameterChangeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType )
    {
      var isDefaultValueValid = uint.TryParse( defaultValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint defaultVal );
      // The fallback is computed in long and cast back to uint. Min 4 and max 20 give (20-4)/2 =
      // 8. With both bounds missing the locals are 0, so the value is 0.
      return new GenericParameterUIntModel
      {
        Id = id,
        Key = key,
        Label = label,
        Index = index,
        Dependencies = ReceiveDependencies( dependencyParameter, dependencyConditions ),
        DefaultValue = isDefaultValueValid ? defaultValue : null,
        Min = uint.TryParse( minValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint min ) ? min : 0,
        Max = uint.TryParse( maxValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint max ) ? max : uint.MaxValue,
        Resolution = uint.TryParse( resolution, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint resol ) ? resol : 1,
        Unit = unit,
        Value = uint.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out uint parsed ) ? parsed : ( isDefaultValueValid ? defaultVal : ( uint ) Math.Max( Math.Min( ( Math.Abs( ( long ) max ) - Math.Abs( ( long ) min ) ) / 2, max ), min ) ),
        ObvobexHint = obvobexHint,
        CopyToChannel = copyToChannel,
        Persist = persist,
        Adoptable = adoptable,
        GroupId = groupId,
        ChangeAttributes = parameterChangeAttributes,
        Reference = reference,
        ReferenceSet = referenceSet,
        ReferenceKey = referenceKey,
        ReferenceType = referenceType,
      };
    }

    /// <summary>
    /// Value and default are stored as given, without checking them against the Values list. That
    /// list is null when the values attribute is missing.
    /// </summary>
    private GenericParameterEnumModel CreateEnumerationParameter( string id, string key, string label, int index, string value, string dependencyParameter, string dependencyConditions, string defaultValue, ObvobexHintEnum obvobexHint, string[] values, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, string groupId, IEnumerable<IParameterChangeAttributes> parameterChangeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType )
    {
      return new GenericParameterEnumModel
      {
        Id = id,
        Key = key,
        Label = label,
        Index = index,
        Value = value,
        Dependencies = ReceiveDependencies( dependencyParameter, dependencyConditions ),
        DefaultValue = defaultValue,
        Values = values,
        ObvobexHint = obvobexHint,
        CopyToChannel = copyToChannel,
        Persist = persist,
        Adoptable = adoptable,
        GroupId = groupId,
        ChangeAttributes = parameterChangeAttributes,
        Reference = reference,
        ReferenceSet = referenceSet,
        ReferenceKey = referenceKey,
        ReferenceType = referenceType,
      };
    }

    /// <summary>
    /// Keeps only the first character of the text, so abc gives a and empty text gives the char
    /// default. DefaultValue stays as the full string.
    /// </summary>
    private GenericParameterCharModel CreateCharacterParameter( string id, string key, string label, int index, string value, string dependencyParameter, string dependencyConditions, string defaultValue, ObvobexHintEnum obvobexHint, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, string groupId, IEnumerable<IParameterChangeAttributes> parameterChangeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType )
    {
      return new GenericParameterCharModel
      {
        Id = id,
        DefaultValue = defaultValue,
        Dependencies = ReceiveDependencies( dependencyParameter, dependencyConditions ),
        Index = index,
        Key = key,
        Value = value.FirstOrDefault(),
        Label = label,
        ObvobexHint = obvobexHint,
        CopyToChannel = copyToChannel,
        Persist = persist,
        Adoptable = adoptable,
        GroupId = groupId,
        ChangeAttributes = parameterChangeAttributes,
        Reference = reference,
        ReferenceSet = referenceSet,
        ReferenceKey = referenceKey,
        ReferenceType = referenceType,
      };
    }

    /// <summary>
    /// ShowDerived reads true or false text and falls back to false. The caller has already turned
    /// a null conversion into the enum default, so GetValueOrDefault receives a value here.
    /// </summary>
    private GenericParameterChannelModel CreateChannelParameter( string id, string key, string label, int index, string value, string dependencyParameter, string dependencyConditions, string defaultValue, ObvobexHintEnum obvobexHint, string[] values, string showDerived, ParameterChannelSelectionType? restrictSelection, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, string groupId, IEnumerable<IParameterChangeAttributes> parameterChangeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType )
    {
      return new GenericParameterChannelModel
      {
        Id = id,
        Key = key,
        Label = label,
        Index = index,
        Value = value,
        Dependencies = ReceiveDependencies( dependencyParameter, dependencyConditions ),
        DefaultValue = defaultValue,
        Values = values,
        ShowDerived = bool.TryParse( showDerived, out bool parsed ) ? parsed : false,
        RestrictSelection = restrictSelection.GetValueOrDefault(),
        ObvobexHint = obvobexHint,
        CopyToChannel = copyToChannel,
        Persist = persist,
        Adoptable = adoptable,
        GroupId = groupId,
        ChangeAttributes = parameterChangeAttributes,
        Reference = reference,
        ReferenceSet = referenceSet,
        ReferenceKey = referenceKey,
        ReferenceType = referenceType,
      };
    }

    /// <summary>
    /// Stores the value, the default and the split list as given, like the enum builder, with no
    /// parsing specific to this type.
    /// </summary>
    private GenericParameterChannelRefModel CreateChannelRefParameter( string id, string key, string label, int index, string value, string dependencyParameter, string dependencyConditions, string defaultValue, ObvobexHintEnum obvobexHint, string[] values, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, string groupId, IEnumerable<IParameterChangeAttributes> parameterChangeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType )
    {
      return new GenericParameterChannelRefModel
      {
        Id = id,
        Key = key,
        Label = label,
        Index = index,
        Value = value,
        Dependencies = ReceiveDependencies( dependencyParameter, dependencyConditions ),
        DefaultValue = defaultValue,
        Values = values,
        ObvobexHint = obvobexHint,
        CopyToChannel = copyToChannel,
        Persist = persist,
        Adoptable = adoptable,
        GroupId = groupId,
        ChangeAttributes = parameterChangeAttributes,
        Reference = reference,
        ReferenceSet = referenceSet,
        ReferenceKey = referenceKey,
        ReferenceType = referenceType,
      };
    }

    /// <summary>
    /// Values holds the filter factory's result for the split list, so that factory decides what
    /// the list means. A missing values attribute passes null to it.
    /// </summary>
    private GenericParameterDatapointviewModel CreateDatapointviewParameter( string id, string key, string label, int index, string value, string dependencyParameter, string dependencyConditions, string defaultValue, ObvobexHintEnum obvobexHint, string[] values, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, string groupId, IEnumerable<IParameterChangeAttributes> parameterChangeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType )
    {
      return new GenericParameterDatapointviewModel
      {
        Id = id,
        Key = key,
        Label = label,
        Index = index,
        Value = value,
        Dependencies = ReceiveDependencies( dependencyParameter, dependencyConditions ),
        DefaultValue = defaultValue,
        Values = parameterDatapointviewFilterFactory.Parse( values ),
        ObvobexHint = obvobexHint,
        CopyToChannel = copyToChannel,
        Persist = persist,
        Adoptable = adoptable,
        GroupId = groupId,
        ChangeAttributes = parameterChangeAttributes,
        Reference = reference,
        ReferenceSet = referenceSet,
        ReferenceKey = referenceKey,
        ReferenceType = referenceType,
      };
    }

    /// <summary>
    /// Builder for the default branch. Validity expression, encoding and byte length are the fields
    /// only string models have; byteLength is 0 when the attribute is missing or not numeric.
    /// </summary>
    private GenericParameterStringModel CreateStringParameter( string id, string key, string label, int index, string value, string dependencyParameter, string dependencyConditions, string defaultValue, ObvobexHintEnum obvobexHint, string validityExpression, EncodingTypeEnum encoding, int byteLength, bool copyToChannel, bool persist, ParameterAdoptionType adoptable, string groupId, IEnumerable<IParameterChangeAttributes> parameterChangeAttributes, bool reference, string referenceSet, string referenceKey, ParameterReferenceType referenceType )
    {
      return new GenericParameterStringModel
      {
        Id = id,
        Key = key,
        Label = label,
        Index = index,
        Value = value,
        Dependencies = ReceiveDependencies( dependencyParameter, dependencyConditions ),
        DefaultValue = defaultValue,
        ObvobexHint = obvobexHint,
        ValidityExpression = validityExpression,
        Encoding = encoding,
        ByteLength = byteLength,
        CopyToChannel = copyToChannel,
        Persist = persist,
        Adoptable = adoptable,
        GroupId = groupId,
        ChangeAttributes = parameterChangeAttributes,
        Reference = reference,
        ReferenceSet = referenceSet,
        ReferenceKey = referenceKey,
        ReferenceType = referenceType,
      };
    }

    /// <summary>
    /// Parses with the invariant culture, allowing surrounding whitespace and a leading sign. Text
    /// such as 1,000 or 3.0 does not parse and returns defaultValue.
    /// </summary>
    private int ReceiveIntegerValue( string value, int defaultValue )
    {
      return int.TryParse( value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsed ) ? parsed : defaultValue;
    }

    /// <summary>
    /// Returns defaultValue for null or for any text other than true or false. Letter case does not
    /// matter and surrounding whitespace is allowed.
    /// </summary>
    private bool ReceiveBoolValue( string value, bool defaultValue )
    {
      return bool.TryParse( value, out bool parsed ) ? parsed : defaultValue;
    }

    /// <summary>
    /// Both texts go to the factory exactly as read, possibly null. CreateAttributes writes them
    /// back as ';'-joined lists.
    /// </summary>
    private IEnumerable<IParameterDependency> ReceiveDependencies( string dependencyParameter, string dependencyConditions )
    {
      return parameterDependenciesFactory.Create( dependencyParameter, dependencyConditions );
    }

    /// <summary>
    /// Builds one element named by the optional Unused prefix plus Key. It holds ValueString as
    /// text, the attributes from CreateAttributes, the ParameterSet attribute and, when present,
    /// the change-attribute elements.
    /// </summary>
    private XElement SerializeSingleParameter( IGenericParameterModel parameterModel, bool isUnused = false )
    {
      // The as cast yields null unless the parser returns an actual XElement array. In that case
      // the second branch builds the element without change attributes.
      XElement[] serializedParameterChangeAttributes = parameterChangeAttributesParser.Serialize( parameterModel.ChangeAttributes?.ToArray() ) as XElement[];
      return serializedParameterChangeAttributes != null
          ? new XElement( ( isUnused ? UnusedPrefix : string.Empty ) + parameterModel.Key, parameterModel.ValueString, CreateAttributes( parameterModel ), new XAttribute( ParameterXmlNames.ParameterSet, parameterSet ), serializedParameterChangeAttributes )
          : new XElement( ( isUnused ? UnusedPrefix : string.Empty ) + parameterModel.Key, parameterModel.ValueString, CreateAttributes( parameterModel ), new XAttribute( ParameterXmlNames.ParameterSet, parameterSet ) );
    }

    /// <summary>
    /// Yields attributes in a fixed order: first a common block for every model, then the
    /// reference, copy and persist attributes only when set, then a block chosen by the Type
    /// string. The casts in those blocks assume that Type matches the model class.
    /// </summary>
    private IEnumerable<XAttribute> CreateAttributes( IGenericParameterModel parameterModel )
    {
      yield return new XAttribute( ParameterXmlNames.Index, parameterModel.Index );
      yield return new XAttribute( ParameterXmlNames.Id, parameterModel.Id );
      yield return new XAttribute( ParameterXmlNames.Label, parameterModel.Label );
      yield return new XAttribute( ParameterXmlNames.Type, parameterModel.Type );
      // A null default is written as an empty attribute. On the next parse, the numeric and
      // boolean builders fail to parse that empty text and store null again, while string-like
      // types keep it as empty text.
      yield return new XAttribute( ParameterXmlNames.DefaultValue, parameterModel.DefaultValue ?? string.Empty );
      // Dependencies are split into two parallel lists joined with ';': dependencies (A, x) and
      // (B, y) give A;B and x;y, and no dependencies give two empty attributes. Any is checked
      // first because Aggregate throws on an empty sequence.
      yield return new XAttribute( ParameterXmlNames.DependencyParameter, parameterModel.Dependencies != null && parameterModel.Dependencies.Any() ? parameterModel.Dependencies.Select( dep => dep.Parameter ).Aggregate( ( s1, s2 ) => s1 + ";" + s2 ) : string.Empty );
      yield return new XAttribute( ParameterXmlNames.DependencyConditions, parameterModel.Dependencies != null && parameterModel.Dependencies.Any() ? parameterModel.Dependencies.Select( dep => dep.Condition ).Aggregate( ( s1, s2 ) => s1 + ";" + s2 ) : string.Empty );
      // A null conversion result is written as empty text.
      yield return new XAttribute( ParameterXmlNames.ObvobexHint, ObvobexHintConverter.ConvertTo( parameterModel.ObvobexHint, typeof( string ) ) ?? string.Empty );
      yield return new XAttribute( ParameterXmlNames.Adoptable, ParameterAdoptionTypeConverter.ConvertTo( parameterModel.Adoptable, typeof( string ) ) ?? string.Empty );
      yield return new XAttribute( ParameterXmlNames.GroupId, parameterModel.GroupId ?? string.Empty );

      // Reference fields are written only when they differ from false, null or the enum default.
      // These match the fallbacks used when parsing, so a missing attribute and the default mean
      // the same thing.
      if( parameterModel.Reference )
        yield return new XAttribute( ParameterXmlNames.Reference, XmlConvert.ToString( parameterModel.Reference ) );

      if( parameterModel.ReferenceSet != default )
        yield return new XAttribute( ParameterXmlNames.ReferenceSet, parameterModel.ReferenceSet );

      if( parameterModel.ReferenceKey != default )
        yield return new XAttribute( ParameterXmlNames.ReferenceKey, parameterModel.ReferenceKey );

      if( parameterModel.ReferenceType != default )
        yield return new XAttribute( ParameterXmlNames.ReferenceType, ParameterReferenceTypeConverter.ConvertToString( parameterModel.ReferenceType ) ?? string.Empty );

      // CopyToChannel and Persist likewise appear only when true. XmlConvert writes the lowercase
      // true that bool.TryParse reads back.
      if( parameterModel.CopyToChannel )
        yield return new XAttribute( ParameterXmlNames.CopyToChannel, XmlConvert.ToString( parameterModel.CopyToChannel ) );
      if( parameterModel.Persist )
        yield return new XAttribute( ParameterXmlNames.Persist, XmlConvert.ToString( parameterModel.Persist ) );

      // The type blocks compare the Type string, not the class, so the cast on the next line
      // throws if a model reports string without being a string model.
      if( parameterModel.Type == "string" )
      {
        var stringGenericParameterModel = ( GenericParameterStringModel ) parameterModel;
        yield return new XAttribute( ParameterXmlNames.Validity, stringGenericParameterModel.ValidityExpression ?? string.Empty );
        yield return new XAttribute( ParameterXmlNames.Encoding, EncodingTypeConverter.ConvertTo( stringGenericParameterModel.Encoding, typeof( string ) ) ?? string.Empty );
        // ByteLength is written even when it is 0, so a parsed string model always gets an
        // explicit byteLength back.
        yield return new XAttribute( ParameterXmlNames.ByteLength, XmlConvert.ToString( stringGenericParameterModel.ByteLength ) );
      }
      else if( parameterModel.Type == "float" )
      {
        var floatGenericParameterModel = ( GenericParameterFloatModel ) parameterModel;
        // XmlConvert writes doubles without culture formatting, which the invariant-culture parse
        // in CreateFloatParameter reads back.
        yield return new XAttribute( ParameterXmlNames.Min, XmlConvert.ToString( floatGenericParameterModel.Min ) );
        yield return new XAttribute( ParameterXmlNames.Max, XmlConvert.ToString( floatGenericParameterModel.Max ) );
        yield return new XAttribute( ParameterXmlNames.Resolution, XmlConvert.ToString( floatGenericParameterModel.Resolution ) );
        // A null unit is skipped, as in the integer and unsigned branches.
        if( floatGenericParameterModel.Unit != null )
          yield return new XAttribute( ParameterXmlNames.Unit, floatGenericParameterModel.Unit );
        // DecimalDigits is always written, even when it is 0.
        yield return new XAttribute( ParameterXmlNames.DecimalDigits, floatGenericParameterModel.DecimalDigits );
      }
      else if( parameterModel.Type == "integer" )
      {
        var intGenericParameterModel = ( GenericParameterIntModel ) parameterModel;
        // Integer bounds are written even when they hold the int.MinValue and int.MaxValue
        // defaults, so a round trip turns missing bounds into explicit ones.
        yield return new XAttribute( ParameterXmlNames.Min, intGenericParameterModel.Min );
        yield return new XAttribute( ParameterXmlNames.Max, intGenericParameterModel.Max );
        yield return new XAttribute( ParameterXmlNames.Resolution, intGenericParameterModel.Resolution );
        if( intGenericParameterModel.Unit != null )
          yield return new XAttribute( ParameterXmlNames.Unit, intGenericParameterModel.Unit );
      }
      else if( parameterModel.Type == "unsigned" )
      {
        var uintGenericParameterModel = ( GenericParameterUIntModel ) parameterModel;
        // Unsigned bounds follow the same rule, so a missing min comes back as an explicit 0.
        yield return new XAttribute( ParameterXmlNames.Min, uintGenericParameterModel.Min );
        yield return new XAttribute( ParameterXmlNames.Max, uintGenericParameterModel.Max );
        yield return new XAttribute( ParameterXmlNames.Resolution, uintGenericParameterModel.Resolution );
        if( uintGenericParameterModel.Unit != null )
          yield return new XAttribute( ParameterXmlNames.Unit, uintGenericParameterModel.Unit );
      }
      else if( parameterModel.Type == "enum" )
      {
        // Values are rebuilt as text with a ';' after each entry, and the last one is trimmed
        // below.
        var valuesBuilder = new StringBuilder();
        var values = ( ( GenericParameterEnumModel ) parameterModel ).Values;
        // A null list is iterated as empty. The builder still exists for the check below, which
        // decides whether the attribute is written.
        foreach( var value in values ?? new string[0] )
        {
          valuesBuilder.AppendFormat( "{0};", value );
        }

        // Drops the trailing ';' left by the loop, so "a;b;" becomes "a;b". With an empty Values
        // list the builder has length 0 and Remove is given a start of -1. A null Values is left
        // out, so Parse gives null back.
        if( values != null )
          yield return new XAttribute( ParameterXmlNames.Values, valuesBuilder.Remove( valuesBuilder.Length - 1, 1 ).ToString() );
      }
      else if( parameterModel.Type == "channel" )
      {
        var valuesBuilder = new StringBuilder();
        var genericParameterChannelModel = ( GenericParameterChannelModel ) parameterModel;
        foreach( var value in genericParameterChannelModel.Values ?? new string[0] )
        {
          valuesBuilder.AppendFormat( "{0};", value );
        }

        // Channel models write their value both as element text through ValueString and as a value
        // attribute. Parsing reads only the element text.
        yield return new XAttribute( ParameterXmlNames.Value, genericParameterChannelModel.Value ?? string.Empty );
        // Same trailing-separator trim as for enum values; an empty Values list reaches Remove
        // with a start of -1, a null one is left out.
        if( genericParameterChannelModel.Values != null )
          yield return new XAttribute( ParameterXmlNames.Values, valuesBuilder.Remove( valuesBuilder.Length - 1, 1 ).ToString() );
        // ShowDerived is written as true or false, which CreateChannelParameter reads back through
        // bool.TryParse.
        yield return new XAttribute( ParameterXmlNames.ShowDerived, genericParameterChannelModel.ShowDerived );
        yield return new XAttribute( ParameterXmlNames.RestrictSelection, ParameterChannelSectionTypeConverter.ConvertTo( genericParameterChannelModel.RestrictSelection, typeof( string ) ) ?? string.Empty );
      }
      else if( parameterModel.Type == "channelRef" )
      {
        var valuesBuilder = new StringBuilder();
        var genericParameterChannelRefModel = ( GenericParameterChannelRefModel ) parameterModel;
        foreach( var value in genericParameterChannelRefModel.Values ?? new string[0] )
        {
          valuesBuilder.AppendFormat( "{0};", value );
        }

        // As with channel models, the value attribute repeats the element text and is not read
        // when parsing.
        yield return new XAttribute( ParameterXmlNames.Value, genericParameterChannelRefModel.Value ?? string.Empty );
        // Same trailing-separator trim as for enum and channel values, with the same empty-list
        // edge case and the same null case.
        if( genericParameterChannelRefModel.Values != null )
          yield return new XAttribute( ParameterXmlNames.Values, valuesBuilder.Remove( valuesBuilder.Length - 1, 1 ).ToString() );
      }
      else if( parameterModel.Type == "datapointview" )
      {
        var valuesBuilder = new StringBuilder();
        var genericParameterDatapointviewModel = ( GenericParameterDatapointviewModel ) parameterModel;
        // The factory turns each filter back into text, and ';' is added only between entries. So
        // x, y, z gives x;y;z, an empty list gives an empty attribute, and there is no trailing
        // separator to trim.
        var values = parameterDatapointviewFilterFactory.Serialize( genericParameterDatapointviewModel.Values.ToArray() ).ToArray();
        for( int i = 0; i < values.Length; i++ )
        {
          valuesBuilder.Append( values[i] ).Append( i < values.Length - 1 ? ";" : null );
        }

        yield return new XAttribute( ParameterXmlNames.Value, genericParameterDatapointviewModel.Value ?? string.Empty );
        yield return new XAttribute( ParameterXmlNames.Values, valuesBuilder.ToString() );
      }
      else if( parameterModel.Type == "header" )
      {
        var headerGenericParameterModel = ( GenericParameterHeaderModel ) parameterModel;
        // Written as true or false for the header branch of ParseSingleParameter to read back; a
        // missing separator there means false.
        yield return new XAttribute( ParameterXmlNames.Separator, headerGenericParameterModel.Separator );
      }
      else if( parameterModel.Type == "group" )
      {
        var groupGenericParameterModel = ( GenericParameterGroupModel ) parameterModel;
        // Expanded round-trips the same way, and a missing value means false.
        yield return new XAttribute( ParameterXmlNames.Expanded, groupGenericParameterModel.Expanded );
      }
    }

    /// <summary>
    /// XML names for the attributes and the change-attributes element, shared by parsing and
    /// serializing. The dependency-conditions attribute is spelled dependencyCondition in both
    /// directions.
    /// </summary>
    private static class ParameterXmlNames
    {
      internal static readonly XName Id = "id";
      internal static readonly XName ParameterSet = "ParameterSet";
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
      internal static readonly XName Value = "value";
      internal static readonly XName ShowDerived = "showDerived";
      internal static readonly XName RestrictSelection = "restrictSelection";
      internal static readonly XName ObvobexHint = "obvobexHint";
      internal static readonly XName Validity = "validity";
      internal static readonly XName Encoding = "encoding";
      internal static readonly XName ByteLength = "byteLength";
      internal static readonly XName CopyToChannel = "copyToChannel";
      internal static readonly XName Persist = "persist";
      internal static readonly XName Adoptable = "adoptable";
      internal static readonly XName Expanded = "expanded";
      internal static readonly XName Separator = "separator";
      internal static readonly XName GroupId = "groupId";
      /// <summary>
      /// Only this name carries a namespace. changeAttributes children must be in the configuration
      /// namespace to be found, while every attribute above must be unqualified.
      /// </summary>
      internal static readonly XName ChangeAttributes = XmlNamespace.Configuration + "changeAttributes";
      internal static readonly XName Reference = "reference";
      internal static readonly XName ReferenceSet = "referenceSet";
      internal static readonly XName ReferenceKey = "referenceKey";
      internal static readonly XName ReferenceType = "referenceType";
    }

    /// <summary>
    /// Constants equal to the values CreateAttributes leaves out when writing: false, null strings
    /// and the default reference type.
    /// </summary>
    private struct UnstoredAttributeValues
    {
      public const bool Reference = false;
      public const string ReferenceSet = default;
      public const string ReferenceKey = default;
      public const ParameterReferenceType ReferenceType = default;
    }
  }
}
