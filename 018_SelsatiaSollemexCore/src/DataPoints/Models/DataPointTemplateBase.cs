/*
 * Holds a data point's settings as plain settable properties, a container meant for persistence
 * that can be written out as XML. The constructor fills in the identity, visibility, operation
 * flags and value fields, and every other property keeps its type's default until a caller sets
 * it. Serialize hands the whole instance to the serializer supplied at construction and returns
 * the XML element from the result, so the XML shows whatever property values are set at the moment
 * of the call.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.DataPoints.Models
{
  /// <summary>
  /// DataPoint - Template (Container-Klasse für die Persistierung).
  /// </summary>
  public abstract class DataPointTemplateBase : IDataPointInfo
  {
    /// <summary>
    /// Injected once through the constructor and used only by Serialize.
    /// </summary>
    private readonly IDataPointSerializer serializer;

    protected DataPointTemplateBase(
                                    IDataPointSerializer serializer,
                                    string entityName,
                                    bool enabled,
                                    bool visible,
                                    string logicalName,
                                    IOperationFlags operationFlags,
                                    string value,
                                    string lastValue)
    {
      this.serializer = serializer;
      this.EntityName = entityName;
      this.Enabled = enabled;
      this.Visible = visible;
      this.LogicalName = logicalName;
      this.OperationFlags = operationFlags;
      this.Value = value;
      this.LastValue = lastValue;
    }

    /// <summary>
    /// The constructor does not assign Id, so it stays null until a caller sets it.
    /// </summary>
    public IIdObject Id { get; set; }

    public string EntityName { get; set; }

    public bool Enabled { get; set; }

    public bool Visible { get; set; }

    public string LogicalName { get; set; }

    public string DataPointTypeUrn { get; set; }

    public string ValueTypeUrn { get; set; }

    public string ValueSubTypeUrn { get; set; }

    public IOperationFlags OperationFlags { get; set; }

    public bool EventAlways { get; set; }

    public int CacheTimeout { get; set; }

    public int PollingInterval { get; set; }

    /// <summary>
    /// Declared as object, though the constructor only ever supplies strings for Value and
    /// LastValue.
    /// </summary>
    public object Value { get; set; }

    public object LastValue { get; set; }

    public object DefaultValue { get; set; }

    public object Min { get; set; }

    public object Max { get; set; }

    public int SizeInBit { get; set; }

    public string Unit { get; set; }

    public string Resolution { get; set; }
    public string Format { get; set; }

    /// <summary>
    /// Maximale Länge (für den Typ String)
    /// </summary>
    public int MaxLen { get; set; }

    public string DefaultValueInit { get; set; }

    public Func<object, CultureInfo, string> Validate { get; private set; }

    public Func<object, CultureInfo, object> Converter { get; private set; }

    public XElement Serialize()
    {
      return this.serializer.Serialize(this).XmlFile;
    }
  }
}
