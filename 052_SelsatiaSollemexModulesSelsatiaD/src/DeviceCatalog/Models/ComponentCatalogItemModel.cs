/*
 * Catalog entry for one component of a device package. It holds the component urn, channel type
 * urns and counts, product information, system type, type code and a string property dictionary.
 * Custom serialization goes through GetObjectData and the protected constructor. On
 * deserialization, ProductInformation is rebuilt from EntityName alone and ShowInCatalog is set to
 * true. GetComponentProperty converts a stored string to the requested type.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models
{
   using System;
   using System.Collections.Generic;
   using Selsatia.Sollemex.Core.Contracts.Device;
   using System.Runtime.Serialization;
   using System.Globalization;
   using Selsatia.Sollemex.Core.Contracts;

   [Serializable]
   public class ComponentCatalogItemModel : IComponentCatalogItemModel
   {
      /// <summary>
      /// Replaced by the constructor argument, so GetComponentProperty depends on the caller
      /// passing a dictionary.
      /// </summary>
      private Dictionary<string, string> componentPropertyDictionary = new Dictionary<string, string>();
      private string componentTypeCode = string.Empty;
      /// <summary>
      /// Stays Foundation until a constructor assigns the system type.
      /// </summary>
      private SystemTypeEnum systemType = SystemTypeEnum.Foundation;

      public ComponentCatalogItemModel(string componentUrn, IEnumerable<string> typeUrns, IDeviceCatalogItemModel catalogItem, ProductInfo productInformation, bool showInCatalog, string componentTypeCode, Dictionary<string, string> componentPropertyDictionary, SystemTypeEnum systemType)
      {
         // Only typeUrns is null-checked; every other argument is stored as given.
         if (typeUrns == null)
         {
            throw new ArgumentNullException("typeUrns");
         }

         this.ComponentUrn = componentUrn;
         this.ChannelTypeUrns = typeUrns;
         this.CatalogItem = catalogItem;
         this.ProductInformation = productInformation;
         this.ShowInCatalog = showInCatalog;
         // EntityName comes from the product name and is empty when no product information is
         // given.
         this.EntityName = productInformation != null ? productInformation.ProductName : string.Empty;

         this.ComponentTypeCode = componentTypeCode;
         this.componentPropertyDictionary = componentPropertyDictionary;
         this.SystemType = systemType;
      }

      protected ComponentCatalogItemModel(SerializationInfo info, StreamingContext context)
      {
         this.ComponentUrn = info.GetString("ComponentUrn");
         this.EntityName = info.GetString("EntityName");
         this.ChannelTypeUrns = (IEnumerable<string>) info.GetValue("ChannelTypeUrns", typeof(IEnumerable<string>));
         // ShowInCatalog is never written by GetObjectData, so every deserialized instance shows
         // in the catalog.
         this.ShowInCatalog = true;
         this.SystemType = (SystemTypeEnum) info.GetValue("SystemType", typeof(SystemTypeEnum));
         this.ComponentTypeCode = info.GetString("ComponentTypeCode");
         this.CatalogItem = (IDeviceCatalogItemModel) info.GetValue("CatalogItem", typeof(IDeviceCatalogItemModel));
         this.componentPropertyDictionary = (Dictionary<string, string>)info.GetValue("ComponentPropertyDictionary", typeof(Dictionary<string, string>));
         this.ChannelTypeCounts = ( Dictionary<string, int>)info.GetValue("ChannelTypeCounts", typeof(Dictionary<string, int>));

         // Only ProductName is restored; the other ProductInfo members keep their defaults.
         this.ProductInformation = new ProductInfo {ProductName = EntityName};
      }

      public string ComponentUrn { get; private set; }

      public bool ShowInCatalog { get; private set; }

      public IEnumerable<string> ChannelTypeUrns { get; private set; }

      public Dictionary<string, int> ChannelTypeCounts { get; set; }

      public ProductInfo ProductInformation { get; set; }

      public IDeviceCatalogItemModel CatalogItem { get; private set; }
      public IEnumerable<string> Tags { get; set; }

      public string EntityName { get; set; }

      public SystemTypeEnum SystemType { get => systemType; private set => systemType = value; }

      public string ComponentTypeCode
      {
         get => componentTypeCode;
         private set => componentTypeCode = value;
      }


      /// <summary>
      /// Tags, ProductInformation and ShowInCatalog are not written. The keys used here must match
      /// those the protected constructor reads.
      /// </summary>
      public void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         info.AddValue("ComponentUrn", this.ComponentUrn);
         info.AddValue("EntityName", this.EntityName);
         info.AddValue("ChannelTypeUrns", this.ChannelTypeUrns);
         info.AddValue("SystemType", this.SystemType);
         info.AddValue("ComponentTypeCode", this.ComponentTypeCode);
         info.AddValue("CatalogItem", this.CatalogItem);
         info.AddValue("ComponentPropertyDictionary", this.componentPropertyDictionary);
         info.AddValue("ChannelTypeCounts", this.ChannelTypeCounts);
      }

      /// <summary>
      /// For example, a stored "3" requested as int returns 3, converted with the invariant
      /// culture. A missing key returns default(T), such as 0 for int or null for string. A string
      /// that cannot be converted makes ChangeType throw.
      /// </summary>
      public T GetComponentProperty<T>(string componentPropertyKey)
      {
         // Held as object so that both the default and the converted value can be cast back to T.
         object value = default(T);
         if (this.componentPropertyDictionary.ContainsKey(componentPropertyKey))
         {
            value = Convert.ChangeType(this.componentPropertyDictionary[componentPropertyKey], typeof(T), CultureInfo.InvariantCulture);
         }
         return (T)value;
      }
   }
}
