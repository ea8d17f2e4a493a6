namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService
{
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.DeviceDescription.Factories;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.Interface;
  using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.DeviceDescription;
  using Selsatia.Sollemex.Universal.Exceptions;
  using Selsatia.Sollemex.Universal.Interfaces.Logging;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Xml.Linq;
  using System.Linq;
  using System.Runtime.Serialization;

  /// <summary>
  /// Reads the device description xml file. Maps the xml file to an object model
  /// </summary>
  public class DeviceDescriptionReader : IDeviceDescriptionReader, IDisposable
  {
    /// <summary>
    /// Read access channel data for dynamic device type data and subdevice data
    /// </summary>
    public static string ObvobexHintDynamic
    {
      get
      {
        return "dynamic";
      }
    }

    /// <summary>
    /// Invisible eway channel data
    /// </summary>
    public static string ObvobexHintHide
    {
      get
      {
        return "hide";
      }
    }

    /// <summary>
    /// All default device types channels are read only
    /// </summary>
    public static string ObvobexHintReadOnly
    {
      get
      {
        return "read-only";
      }
    }

    /// <summary>
    /// The buffered channels. The device is a normaly a subdevice, but can also be the root device (physical device).
    /// </summary>
    private readonly IDictionary<IDeviceBase, IEnumerable<ChannelInstanceData>> channels = new Dictionary<IDeviceBase, IEnumerable<ChannelInstanceData>>();

    /// <summary>
    /// The channel datapoints
    /// </summary>
    private readonly IDictionary<ChannelInstanceData, IDictionary<int, DataPointInstanceData>> channelDataPoints =
      new Dictionary<ChannelInstanceData, IDictionary<int, DataPointInstanceData>>();

    /// <summary>
    /// The premapped datapoint factory.
    /// </summary>
    private readonly DataPointInstanceDataFactory dataPointFactory;

    /// <summary>
    /// Logger.
    /// </summary>
    private readonly IObvobexLogger logger;

    /// <summary>
    /// Converter for the system type enumeration
    /// </summary>
    private readonly SystemTypeEnumConverter systemTypeEnumConverter = new SystemTypeEnumConverter();

    /// <summary>
    /// Already disposed.
    /// </summary>
    private bool alreadyDisposed;

    /// <summary>
    /// The device descriptions.
    /// </summary>
    private IDeviceDescriptions deviceDescriptions;

    /// <summary>
    /// Store the logical OBVOBEX device here
    /// </summary>
    private readonly IList<SubDevice> logicalDevices = new List<SubDevice>();

    /// <summary>
    /// Save the local datapoints of a local physical device
    /// </summary>
    private readonly Dictionary<Device, IList<DataPointInstanceData>> physicalDeviceDataPoints = new Dictionary<Device, IList<DataPointInstanceData>>();

    /// <summary>
    /// store the physical OBVOBEX device here
    /// </summary>
    private readonly IList<PhysicalDevice> physicalDevices = new List<PhysicalDevice>();

    /// <summary>
    /// Creates the datapoint reader.
    /// </summary>
    /// <param name="deviceDescriptions">
    /// The device descriptions.
    /// </param>
    /// <param name="dataPointFactory">
    /// The data point factory.
    /// </param>
    /// <param name="createLogger">
    /// The device definition reader creator.
    /// </param>
    public DeviceDescriptionReader(IDeviceDescriptions deviceDescriptions, DataPointInstanceDataFactory dataPointFactory, Func<Type, IObvobexLogger> createLogger)
    {
      this.dataPointFactory = dataPointFactory;
      this.deviceDescriptions = deviceDescriptions;

      // The logger is keyed by the declaring type of this constructor, so log entries carry this
      // reader's type name, not that of a derived class.
      this.logger = createLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }

    #region IDisposable Members

    public void Dispose()
    {
      // Releases the device descriptions once; later calls do nothing because of the
      // alreadyDisposed flag.
      this.Dispose(true);

      GC.SuppressFinalize(this);
    }

    #endregion

    #region IDeviceDescriptionReader Members

    public IEnumerable<ChannelInstanceData> GetChannelInstanceDataCollection(IDeviceBase device)
    {
      // Throws KeyNotFoundException unless the device's channels were loaded first by
      // GetPhysicalDevices or GetSubDevices on this reader.
      return this.channels[device];
    }

    public DataPointInstanceData GetDataPointInstanceDataByIndex(ChannelInstanceData channelInstanceData, int index)
    {
      // Throws if the channel was not produced by this reader; a missing index within a known
      // channel returns null instead.
      var dataPoints = this.channelDataPoints[channelInstanceData];
      if (dataPoints.ContainsKey(index))
      {
        return dataPoints[index];
      }

      return null;
    }

    public IEnumerable<DataPointInstanceData> GetDataPointInstanceDataCollection(ChannelInstanceData channelInstanceData)
    {
      return this.channelDataPoints[channelInstanceData].Values;
    }

    public IEnumerable<DataPointInstanceData> GetDataPoints(Device device)
    {
      // Only physical devices whose xml has a dataPoints element are stored, so any other device
      // throws KeyNotFoundException here.
      return this.physicalDeviceDataPoints[device];
    }

    public IEnumerable<Device> GetDevices()
    {
      // Physical devices come first, then sub devices. Both calls read the description files only
      // once and return the buffered devices afterwards.
      foreach (var physicalDevice in this.GetPhysicalDevices())
      {
        yield return physicalDevice;
      }

      foreach (var subDevice in this.GetSubDevices())
      {
        yield return subDevice;
      }
    }

    public IEnumerable<PhysicalDevice> GetPhysicalDevices()
    {
      // The files are parsed only while no physical device has been buffered; later calls return
      // the same list.
      if (this.physicalDevices.Count == 0)
      foreach (var doc in this.deviceDescriptions.GetDeviceDefinitionFile())
      {
        // Files without a deviceDefinition root element add no physical device.
        this.GetRootDevice(doc);
      }

      return this.physicalDevices;
    }

    public IEnumerable<SubDevice> GetSubDevices()
    {
      // Like GetPhysicalDevices, a repeated call returns the buffered sub devices instead of
      // parsing the files again.
      if (this.logicalDevices.Count == 0)
      foreach (var doc in this.deviceDescriptions.GetDeviceDefinitionFile())
      {
        this.GetSubDevices(doc);
      }

      return this.logicalDevices;
    }

    #endregion

    /// <summary>
    /// Real dispose
    /// </summary>
    /// <param name="isDisposing">
    /// Is disposing state
    /// </param>
    protected virtual void Dispose(bool isDisposing)
    {
      if (this.alreadyDisposed)
      {
        return;
      }

      if (isDisposing)
      {
        // Managed resources are released only on an explicit Dispose; a finalizer call skips them
        // but still marks the instance disposed.
        this.OnDispose();
      }

      this.alreadyDisposed = true;
    }

    /// <summary>
    /// On dispose management
    /// </summary>
    protected virtual void OnDispose()
    {
      if (this.deviceDescriptions != null)
      {
        this.deviceDescriptions.Dispose();
        // Cleared so a second OnDispose does not dispose the descriptions again.
        this.deviceDescriptions = null;
      }
    }

    /// <summary>
    /// Store the xml values to ChannelInstanceData
    /// </summary>
    /// <param name="channelElements">
    /// the raw xml
    /// </param>
    /// <returns>
    /// the created objects
    /// </returns>
    private IEnumerable<Tuple<ChannelInstanceData, XElement>> ChannelFactory(IEnumerable<XElement> channelElements)
    {
      // Lazy iterator: channels are built one at a time while LoadChannels enumerates, so data
      // points are loaded per channel in document order.
      foreach (var channelXml in channelElements)
      {
        var name = (string)channelXml.Attribute("Name");

        // A missing or empty Count is logged and the channel is kept with count 0 rather than
        // skipped.
        var count = 0;

        var countAsInt = (int?)channelXml.Attribute("Count");
        if (countAsInt == null)
        {
          // this case should not happen await that xml comes from 
          // the Gateway again and the device manager checks
          // that invariant.
          this.logger.Error("The count attribute is missing or has no value. This is semantically not supported");
        }
        else
        {
          count = countAsInt.Value;
        }

        var typeUrn = (string)channelXml.Attribute("TypeURN");
        var channelObvobexHint = (string)channelXml.Attribute("ObvobexHint");

        // A missing Enable attribute means disabled, while a missing Visible attribute means
        // visible.
        var enabled = (bool?)channelXml.Attribute("Enable") ?? false;
        var visible = (bool?)channelXml.Attribute("Visible") ?? true;

        var hasCountBasedDataPoints = false;

        // Only the first dataPoint child decides the flag. Example: if the first dataPoint has
        // Count="4", the channel counts as count based even when later data points have only an
        // Index.
        var dataPoint = channelXml.Element("dataPoint");
        if (dataPoint != null)
        {
          hasCountBasedDataPoints = ((int?)dataPoint.Attribute("Count")).HasValue;
        }

        var channelInstanceData = new ChannelInstanceData(name, count, typeUrn, channelObvobexHint, hasCountBasedDataPoints, enabled, visible);

        yield return new Tuple<ChannelInstanceData, XElement>(channelInstanceData, channelXml);
      }
    }

    /// <summary>
    /// Using XPath selecting <see cref="XContainer"/> and <see cref="XAttribute"/>s is relative slow. 
    /// perform other LINQ queries on the object model.
    /// </summary>
    /// <param name="doc">
    /// The current xml document
    /// </param>
    private void GetRootDevice(XDocument doc)
    {
      var rootDeviceXml = doc.Element("deviceDefinition");

      if (rootDeviceXml != null)
      {
        // The physical device is added before its channels are loaded, so it stays in the list
        // even if loading them throws.
        var rootDevice = new PhysicalDevice { EntityName = (string)rootDeviceXml.Attribute("Name") };

        this.physicalDevices.Add(rootDevice);

        this.LoadChannels(rootDevice, rootDeviceXml);

        this.LoadDeviceDataPoints(rootDevice, rootDeviceXml);
      }
    }

    /// <summary>
    /// Using XPath selecting <see cref="XContainer"/> and <see cref="XAttribute"/>s is relative slow. 
    /// perform other LINQ queries on the object model.
    /// </summary>
    /// <param name="doc">
    /// The current xml document
    /// </param>
    private void GetSubDevices(XDocument doc)
    {
      // Descendants matches device elements at any depth, including ones nested inside other
      // device elements, and each becomes its own sub device.
      foreach (var element in doc.Descendants("device"))
      {
        var subDevice = new SubDevice
        {
          EntityName = (string)element.Attribute("Name"),

          // let Xml serializer and underlying converter mapping take care of
          // mapping of XML enum values to System Contract values.
          SystemType = (SystemTypeEnum)this.systemTypeEnumConverter.ConvertFrom((string)element.Attribute("SystemType"))
        };

        this.logicalDevices.Add(subDevice);

        this.LoadChannels(subDevice, element);
      }
    }

    private void LoadChannels(Device device, XElement deviceXml)
    {
      IList<ChannelInstanceData> channelObjs = new List<ChannelInstanceData>();

      foreach (var channelData in this.ChannelFactory(this.RetreiveChannelXml(device, deviceXml)))
      {
        channelObjs.Add(channelData.Item1);

        this.LoadDataPoints(channelData.Item1, channelData.Item2);
      }

      // Devices are dictionary keys by reference, so loading the same device instance twice throws
      // ArgumentException.
      this.channels.Add(device, channelObjs);
    }

    /// <summary>
    /// This method does not return <see cref="IDeviceBase"/> instances
    /// because this slows down performance drastically. Use instance parameter info
    /// in regular code.
    /// </summary>
    /// <param name="channelInstanceData">
    /// The channel instance data.
    /// </param>
    /// <param name="channelXml">
    /// The channel xml.
    /// </param>
    private void LoadDataPoints(ChannelInstanceData channelInstanceData, XElement channelXml)
    {
      IDictionary<int, DataPointInstanceData> dataPoints = new Dictionary<int, DataPointInstanceData>();

      foreach (var dataPointXml in channelXml.Elements("dataPoint"))
      {
        var dataPointInstanceData = this.dataPointFactory.Create(dataPointXml);

        // Index is the key, so two data points with the same Index throw ArgumentException.
        // Count-based points without an Index all get -1, so a second one in the same channel also
        // collides.
        dataPoints.Add(dataPointInstanceData.Index, dataPointInstanceData);
      }

      // Channels are keys by reference; each ChannelFactory call creates new instances, so this
      // does not collide across devices.
      this.channelDataPoints.Add(channelInstanceData, dataPoints);
    }

    /// <summary>
    /// Load all local defined datapoints of a physical device
    /// </summary>
    /// <param name="device">
    /// Store them here
    /// </param>
    /// <param name="rootDeviceXml">
    /// Load from here
    /// </param>
    private void LoadDeviceDataPoints(PhysicalDevice device, XElement rootDeviceXml)
    {
      var dataPointsXml = rootDeviceXml.Element("dataPoints");

      // Without a dataPoints element the device gets no entry at all, not an empty list.
      if (dataPointsXml != null)
      {
        IList<DataPointInstanceData> dataPointInstanceDatas = new List<DataPointInstanceData>();

        foreach (var dataPointXml in dataPointsXml.Elements("dataPoint"))
        {
          var dataPoint = this.dataPointFactory.Create(dataPointXml);

          dataPointInstanceDatas.Add(dataPoint);
        }

        this.physicalDeviceDataPoints.Add(device, dataPointInstanceDatas);
      }
    }

    /// <summary>
    /// Get the channel xml root node.
    /// </summary>
    /// <param name="device">
    /// The device.
    /// </param>
    /// <param name="deviceXml">
    /// The device xml.
    /// </param>
    /// <returns>
    /// The xml node.
    /// </returns>
    private IEnumerable<XElement> RetreiveChannelXml(Device device, XElement deviceXml)
    {
      // Sub devices hold channel elements directly, while physical devices wrap them in a channels
      // element.
      if (device is SubDevice)
      {
        return deviceXml.Elements("channel");
      }
      else if (device is PhysicalDevice)
      {
        var channels = deviceXml.Element("channels");
        if (channels != null)
        {
          return channels.Elements("channel");
        }
      }

      // Reached both for device types other than these two and for a physical device without a
      // channels element; the error is logged and an empty sequence returned.
      this.logger.Error(string.Format("Retreiving channels of the given device '{0}' is not implemented", device));

      return new List<XElement>();
    }

    /// <summary>
    /// Model of a OBVOBEX channel instance
    /// </summary>
    public class ChannelInstanceData
    {
      public ChannelInstanceData(string name, int count, string typeUrn, string obvobexHint, bool hasCountBasedDataPoints, bool enabled, bool visible)
      {
        this.Name = name;
        this.Count = count;

        this.TypeUrn = typeUrn;

        this.ObvobexHint = obvobexHint;

        this.HasCountBasedDataPoints = hasCountBasedDataPoints;

        this.Visible = visible;
        this.Enabled = enabled;
      }

      /// <summary>
      /// Count of identical channels running on a device
      /// </summary>
      public int Count { get; private set; }

      public bool Enabled { get; private set; }

      public string ObvobexHint { get; private set; }

      /// <summary>
      /// Never assigned by the constructor, so it always stays false.
      /// </summary>
      public bool ObvobexLocatable { get; private set; }

      /// <summary>
      /// Specifies that a channel containes data points which have a count element for semantical iteration
      /// </summary>
      public bool HasCountBasedDataPoints { get; private set; }

      public string Name { get; private set; }

      /// <summary>
      /// A channel type URN is used for channel mapping to contract channel instances
      /// </summary>
      public string TypeUrn { get; private set; }

      public bool Visible { get; private set; }

      #region Object

      public override string ToString()
      {
        return this.Name;
      }

      #endregion
    }

    /// <summary>
    /// Model of a OBVOBEX datapoint instance
    /// </summary>
    public class DataPointInstanceData
    {
      #region Constructors and Destructors

      public DataPointInstanceData(bool enabled, bool visible)
      {
        this.Enabled = enabled;
        this.Visible = visible;
      }

      public DataPointInstanceData(string name, int i, bool enabled, bool visible)
        : this(enabled, visible)
      {
        this.Name = name;
        this.Index = i;
      }

      #endregion

      #region Public Properties

      public string CacheValueTimeOut { get; set; }

      public int Count { get; internal set; }

      public string DataPointUrn { get; set; }

      public string DefaultValue { get; internal set; }

      public string DefaultValueInit { get; set; }

      public string Description { get; internal set; }

      public bool Enabled { get; internal set; }

      public bool? Eventing { get; set; }

      public string ObvobexHint { get; internal set; }

      /// <summary>
      /// True when a ValueType attribute was present and not empty.
      /// </summary>
      public bool HasTypeInformation { get { return !string.IsNullOrEmpty(this.DataPointUrn); } }

      public int Index { get; internal set; }

      public string Name { get; protected set; }

      public bool? ReadAccess { get; set; }

      public string ValueEvent { get; set; }

      public bool Visible { get; internal set; }

      public bool? WriteAccess { get; set; }

      #endregion
    }

    /// <summary>
    /// Model of a OBVOBEX device
    /// </summary>
    public class Device : IDeviceBase
    {
      #region IDeviceBase Members

      public string EntityName { get; set; }

      #endregion
    }

    /// <summary>
    /// Device root class
    /// </summary>
    public class PhysicalDevice : Device
    {
    }

    /// <summary>
    /// Model of a OBVOBEX device type/subdevice
    /// </summary>
    public class SubDevice : Device
    {
      #region Public Properties

      /// <summary>
      /// This value is used for creating logical devices.
      /// </summary>
      /// <remarks>
      /// The value must correspond with KfSystemTypeName of gateway traits (member)
      /// </remarks>
      public SystemTypeEnum SystemType { get; internal set; }

      #endregion
    }

    /// <summary>
    /// Indicates reader exceptions.
    /// </summary>
    [Serializable]
    internal class DevicePackageReaderException : ExpectedException
    {
      /// <summary>
      /// Initializes a new instance of the <see cref="DevicePackageReaderException"/> class.
      /// </summary>
      /// <param name="serializationInfo">
      /// The serialization info.
      /// </param>
      /// <param name="context">
      /// The context.
      /// </param>
      protected DevicePackageReaderException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="DevicePackageReaderException"/> class.
      /// </summary>
      public DevicePackageReaderException()
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="DevicePackageReaderException"/> class.
      /// </summary>
      /// <param name="errorMessage">
      /// The error message.
      /// </param>
      public DevicePackageReaderException(string errorMessage)
          : base(errorMessage)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="DevicePackageReaderException"/> class.
      /// </summary>
      /// <param name="message">
      /// The message.
      /// </param>
      /// <param name="exception">
      /// The exception.
      /// </param>
      public DevicePackageReaderException(string message, Exception exception): base(message, exception)
      { }
    }
  }
}
