namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.DeviceDescription.Factories
{
  using Selsatia.Sollemex.Universal.Interfaces.Logging;
  using System;
  using System.Xml.Linq;

  /// <summary>
  /// Factory to create premappd datapoints from xml
  /// </summary>
  public class DataPointInstanceDataFactory
  {
    #region Constants

    /// <summary>
    /// The value not set.
    /// </summary>
    private const int ValueNotSet = -1;

    #endregion

    /// <summary>
    /// Fields.
    /// </summary>
    private readonly IObvobexLogger log;

    public DataPointInstanceDataFactory(Func<Type, IObvobexLogger> createlogger)
    {
      this.log = createlogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }

    #region Public Methods and Operators

    /// <summary>
    /// Build datapoint element instance from xml information
    /// </summary>
    /// <param name="dataPointXml">
    /// Source xml
    /// </param>
    /// <returns>
    /// Premapped datapoint
    /// </returns>
    public DeviceDescriptionReader.DataPointInstanceData Create(XElement dataPointXml)
    {
      var name = (string)dataPointXml.Attribute("Name");
      var userDefinedObvobexHint = (string)dataPointXml.Attribute("ObvobexHint");

      var countAsInt = (int?)dataPointXml.Attribute("Count");
      // -1 marks a missing Count; an explicit Count="-1" cannot be told apart from a missing one.
      var count = countAsInt != null ? countAsInt.GetValueOrDefault() : ValueNotSet;

      var indexAsInt = (int?)dataPointXml.Attribute("Index");
      var index = indexAsInt != null ? indexAsInt.GetValueOrDefault() : ValueNotSet;

      var description = (string)dataPointXml.Element("description");
      var typeUrn = this.AnticipateDataPointTypeUrn(dataPointXml);

      // Lower-case enabled and visible attributes are read here, unlike the capitalized ones on
      // channels; both default to true when missing.
      var enabled = (bool?)dataPointXml.Attribute("enabled") ?? true;
      var visible = (bool?)dataPointXml.Attribute("visible") ?? true;

      bool? writeAccess = null;
      bool? readAccess = null;
      bool? eventing = null;

      var access = dataPointXml.Element("access");
      if (access != null)
      {
        writeAccess = (bool?)access.Attribute("WriteAccess");
        readAccess = (bool?)access.Attribute("ReadAccess");
        eventing = (bool?)access.Attribute("Eventing");
      }

      var valueDefinitions = dataPointXml.Element("valueDefinitions");
      var valueEvent = string.Empty;
      var cacheValueTimeOut = string.Empty;
      // Used only when there is no valueDefinitions element. If the element exists but lacks an
      // attribute, the value becomes null, not this default.
      var defaultValueInit = "defaultvalue";
      var defaultValue = string.Empty;

      if (valueDefinitions != null)
      {
        valueEvent = (string)valueDefinitions.Attribute("ValueEvent");
        cacheValueTimeOut = (string)valueDefinitions.Attribute("CachedValueTimeout");
        defaultValueInit = (string)valueDefinitions.Attribute("DefaultValueInit");
        defaultValue = (string)valueDefinitions.Attribute("DefaultValue");
      }

      // Having both Count and Index is logged but not rejected; the data point is still created
      // with both values.
      if (count != ValueNotSet && index != ValueNotSet)
      {
        // The message has no placeholders, so the empty argument array changes nothing.
        this.log.Error(string.Format("The data point has a count and an index. This is semativcally not supported.", new object[0]));
      }

      return new DeviceDescriptionReader.DataPointInstanceData(name, index, enabled, visible)
               {
                 Description = description, 
                 ObvobexHint = userDefinedObvobexHint, 
                 ValueEvent = valueEvent, 
                 CacheValueTimeOut = cacheValueTimeOut, 
                 DefaultValueInit = defaultValueInit, 
                 DefaultValue = defaultValue, 
                 WriteAccess = writeAccess, 
                 ReadAccess = readAccess, 
                 Eventing = eventing, 
                 Count = count, 
                 DataPointUrn = typeUrn
               };
    }

    /// <summary>
    /// Value type is an enumeration in xml shcema of eWay (enum contains the primitive types and "de.selsatia.schema.datapoints.GenericLogic")
    /// It's not clear if more detailed instance information are stored. Futher enumeration are possible (Wireshark developement).
    /// </summary>
    private string AnticipateDataPointTypeUrn(XElement dataPointXml)
    {
      var typeUrn = (string)dataPointXml.Attribute("ValueType");

      // custom valuetypes cant' be enumerations.
      if (typeUrn != null)
      {
        // A name without a dot is treated as a built-in type and prefixed. Example: "Boolean"
        // becomes "de.selsatia.schema.datapoints.Boolean", while "a.b.Custom" is returned
        // unchanged.
        if (!typeUrn.Contains("."))
        {
          // An empty ValueType also contains no dot, so it returns the bare prefix instead of an
          // empty string.
          return "de.selsatia.schema.datapoints." + typeUrn;
        }
        else
        {
          if (!string.IsNullOrEmpty(typeUrn))
          {
            return typeUrn;
          }
        }
      }

      return string.Empty;
    }

    #endregion
  }
}
