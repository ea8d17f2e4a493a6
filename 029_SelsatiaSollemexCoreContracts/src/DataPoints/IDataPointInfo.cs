using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// Describes a data point: its type URNs, flags, value limits and KNX group addresses.
   /// </summary>
   public interface IDataPointInfo : IEntityModel, INamedEntity, IGdsObject
   {
      bool Enabled { get; set; }

      bool Visible { get; set; }

      string Urn { get; set; }

      string ValueTypeUrn { get; set; }

      string ValueSubtypeUrn { get; set; }

      IOperationFlags OperationFlags { get; set; }

      bool EventAlways { get; set; }

      int CacheTimeout { get; set; }

      /// <summary>
      /// Value, LastValue, DefaultValue, Min and Max are typed object, so their real type depends
      /// on the value type.
      /// </summary>
      object Value { get; set; }

      object LastValue { get; set; }

      object DefaultValue { get; set; }

      object Min { get; set; }

      object Max { get; set; }

      // receive / send
      ushort ReadGroupAddress { get; set; }

      ushort WriteGroupAddress { get; set; }

      /// <summary>
      /// Value size in bits, not bytes.
      /// </summary>
      int SizeInBit { get; set; }

      /// <summary>
      /// The unit is not stated here.
      /// </summary>
      int PollingInterval { get; set; }

      string Unit { get; set; }

      /// <summary>
      /// Sensor values should/ should not be saved in file system as *.gvs
      /// </summary>
      bool SaveValue { get; set; }

      /// <summary>
      /// Indicates how a measured value is displayed, for example once a second.
      /// 
      /// value ~ 1.000000 ~ 1 second.
      /// </summary>
      string Resolution { get; set; }

      string Format { get; set; }

      /// <summary>
      /// The number of characters
      /// </summary>
      int MaxLen { get; set; }

      string DefaultValueInit { get; set; }

      /// <summary>
      /// Takes a value and a culture, and returns a string, not a bool.
      /// </summary>
      Func<object, System.Globalization.CultureInfo, string> Validate { get; }

      /// <summary>
      /// Turns a value into its stored form using the given culture.
      /// </summary>
      Func<object, System.Globalization.CultureInfo, object> Converter { get; }

      /// <summary>
      /// All receiving group addresses.
      /// </summary>
      IDeferredEventingObservableCollection<GroupAddress> ListenerGroupAddressCollection { get; }

      /// <summary>
      /// DataTypeKnx and DataTypeKnxString are two forms of the same KNX data type.
      /// </summary>
      string DataTypeKnx { get; set; }

      string DataTypeKnxString { get; set; }
   }
}
